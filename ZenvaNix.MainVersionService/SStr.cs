/*
 * Length-prefixed byte string used by the command structs: a 2-byte count followed by the raw
 * bytes, which are UTF-8 when built from a string. ToBytes and Parse are the two directions of
 * that form. A default SStr has null data, serializes to null and has a ByteLength of 0.
 */
using ZenvaNix.Common;
using System;
using System.Text;

namespace ZenvaNix.MainVersionService
{
    public struct SStr
    {
        private ushort m_uLength;

        private byte[] m_pData;

        /// <summary>
        /// 长度
        /// </summary>
        public ushort Count
        {
            get { return m_uLength; }
        }

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] PData
        {
            get { return m_pData; }
        }

        public int ByteLength
        {
            get
            {
                byte[] bytes = ToBytes();
                return bytes == null ? 0 : bytes.Length;
            }
        }

        public SStr(byte[] data)
        {
            // The cast keeps only the low 16 bits, so data over 65535 bytes gets a count that
            // differs from its array length.
            m_uLength = (ushort)data.Length;
            m_pData = data;
        }

        public SStr(string data)
            : this(Encoding.UTF8.GetBytes(data))
        {
        }

        public byte[] ToBytes()
        {
            byte[] ret = null;
            if (m_pData != null)
            {
                byte[] lengthBytes = BitConverter.GetBytes(m_uLength);
                ret = Tools.Concat(lengthBytes, m_pData);
            }

            return ret;
        }

        public static SStr Parse(byte[] data, int startIndex)
        {
            SStr temp = new SStr();

            // At least the two length bytes must remain, so a zero-length string at the very end
            // of the data is read too.
            if (data.Length >= startIndex + 2)
            {
                ushort length = BitConverter.ToUInt16(data, startIndex);//长度

                // The declared length must fit in what remains after the two length bytes;
                // otherwise the result stays default and ToString returns an empty string. For
                // example, 5 bytes read from index 0 with a length field of 3 are read, but with a
                // length field of 4 they are not.
                if (length <= data.Length - startIndex - 2)
                {
                    temp.m_uLength = length;

                    byte[] newdata = new byte[temp.m_uLength];
                    for (int i = 0; i < newdata.Length; i++)
                    {
                        newdata[i] = data[startIndex + 2 + i];
                    }
                    temp.m_pData = newdata;
                }
            }

            return temp;
        }

        public override string ToString()
        {
            if (m_pData != null)
            {
                return Encoding.UTF8.GetString(m_pData);
            }
            return String.Empty;
        }
    }
}
