/*
 * Holds the shared networking pieces: the per-message NetWorkData record, fixed limits, an
 * endpoint-to-number key helper, and the delegates and server interface. TCPServer fills a
 * NetWorkData for each received packet, hands it to OnDataArrive handlers, and sends back whatever
 * they place in ReturnData.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CommonLibrary.NetWork
{
    public class NetWorkData
    {
        /// <summary>
        /// 是否加密
        /// </summary>
        public bool IsSecuretury;
        /// <summary>
        /// 接收数据包长度
        /// </summary>
        public int RecvDataLength;
        /// <summary>
        /// 接收数据包位移
        /// </summary>
        public int RecvDataOffset;
        /// <summary>
        /// 接收数据包
        /// </summary>
        public byte[] RecvData;
        /// <summary>
        /// 返回数据包
        /// </summary>
        public int ReturnDataLength;
        public int ReturnDataOffset;
        /// <summary>
        /// TCPServer sends these bytes back to the sender after the data-arrive handlers return,
        /// provided the array is not empty.
        /// </summary>
        public byte[] ReturnData;
        /// <summary>
        /// 访问端远程端点
        /// </summary>
        public EndPoint RemotePoint;
        public Socket RelatSocket;
        public uint PacketNumber;
        public long SocketKey;
    }

    public class NetWorkConst
    {
        /// <summary>
        /// 网络最大传输单元UDP
        /// 区分以太网和FDDI网络:
        /// FDDI 4352（最直观的例子就是ATM信元为53字节） 
        /// 以太网 1500
        /// 网络上传输的数据包都不能超过MTU 
        /// </summary>
        public static readonly int UDP_MTU = 1300;
        /// <summary>
        /// 最大合并包数量
        /// </summary>
        public static readonly int UDP_MAX_BAG = 8;
        /// <summary>
        /// 合并数据过期时间
        /// </summary>
        public static readonly int UDP_COMB_PACKET_TIME_OUT = 10;
        /// <summary>
        /// UDP头部走额外处理时需要用到整包长度，所偏移的头部长度数值
        /// </summary>
        public static readonly int UDP_HEAD_SIZE = 11;
        /// <summary>
        /// TCPServer refuses replies whose payload is longer than this many bytes.
        /// </summary>
        public static readonly int TCP_MAX_BYTES = 20480;
        /// <summary>
        /// TCP最大连接数
        /// </summary>
        public static readonly int TCP_MAX_CONNCTION = 2000;
        /// <summary>
        /// 自动连接获取刷新时间
        /// </summary>
        public static readonly int TCP_AUTO_KEEP_LIVE_TIME = 5000;

        public static long GetIPKey(IPAddress ip, int port)
        {
            byte[] tPointKey = new byte[8];
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                Buffer.BlockCopy(ip.GetAddressBytes(), 0, tPointKey, 0, 4);
            }
            else
            {
                Buffer.BlockCopy(ip.GetAddressBytes(), 12, tPointKey, 0, 4);
            }
            tPointKey[4] = (byte)(port & 0xFF);
            tPointKey[5] = (byte)((port >> 8) & 0xFF);

            return BitConverter.ToInt64(tPointKey, 0);
        }
    }

    #region 网络库支持接口定义
    /// <summary>
    /// 数据接受事件
    /// </summary>
    /// <param name="nData"></param>
    public delegate void NetWorkDataArriveHandle(NetWorkData nData);
    /// <summary>
    /// 错误
    /// </summary>
    public delegate void NetWorkErrorHandle(object sender, Exception ex);

    /// <summary>
    /// 日志事件
    /// </summary>
    /// <param name="message"></param>
    public delegate void NetWorkLogHandle(object sender, string message);

    /// <summary>
    /// 定义网络层需要的一些基础方法
    /// </summary>
    public interface INetWorkServer : IDisposable
    {
        // Event
        event NetWorkDataArriveHandle OnDataArrive;
        event NetWorkErrorHandle OnError;

        /// <summary>
        /// TCPServer copies these onto its listening socket inside Start, so they must be set
        /// before calling Start.
        /// </summary>
        int ReceiveTimeout { get; set; }
        int SendTimeout { get; set; }
        void Start();
    }
    #endregion
}
