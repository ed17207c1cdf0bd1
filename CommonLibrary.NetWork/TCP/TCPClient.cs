/*
 * Sends and receives length-prefixed frames over one blocking TCP connection that the constructor
 * opens. Send writes a length field, then a header area holding a CRC flag byte and a four-byte
 * CRC value, then the payload. Recieve reads the length, reads exactly that many bytes, strips the
 * header area and verifies the CRC when the flag is 1. ReadBytes loops over Socket.Receive, so
 * frames come out whole however TCP splits them. Dispose closes and drops the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CommonLibrary.NetWork.TCP
{
    /// <summary>
    /// TCP/IP客户端
    /// </summary>
    public class TCPClient : IDisposable
    {
        //客户端使用Socket来发送和接收TCP数据包
        private Socket _ClientSocket = null;

        /// <summary>
        /// 开始读取,
        /// </summary>
        private byte[] ReadBytes(Socket ns, int count)
        {
            // Starts at no more than one receive buffer's size (at least 1 byte) and grows only as
            // data arrives, so a large length does not allocate everything up front; e.g. count
            // 20000 with an 8192-byte receive buffer grows 8192 → 16384 → 20000.
            byte[] buffer = new byte[Math.Min(count, Math.Max(ns.ReceiveBufferSize, 1))];
            int recvCount;
            int startIndex = 0;
            int leftCount = count;
            while (leftCount > 0)
            {
                // The buffer is full but bytes remain, so it doubles, capped at count; the
                // returned array therefore ends exactly count bytes long.
                if (startIndex == buffer.Length)
                {
                    Array.Resize(ref buffer, (int)Math.Min(count, (long)buffer.Length * 2));
                }
                recvCount = ns.Receive(buffer, startIndex, Math.Min(leftCount, buffer.Length - startIndex), SocketFlags.None);
                // Zero bytes means the peer closed the connection before the frame was complete.
                if (recvCount == 0)
                {
                    ns.Close();
                    throw new Exception("Net Read Error!");
                }
                leftCount -= recvCount;
                startIndex += recvCount;
            }
            return buffer;
        }

        /// <summary>
        /// 与远程主机建立连接构造函数
        /// </summary>
        /// <param name="ip">服务器ip地址</param>
        /// <param name="port"></param>
        public TCPClient(IPAddress ip, int port)
        {
            // Zero timeouts make Send and Receive wait without limit.
            this._ClientSocket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this._ClientSocket.SendTimeout = 0;
            this._ClientSocket.ReceiveTimeout = 0;
            try
            {
                this._ClientSocket.Connect(ip, port);
            }
            catch
            {
                this._ClientSocket.Close();
                throw;
            }
        }

        /// <summary>
        /// IPAddress.Parse accepts only literal addresses, so a host name throws before any socket
        /// is created.
        /// </summary>
        public TCPClient(string ip, int port)
            : this(IPAddress.Parse(ip), port)
        { }

        /// <summary>
        /// 向服务器发送请求
        /// </summary>
        public void Send(byte[] buffer, bool useCRC)
        {
            // The length field counts the header area plus the payload but not itself; Recieve
            // reads that value back as the body size.
            byte[] outBuffer = new byte[buffer.Length + TCPHeadConst.TCP_DATA_COUNT_LENGTH + TCPHeadConst.TCP_DATA_OFFSET];

            //写入数据长度信息
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length + TCPHeadConst.TCP_DATA_OFFSET), 0, outBuffer, 0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);

            //写入CRC标志信息
            outBuffer[TCPHeadConst.CRC_FLAG_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH] = (byte)(useCRC ? 1 : 0);

            // Stays 0 when CRC is off, so the CRC slot is still written, with zeros.
            UInt32 crcRet = 0;

            if (useCRC)
            {
                crcRet = CRCTool.EnCodeData(buffer, 0, buffer.Length);
            }

            //写入CRC校验码
            Buffer.BlockCopy(BitConverter.GetBytes(crcRet), 0, outBuffer, TCPHeadConst.CRC_VALUE_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, 4);
            
            // The payload follows the header area; the offsets match the ones Recieve uses once
            // the length field is stripped.
            Buffer.BlockCopy(buffer, 0, outBuffer, TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, buffer.Length);

            this._ClientSocket.Send(outBuffer);
        }
        /// <summary>
        /// 接收服务器信息
        /// </summary>
        public byte[] Recieve()
        {
            byte[] tempBytes = ReadBytes(this._ClientSocket, TCPHeadConst.TCP_DATA_COUNT_LENGTH);

            int count = BitConverter.ToInt32(tempBytes, 0);

            // A length smaller than the header area cannot hold the CRC fields, so the connection
            // is closed, since later bytes could no longer be aligned to frames.
            if (count < TCPHeadConst.TCP_DATA_OFFSET)
            {
                this._ClientSocket.Close();
                throw new Exception("Net Read Error!");
            }

            byte[] data = ReadBytes(this._ClientSocket, count);

            byte crcFlag = data[TCPHeadConst.CRC_FLAG_OFFSET];
            uint crcValue = BitConverter.ToUInt32(data, TCPHeadConst.CRC_VALUE_OFFSET);

            byte[] buffer = new byte[data.Length - TCPHeadConst.TCP_DATA_OFFSET];

            Buffer.BlockCopy(data, TCPHeadConst.TCP_DATA_OFFSET, buffer, 0, buffer.Length);

            // Any flag value other than 1 skips verification.
            if(crcFlag == 1)
            {
                if(!CRCTool.DeCodeData(crcValue, buffer, 0, buffer.Length))
                {
                    // A CRC mismatch returns null but keeps the connection open; the whole frame
                    // was already consumed, so the next call starts at the next frame.
                    return null;
                }
            }
            return buffer;
        }
        /// <summary>
        /// 关闭Tcp连接
        /// </summary>
        public void Dispose()
        {
            if (this._ClientSocket != null)
            {
                this._ClientSocket.Close();
                // Nulling the field makes a second Dispose a no-op.
                this._ClientSocket = null;
            }
        }
    }
}
