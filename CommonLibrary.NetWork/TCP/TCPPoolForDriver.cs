/*
 * Gives request/response and send-only access to one remote TCP server through a TcpPool
 * connection pool. Each call borrows a TcpIO, writes one framed packet, optionally reads one
 * framed reply, and returns the TcpIO to the pool even when an exception is thrown. The frame
 * matches what TCPServer reads and writes: a length prefix, a header holding a CRC flag and CRC
 * value, then the payload.
 */
using System;
using System.Text;

namespace CommonLibrary.NetWork.TCP
{
    public class TCPPoolForDriver : IDisposable
    {
        /// <summary>
        /// TCP连接池
        /// </summary>
        private TcpPool _TcpPool = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="maxConnSize">最大连接数</param>
        /// <param name="poolSize">连接池大小</param>
        /// <param name="serverIP">目标服务器IP</param>
        /// <param name="serverPort">目标服务器端口</param>
        public TCPPoolForDriver(int maxConnSize, int poolSize, string serverIP, int serverPort)
        {
            // The pool is configured and initialized entirely in the constructor, with maintenance
            // time fixed at 3000.
            _TcpPool = new TcpPool(serverIP, serverPort);
            _TcpPool.MaxConnSize = maxConnSize;
            _TcpPool.MinConnSize = poolSize;
            _TcpPool.MaintenanceTime=3000;
            _TcpPool.Initialize();
        }

        /// <summary>
        /// 获取响应
        /// </summary>
        /// <param name="sendBuffer">发送包</param>
        /// <returns>结果包</returns>
        public byte[] GetAck(byte[] sendBuffer)
        {
            return GetAck(sendBuffer, false);
        }

        /// <summary>
        /// 获取响应
        /// </summary>
        /// <param name="sendBuffer">发送包</param>
        /// <returns>结果包</returns>
        public byte[] GetAck(byte[] sendBuffer, bool encrypt)
        {

            TcpIO tio;
            if (_TcpPool.TryGetTcpIO(out tio))
            {
                try
                {
                    SendBuffer(tio, sendBuffer, encrypt);
                    byte[] buffer = ReceiveBuffer(tio);
                    // The connection goes back to the pool on success and, in the catch, before
                    // rethrowing, so a failed exchange does not keep it checked out.
                    _TcpPool.CheckIn(tio);
                    return buffer;
                }
                catch
                {
                    _TcpPool.CheckIn(tio);
                    throw;
                }
            }
            else
            {
                throw new Exception("用户平台连接池已满");
            }

        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="sendBuffer"></param>
        /// <returns></returns>
        public bool Send(byte[] sendBuffer, bool encrypt)
        {
            TcpIO tio;
            if (_TcpPool.TryGetTcpIO(out tio))
            {
                try
                {
                    bool sent = SendBuffer(tio, sendBuffer, encrypt);
                    _TcpPool.CheckIn(tio);
                    return sent;
                }
                catch
                {
                    _TcpPool.CheckIn(tio);
                    throw;
                }
            }
            else
            {
                throw new Exception("用户平台连接池已满");
            }
        }

        public bool Send(byte[] sendBuffer)
        {
            return Send(sendBuffer, false);
        }

        /// <summary>
        /// Frame layout: a prefix of TCP_DATA_COUNT_LENGTH bytes holding payload length +
        /// TCP_DATA_OFFSET, then TCP_DATA_OFFSET header bytes, then the payload. A 10-byte payload
        /// gets a prefix value of 10 + TCP_DATA_OFFSET, because the prefix counts the header but
        /// not itself.
        /// </summary>
        private bool SendBuffer(TcpIO tio, byte[] buffer, bool encrypt)
        {
            byte[] tempBuffer = new byte[buffer.Length + TCPHeadConst.TCP_DATA_COUNT_LENGTH + TCPHeadConst.TCP_DATA_OFFSET];
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length + TCPHeadConst.TCP_DATA_OFFSET), 0, tempBuffer, 0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);
            // Header offsets are relative to the end of the prefix, hence the added
            // TCP_DATA_COUNT_LENGTH.
            tempBuffer[TCPHeadConst.CRC_FLAG_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH] =
                    encrypt ? (byte)1 : (byte)0;
            // Without encryption the CRC field is still written, as zero.
            uint crc = 0;
            if (encrypt)
            {
                crc = CRCTool.EnCodeData(buffer, 0, buffer.Length);
            }
            Buffer.BlockCopy(BitConverter.GetBytes(crc), 0, tempBuffer, TCPHeadConst.CRC_VALUE_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, 4);
            Buffer.BlockCopy(buffer, 0, tempBuffer, TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, buffer.Length);
            tio.Send(tempBuffer);
            return true;
        }

        /// <summary>
        /// Reads the length prefix, then exactly that many body bytes. The payload after the header
        /// is returned; when the header's flag is 1 and CRCTool.DeCodeData rejects the payload,
        /// null is returned instead. Any other flag value skips the check.
        /// </summary>
        private byte[] ReceiveBuffer(TcpIO tio)
        {
            byte[] lengthBuffer = tio.Receive(TCPHeadConst.TCP_DATA_COUNT_LENGTH);
            int length = BitConverter.ToInt32(lengthBuffer, 0);
            byte[] bodyBuffer = tio.Receive(length);
            byte crcFlag = bodyBuffer[TCPHeadConst.CRC_FLAG_OFFSET];
            uint crcValue = BitConverter.ToUInt32(bodyBuffer, TCPHeadConst.CRC_VALUE_OFFSET);

            byte[] tData = new byte[bodyBuffer.Length - TCPHeadConst.TCP_DATA_OFFSET];
            Buffer.BlockCopy(bodyBuffer, TCPHeadConst.TCP_DATA_OFFSET, tData, 0, tData.Length);
            if (crcFlag == 1)
            {
                if (!CRCTool.DeCodeData(crcValue, tData, 0, tData.Length))
                {
                    return null;
                }
            }
            return tData;
        }

        public void Dispose()
        {
            _TcpPool.Dispose();
        }
    }
}
