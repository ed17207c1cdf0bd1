namespace ZenvaNix.MainVersionService
{
    /// <summary>
    /// Two-byte command prefix shared by the request and reply messages.
    /// </summary>
    public struct SCmdHeader
    {
        /// <summary>
        /// 命令类型，FF 个人状态，E9 广告屏状态，EA 旅发状态,EB 同步状态;EC 查询温度
        /// 
        /// </summary>
        private byte m_cCmdId;

        private byte m_cVer;

        /// <summary>
        /// 命令类型
        /// </summary>
        /// <value>The CCmd id.</value>
        public byte CCmdId
        {
            get { return m_cCmdId; }
        }

        /// <summary>
        /// 命令版本
        /// </summary>
        /// <value>The CVer.</value>
        public byte CVer
        {
            get { return m_cVer; }
        }

        /// <summary>
        /// 获取字节长度
        /// </summary>
        /// <value>The length of the byte.</value>
        public int ByteLength
        {
            // Always 2, as ToBytes always returns two bytes.
            get { return ToBytes().Length; }
        }


        public SCmdHeader(byte cmdId, byte ver)
        {
            m_cCmdId = cmdId;
            m_cVer = ver;
        }

        /// <summary>
        /// 转换成字节数组
        /// </summary>
        /// <returns>The bytes.</returns>
        public byte[] ToBytes()
        {
            byte[] ret = new byte[2];
            ret[0] = m_cCmdId;
            ret[1] = m_cVer;

            return ret;
        }

        /// <summary>
        /// Too little data yields a header of zeros rather than an error.
        /// </summary>
        public static SCmdHeader Parse(byte[] data, int startIndex)
        {
            SCmdHeader header = new SCmdHeader();

            if (data.Length >= startIndex + 2)
            {
                header.m_cCmdId = data[startIndex];
                header.m_cVer = data[startIndex + 1];
            }

            return header;
        }
    }
}
