using System;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// UDP 运行信息
    /// </summary>
    public class UDPRunInfo
    {
        /// <summary>
        /// 接受的数据包数量
        /// </summary>
        public Int32 RecvPacketCount;

        /// <summary>
        /// 发送的数据包数量
        /// </summary>
        public Int32 SendPacketCount;

        /// <summary>
        /// 错误包数量
        /// </summary>
        public Int32 ErrorCount;

        /// <summary>
        /// 丢弃包数量
        /// </summary>
        public Int32 DropCount;

        /// <summary>
        /// 当前信息队列长度
        /// </summary>
        public Int32 QueueCount;

        /// <summary>
        /// 当前数据包池长度
        /// </summary>
        public Int32 DataPoolCount;

        /// <summary>
        /// 当前包幕池长度
        /// </summary>
        public Int32 CombPoolCount;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public UDPRunInfo()
        {
            // The queue and pool counts are not assigned here, but every Int32 field already
            // starts at zero, so all seven counters begin at zero.
            RecvPacketCount = 0;
            SendPacketCount = 0;

            ErrorCount = 0;
            DropCount = 0;
        }
    }
}
