/*
 * Sends and receives messages over UDP with a header carrying a packet number, segment count,
 * segment index, flag bits and an optional CRC. SendTo splits data larger than one datagram's
 * payload into segments. Receive starts a thread running ReceiveThread, which drops short or
 * CRC-failing datagrams, reassembles segments through PacketComb, copies the result into
 * _RecvBuffer and signals _WaitEvent. The two share _RecvBuffer, _ReceiveLength, _ReceiveComplete
 * and _RemotePoint, which ReceiveReset clears after each Receive, so Receive calls must not
 * overlap.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// UDP客户端
    /// </summary>
    public class UDPClient : IDisposable
    {
        private Socket _Socket;

        /// <summary>
        /// 包序号生成
        /// </summary>
        private uint _PacketNumber;

        /// <summary>
        /// 接收缓冲区
        /// </summary>
        private byte[] _RecvBuffer;

        /// <summary>
        /// 接收数据长度
        /// </summary>
        private int _ReceiveLength;

        /// <summary>
        /// 返回端口
        /// </summary>
        private EndPoint _RemotePoint;

        /// <summary>
        /// 等待锁
        /// </summary>
        private ManualResetEvent _WaitEvent = new ManualResetEvent(false);

        /// <summary>
        /// 接收是否完成
        /// </summary>
        private bool _ReceiveComplete;

        /// <summary>
        /// 网络错误事件
        /// </summary>
        public event NetWorkErrorHandle OnError;

        /// <summary>
        /// Returns the current number and then increments it, so consecutive messages differ by one
        /// from the clock-based seed.
        /// </summary>
        private uint GetPacketNumber()
        {
            return _PacketNumber++;
        }

        /// <summary>
        /// With no handler attached the exception is dropped.
        /// </summary>
        private void Error(Exception ex)
        {
            if (OnError != null)
            {
                OnError(this, ex);
            }
        }


        /// <summary>
        /// 重置接收状态
        /// </summary>
        private void ReceiveReset()
        {
            // Clears the previous result, unsignals the event so that the next wait blocks, and
            // resets the sender to Any:0 for ReceiveFrom to fill in.
            _ReceiveLength = 0;
            _ReceiveComplete = false;
            _WaitEvent.Reset();
            _RemotePoint = new IPEndPoint(IPAddress.Any, 0);
        }

        /// <summary>
        /// 开线程接收消息
        /// </summary>
        private void ReceiveThread()
        {
            try
            {
                // The combiner lives across loop passes so that segments from separate datagrams
                // join into one message.
                PacketComb pc = null;
                while (true)
                {
                    NetWorkData nd = new NetWorkData();
                    //分包合并时数据从头部长度处起放，缓冲区按整包大小分配（与服务端相同）
                    nd.RecvData = new byte[NetWorkConst.UDP_MAX_BAG * NetWorkConst.UDP_MTU];
                    nd.RecvDataLength = 0;
                    nd.RecvDataOffset = 0;
                    // Each call blocks for at most the 2000 ms socket timeout; a timeout throws,
                    // which leaves the loop through the catch and reaches OnError.
                    int recvLength = _Socket.ReceiveFrom(nd.RecvData, ref _RemotePoint);
                    nd.RecvDataLength = recvLength;
                    if (nd.RecvDataLength < NetWorkConst.UDP_HEAD_SIZE)
                    {
                        continue;
                    }
                    UDPHead head = new UDPHead();
                    head.Read(nd.RecvData, 0);
                    nd.PacketNumber = head.PacketNumber;

                    //Is Use CRC?
                    bool useCrc = head.GetSignsSet((int)SignsBitEnum.SIGN2) == 1;
                    // The CRC covers only the payload after the header, and a mismatch drops the
                    // datagram without notice.
                    if (useCrc)
                    {
                        //CRC
                        if (!CRCToolV2.Decrypt(nd.RecvData, NetWorkConst.UDP_HEAD_SIZE, nd.RecvDataLength - NetWorkConst.UDP_HEAD_SIZE, head.CrcValue))
                        {
                            continue;
                        }
                    }
                    // From here on, offset and length describe only the payload: a datagram of
                    // UDP_HEAD_SIZE + 100 bytes gives offset UDP_HEAD_SIZE and length 100.
                    nd.RecvDataOffset = NetWorkConst.UDP_HEAD_SIZE;
                    nd.RecvDataLength = nd.RecvDataLength - NetWorkConst.UDP_HEAD_SIZE;
                    if (head.SegmentSum > 1)
                    {
                        // The first segmented datagram starts a combiner for its packet number.
                        // While that combiner is pending, segments with a different number are
                        // ignored, and reading continues until all SegmentSum parts have arrived.
                        if (pc == null)
                        {
                            pc = new PacketComb(nd.PacketNumber, head.SegmentSum, head.SegmentID, nd);
                        }
                        else if (nd.PacketNumber == pc.PacketNumber)
                        {
                            pc.AppendPacket(head.SegmentID, nd);
                            if (pc.IsComplete)
                            {
                                this._ReceiveLength = pc.Data.RecvDataLength;
                                Buffer.BlockCopy(pc.Data.RecvData, pc.Data.RecvDataOffset, _RecvBuffer, 0, _ReceiveLength);
                                _ReceiveComplete = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A single-segment message completes at once, even while a segmented one
                        // is only partly assembled.
                        _ReceiveLength = nd.RecvDataLength;
                        Buffer.BlockCopy(nd.RecvData, nd.RecvDataOffset, _RecvBuffer, 0, _ReceiveLength);
                        _ReceiveComplete = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                try
                {
                    // Signalling in finally wakes Receive on success, error and timeout alike; the
                    // empty catch swallows a failing Set, such as after Dispose has closed the
                    // event.
                    _WaitEvent.Set();
                }
                catch { }
            }
        }

        /// <summary>
        /// Passes 0, so no Bind is made and the system picks the local port when the socket is
        /// first used.
        /// </summary>
        public UDPClient()
            : this(0)
        {
        }

        public UDPClient(int bindPoint)
        {
            _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            uint IOC_IN = 0x80000000;
            uint IOC_VENDOR = 0x18000000;
            uint SIO_UDP_CONNRESET = IOC_IN | IOC_VENDOR | 12;

            // Turns off connection-reset reporting on this UDP socket, so an ICMP port-unreachable
            // reply does not make later receives fail. Only Windows has this control; other systems
            // do not report it on an unconnected socket.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                _Socket.IOControl(unchecked((int)SIO_UDP_CONNRESET), new byte[] { Convert.ToByte(false) }, null);

            // Because each ReceiveFrom gives up after 2000 ms and that ends the receive thread, a
            // Receive with a 5000 ms timeOut returns false after about 2 s if nothing arrives.
            _Socket.SendTimeout = 2000;
            _Socket.ReceiveTimeout = 2000;
            if (bindPoint > 0)
            {
                _Socket.Bind(new IPEndPoint(IPAddress.Any, bindPoint));
            }

            // Sized for the largest message SendTo accepts: UDP_MAX_BAG segments of UDP_MTU minus
            // the header size.
            _RecvBuffer = new byte[(NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE) * NetWorkConst.UDP_MAX_BAG];
            ReceiveReset();
            _PacketNumber = (uint)DateTime.Now.Ticks;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="remote"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public void SendTo(EndPoint remote, byte[] buffer, int offset, int count, bool useCRC)
        {
            // With a payload of P bytes, a count of 2P + 10 gives (count + P - 1) / P = 3 segments
            // of P, P and 10 bytes; a count of exactly P still takes the single-datagram branch.
            int Payload = NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE; //每个包的负载

            //数据缓存
            byte[] buff = new byte[NetWorkConst.UDP_MTU];

            //发送头
            UDPHead head = new UDPHead();
            // Each message gets the next number, so a receiver matching segments by number keeps
            // two messages apart.
            head.PacketNumber = GetPacketNumber();

            //长度判断
            if (count > Payload)
            {
                //大于单包负载
                //将数据分段

                head.SegmentSum = (byte)((count + Payload - 1) / Payload);

                // The segment count is checked before the cast to byte, so it cannot wrap past
                // this check.
                if ((count + Payload - 1) / Payload > NetWorkConst.UDP_MAX_BAG)
                {
                    throw new Exception("待发送数据过长，超过UDP最大长度");
                }
                head.SetSignsSet((int)SignsBitEnum.SIGN0, 1);//分包发包
                head.SetSignsSet((int)SignsBitEnum.SIGN1, 1);//包序号
                if (useCRC)
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);//启用CRC验证
                }
                else
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 0);//禁用CRC验证
                }

                // The header and buff are reused for every segment. Each send covers only length
                // plus header bytes, so bytes left over from a longer earlier segment are not
                // sent.
                for (byte i = 0; i < head.SegmentSum; i++)
                {
                    head.SegmentID = i;
                    int remaining = count - (i * Payload);
                    int length = remaining > Payload ? Payload : remaining;
                    Buffer.BlockCopy(buffer, offset + i * Payload, buff, NetWorkConst.UDP_HEAD_SIZE, length);
                    if (useCRC)
                    {
                        // Each segment carries a CRC of its own payload, matching the per-datagram
                        // check in ReceiveThread.
                        head.CrcValue = CRCToolV2.Encrypt(buff, NetWorkConst.UDP_HEAD_SIZE, length);
                    }
                    head.Write(buff, 0);
                    _Socket.SendTo(buff, 0, length + NetWorkConst.UDP_HEAD_SIZE, SocketFlags.None, remote);
                }
            }
            else
            {
                //不大于单包负载
                head.SegmentSum = 1;
                head.SegmentID = 0;
                head.SetSignsSet((int)SignsBitEnum.SIGN0, 1);//分包发包
                head.SetSignsSet((int)SignsBitEnum.SIGN1, 1);//包序号
                if (useCRC)
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);//启用CRC验证
                    head.CrcValue = CRCToolV2.Encrypt(buffer, offset, count);
                }
                else
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 0);//禁用CRC验证
                }

                head.Write(buff, 0);
                Buffer.BlockCopy(buffer, offset, buff, NetWorkConst.UDP_HEAD_SIZE, count);
                // A count of 0 sends a datagram holding only the header.
                _Socket.SendTo(buff, 0, count + NetWorkConst.UDP_HEAD_SIZE, SocketFlags.None, remote);
            }
        }

        /// <summary>
        /// 接收数据
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public bool Receive(int timeOut, out byte[] buffer, out EndPoint remotePoint)
        {
            Thread thread = new Thread(ReceiveThread);
            thread.IsBackground = true;
            thread.Start();
            // Waits up to timeOut milliseconds for a message.
            _WaitEvent.WaitOne(timeOut, true);
            if (thread.ThreadState == ThreadState.Running)
            {
                thread.Abort();
            }
            // A thread still blocked in the socket ends by the socket's receive timeout; it is
            // waited for so that it cannot take a datagram meant for the next call.
            thread.Join();
            thread = null;
            bool complete;
            // On failure the out buffer is an empty array, not null.
            if (_ReceiveComplete)
            {
                buffer = new byte[_ReceiveLength];
                Buffer.BlockCopy(_RecvBuffer, 0, buffer, 0, _ReceiveLength);
                complete = true;
            }
            else
            {
                buffer = new byte[0];
                complete = false;
            }
            // Captured before ReceiveReset replaces it; after a failed receive it holds whatever
            // the last ReceiveFrom reported, or Any:0.
            remotePoint = _RemotePoint;
            ReceiveReset();
            return complete;
        }

        public void Dispose()
        {
            // Closing the socket also makes a ReceiveFrom blocked in a receive thread throw, and
            // that exception goes to OnError.
            if (_Socket != null)
            {
                _Socket.Close();
                _Socket = null;
            }
            // Setting the event before closing it releases any Receive still waiting.
            _WaitEvent.Set();
            _WaitEvent.Close();
        }
    }
}
