/*
 * A fixed 11-byte packed header (flag byte, packet number, segment count, segment index, CRC) that
 * Read and Write copy to and from a byte array as raw memory, starting at the first field. This
 * depends on the sequential Pack = 1 layout and on UDP_HEAD_SIZE matching that size. Multi-byte
 * fields keep the machine's byte order.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// UDP 包头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UDPHead
    {
        /// <summary>
        /// 符号集
        /// </summary>
        public Byte SignsSet;

        /// <summary>
        /// 包编号
        /// </summary>
        public UInt32 PacketNumber;

        /// <summary>
        /// 分包总数
        /// </summary>
        public Byte SegmentSum;

        /// <summary>
        /// 分包编号
        /// </summary>
        public Byte SegmentID;

        /// <summary>
        /// CRC32
        /// </summary>
        public UInt32 CrcValue;

        public unsafe void Read(byte[] data, int offset)
        {
            fixed (byte* fixedPtr = &SignsSet)
            {
                Marshal.Copy(data, offset, new IntPtr(fixedPtr), NetWorkConst.UDP_HEAD_SIZE);
            }
        }

        public unsafe void Write(byte[] data, int offset)
        {
            fixed (byte* fixedPtr = &SignsSet)
            {
                Marshal.Copy(new IntPtr(fixedPtr), data, offset, NetWorkConst.UDP_HEAD_SIZE);
            }
        }

        public Byte GetSignsSet(int index)
        {
            // Returns bit index of SignsSet as 0 or 1.
            return (Byte)((SignsSet >> index) & 0x01);
        }

        public void SetSignsSet(int index, Byte value)
        {
            if (value > 0)
            {
                // Sets or clears a single bit; e.g. 0x03 with index 2 set becomes 0x07, and then
                // clearing index 0 gives 0x06.
                SignsSet = (Byte)((1 << index) | SignsSet);
            }
            else
            {
                SignsSet = (Byte)(~(1 << index) & SignsSet);
            }
        }
    }
}
