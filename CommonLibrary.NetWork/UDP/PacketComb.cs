/*
 * Reassembles one multi-segment UDP message inside the NetWorkData of whichever segment arrived
 * first. Segment i is copied to RecvDataOffset + i × (UDP_MTU − UDP_HEAD_SIZE), so segments may
 * arrive in any order, and each arrival adds its length to Data.RecvDataLength. A byte bitmask
 * records which indices are present. IsComplete and IsValid let the caller decide when to hand
 * Data on or discard the entry.
 */
using System;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// 数据包
    /// </summary>
    public class PacketComb
    {
        /// <summary>
        /// 包编号
        /// </summary>
        public UInt32 PacketNumber { get; private set; }

        /// <summary>
        /// 包镜像
        /// </summary>
        public NetWorkData Data { get; private set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        public Boolean IsValid
        {
            get
            {
                // Age counts from construction only; appending segments does not extend it.
                return (DateTime.Now - _RecvTime).TotalSeconds < NetWorkConst.UDP_COMB_PACKET_TIME_OUT;
            }
        }

        /// <summary>
        /// 是否完成
        /// </summary>
        public Boolean IsComplete
        {
            get
            {
                return _PacketCount > 0 && _CombMapping == 0xff;
            }
        }

        /// <summary>
        /// 包的数量
        /// </summary>
        private Byte _PacketCount;

        /// <summary>
        /// 数据包接受时间
        /// </summary>
        private DateTime _RecvTime;

        /// <summary>
        /// 组合字典
        /// </summary>
        private Byte _CombMapping;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PacketComb(UInt32 packetNumber, Byte packetCount, Byte packetIndex, NetWorkData data)
        {
            PacketNumber = packetNumber;
            Data = data;

            _PacketCount = packetCount;
            _RecvTime = DateTime.Now;
            // Pre-sets the bits at indices at or above the count, so only missing segments stay
            // clear. For example, count 3 gives 0xF8, and after indices 1, 0 and 2 arrive the mask
            // is 0xFF. A count of 0 also gives 0xFF, which is why IsComplete tests _PacketCount >
            // 0 as well.
            _CombMapping = (Byte)(0xff << _PacketCount);

            Byte m = (Byte)(1 << packetIndex);
            _CombMapping |= m;

            //先到的不一定是第一个分包，数据移到它的位置
            Buffer.BlockCopy(data.RecvData, data.RecvDataOffset,
                data.RecvData, data.RecvDataOffset + packetIndex * (NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE), data.RecvDataLength);
        }

        /// <summary>
        /// 增加数据包
        /// </summary>
        /// <param name="packetIndex">包索引</param>
        /// <param name="data">数据</param>
        public void AppendPacket(Byte packetIndex, NetWorkData data)
        {
            if (packetIndex >= _PacketCount)
            {
                return;
            }

            // Rejects a segment that would write past the end of the assembly buffer.
            if (Data.RecvDataOffset + packetIndex * (NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE) + data.RecvDataLength > Data.RecvData.Length)
            {
                return;
            }

            Byte n = (Byte)(1 << packetIndex);
            // A repeated index is ignored, so its length is not added twice.
            if ((_CombMapping & n) == n)
            {
                return;
            }

            _CombMapping |= n;

            Buffer.BlockCopy(data.RecvData, data.RecvDataOffset,
                Data.RecvData, Data.RecvDataOffset + packetIndex * (NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE), data.RecvDataLength);

            // The total stays one contiguous payload from RecvDataOffset when every segment but
            // the last fills a whole slot, as UDPServer.SendTo produces.
            Data.RecvDataLength += data.RecvDataLength;
        }
    }
}
