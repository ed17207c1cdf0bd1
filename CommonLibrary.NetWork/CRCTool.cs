/*
 * Computes the standard reflected CRC-32 of a byte range from a 256-entry table built once when
 * the type initializes; CRCToolV2 only forwards to CRCTool, so both give identical values for the
 * same bytes.
 */
using System;

namespace CommonLibrary.NetWork
{
    /// <summary>
    /// CRC32 校验（多项式 0xEDB88320），TCP 包体使用
    /// </summary>
    public class CRCTool
    {
        /// <summary>
        /// Read-only after static initialization, so concurrent calls share it without locking.
        /// </summary>
        private static readonly uint[] _Table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    // Each of the eight rounds shifts right and folds in the polynomial when the
                    // dropped low bit was 1, so index 0 stays 0.
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        /// <summary>
        /// 计算 buffer 中 offset 起 count 个字节的 CRC32
        /// </summary>
        public static uint EnCodeData(byte[] buffer, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc = _Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            // With count 0 the loop is skipped and the result is 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
            return crc ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// 校验 CRC32 是否与数据相符
        /// </summary>
        public static bool DeCodeData(uint crc, byte[] buffer, int offset, int count)
        {
            return EnCodeData(buffer, offset, count) == crc;
        }
    }

    /// <summary>
    /// UDP 包头 CRC32 字段的计算与校验
    /// </summary>
    public class CRCToolV2
    {
        public static uint Encrypt(byte[] buffer, int offset, int count)
        {
            return CRCTool.EnCodeData(buffer, offset, count);
        }

        /// <summary>
        /// Takes crc as the last argument, unlike CRCTool.DeCodeData where it comes first.
        /// </summary>
        public static bool Decrypt(byte[] buffer, int offset, int count, uint crc)
        {
            return CRCTool.DeCodeData(crc, buffer, offset, count);
        }
    }
}
