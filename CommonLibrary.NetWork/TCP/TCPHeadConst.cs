namespace CommonLibrary.NetWork.TCP
{
    /// <summary>
    /// TCP协议头结构常量
    /// </summary>
    public class TCPHeadConst
    {
        //crc校验标志偏移量
        public static readonly int CRC_FLAG_OFFSET = 0; 
        //crc校验值偏移量
        public static readonly int CRC_VALUE_OFFSET = 1;
        //TCP数据偏移量
        public static readonly int TCP_DATA_OFFSET = 5;
        //TCP数据长度描述占用的字节数
        public static readonly int TCP_DATA_COUNT_LENGTH = 4;
    }
}
