/*
 * Exercises the CommonLibrary network classes over the loopback address, each test on ports taken
 * from TestEnv.FreePort. UDP tests cover round trips with and without CRC, packet numbering, CRC
 * rejection on server and client, the header byte layout and segment reassembly. TCP tests cover
 * framing, CRC rejection, frames split across sends and the driver connection pool, and the rest
 * cover the file HTTP server and UDPConfig. The helper servers reply with the received payload
 * reversed, so a reply proves the server saw that exact message, and they record payloads in a
 * list locked against server threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using CommonLibrary.NetWork;
using CommonLibrary.NetWork.Http;
using CommonLibrary.NetWork.TCP;
using CommonLibrary.NetWork.UDP;
using Xunit;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// L6: 网络库各部分在 127.0.0.1 上运行
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// Byte i is (i * 7 + seed) truncated to a byte, so length 3 with seed 1 gives 1, 8, 15.
        /// Each seed gives different content, so a reply left over from an earlier round would not
        /// match.
        /// </summary>
        private static byte[] Message(int length, int seed)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(i * 7 + seed)).ToArray();
        }

        /// <summary>
        /// 服务端把收到的数据反转后回复
        /// </summary>
        private static UDPServer ReversingUdpServer(int port, List<byte[]> received)
        {
            UDPServer server = new UDPServer(port);
            server.OnDataArrive += data =>
            {
                // Only the RecvDataLength bytes starting at RecvDataOffset belong to the message,
                // so just that slice is copied.
                byte[] message = new byte[data.RecvDataLength];
                Buffer.BlockCopy(data.RecvData, data.RecvDataOffset, message, 0, message.Length);
                lock (received)
                {
                    received.Add(message);
                }
                // Filling ReturnData with its offset and length is how the handler answers, and
                // the tests then see the reply coming from the server's port.
                data.ReturnData = message.Reverse().ToArray();
                data.ReturnDataOffset = 0;
                data.ReturnDataLength = message.Length;
            };
            server.Start();
            return server;
        }

        /// <summary>
        /// Each CRC setting is run with a short and a long message.
        /// </summary>
        [Theory]
        [InlineData(true, 100)]
        [InlineData(false, 100)]
        [InlineData(true, 5000)]
        [InlineData(false, 1289 * 8)]
        public void UdpClientAndServerExchangeMessages(bool crc, int length)
        {
            int port = TestEnv.FreePort(SocketType.Dgram, ProtocolType.Udp);
            List<byte[]> received = new List<byte[]>();
            using (ReversingUdpServer(port, received))
            using (UDPClient client = new UDPClient())
            {
                for (int seed = 0; seed < 3; seed++)
                {
                    byte[] message = Message(length, seed);
                    client.SendTo(new IPEndPoint(IPAddress.Loopback, port), message, 0, message.Length, crc);
                    byte[] reply;
                    EndPoint from;
                    // Receive waits up to the given milliseconds and returns false if nothing
                    // arrives, which the next test relies on.
                    Assert.True(client.Receive(5000, out reply, out from));
                    Assert.Equal(message.Reverse().ToArray(), reply);
                    Assert.Equal(port, ((IPEndPoint)from).Port);
                }
            }
        }

        [Fact]
        public void UdpClientReceivesAfterATimedOutReceive()
        {
            int port = TestEnv.FreePort(SocketType.Dgram, ProtocolType.Udp);
            using (ReversingUdpServer(port, new List<byte[]>()))
            using (UDPClient client = new UDPClient(TestEnv.FreePort(SocketType.Dgram, ProtocolType.Udp)))
            {
                byte[] reply;
                EndPoint from;
                // Nothing has been sent yet, so this receive must time out, and the same client
                // must still get the later reply.
                Assert.False(client.Receive(100, out reply, out from));
                byte[] message = Message(5000, 1);
                client.SendTo(new IPEndPoint(IPAddress.Loopback, port), message, 0, message.Length, false);
                Assert.True(client.Receive(5000, out reply, out from));
                Assert.Equal(message.Reverse().ToArray(), reply);
            }
        }

        [Fact]
        public void UdpClientNumbersEachMessage()
        {
            using (Socket raw = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            using (UDPClient client = new UDPClient())
            {
                // Binding to port 0 lets the system pick a port, and the raw socket then reads the
                // client's datagram including its UDPHead.
                raw.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                raw.ReceiveTimeout = 5000;
                uint[] numbers = new uint[2];
                for (int i = 0; i < numbers.Length; i++)
                {
                    client.SendTo(raw.LocalEndPoint, Message(10, i), 0, 10, false);
                    byte[] datagram = new byte[100];
                    raw.Receive(datagram);
                    UDPHead head = new UDPHead();
                    head.Read(datagram, 0);
                    // Two sends from one client must carry different packet numbers.
                    numbers[i] = head.PacketNumber;
                }
                Assert.NotEqual(numbers[0], numbers[1]);
            }
        }

        private static byte[] RawDatagram(byte[] payload, uint crc)
        {
            // Builds a single-segment datagram with the SIGN2 flag and the given CRC in its
            // header, followed by the payload; the tests below vary only the CRC.
            UDPHead head = new UDPHead { SegmentSum = 1 };
            head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);
            head.CrcValue = crc;
            byte[] datagram = new byte[NetWorkConst.UDP_HEAD_SIZE + payload.Length];
            head.Write(datagram, 0);
            Buffer.BlockCopy(payload, 0, datagram, NetWorkConst.UDP_HEAD_SIZE, payload.Length);
            return datagram;
        }

        [Fact]
        public void UdpDatagramsWithAWrongCrcAreDropped()
        {
            int serverPort = TestEnv.FreePort(SocketType.Dgram, ProtocolType.Udp);
            int clientPort = TestEnv.FreePort(SocketType.Dgram, ProtocolType.Udp);
            byte[] bad = Encoding.ASCII.GetBytes("bad");
            byte[] good = Encoding.ASCII.GetBytes("good");
            List<byte[]> received = new List<byte[]>();
            using (ReversingUdpServer(serverPort, received))
            using (UDPClient client = new UDPClient(clientPort))
            using (Socket raw = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // The first datagram's CRC is off by one. The server must answer only the second,
                // so the reply after the header reads "doog" and the handler saw "good" alone.
                raw.SendTo(RawDatagram(bad, CRCToolV2.Encrypt(bad, 0, bad.Length) + 1), new IPEndPoint(IPAddress.Loopback, serverPort));
                raw.SendTo(RawDatagram(good, CRCToolV2.Encrypt(good, 0, good.Length)), new IPEndPoint(IPAddress.Loopback, serverPort));
                raw.ReceiveTimeout = 5000;
                byte[] reply = new byte[100];
                int length = raw.Receive(reply);
                Assert.Equal("doog", Encoding.ASCII.GetString(reply, NetWorkConst.UDP_HEAD_SIZE, length - NetWorkConst.UDP_HEAD_SIZE));
                lock (received)
                {
                    Assert.Equal(new[] { "good" }, received.Select(m => Encoding.ASCII.GetString(m)).ToArray());
                }

                // The same check on the client side: a datagram with CRC 0 is followed by one with
                // the correct CRC, and Receive must return only "good".
                raw.SendTo(RawDatagram(bad, 0), new IPEndPoint(IPAddress.Loopback, clientPort));
                raw.SendTo(RawDatagram(good, CRCToolV2.Encrypt(good, 0, good.Length)), new IPEndPoint(IPAddress.Loopback, clientPort));
                byte[] message;
                EndPoint from;
                Assert.True(client.Receive(5000, out message, out from));
                Assert.Equal("good", Encoding.ASCII.GetString(message));
            }
        }

        [Fact]
        public void CrcAndHeaderBits()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            // 0xCBF43926 is the well-known CRC-32 check value for the ASCII digits 123456789.
            Assert.Equal(0xCBF43926u, CRCTool.EnCodeData(check, 0, check.Length));
            Assert.True(CRCTool.DeCodeData(0xCBF43926u, check, 0, check.Length));
            // Dropping the first byte changes the data, so CRCToolV2 must reject the same value.
            Assert.False(CRCToolV2.Decrypt(check, 1, check.Length - 1, 0xCBF43926u));

            // Bits 0 and 2 are set and bit 0 is cleared again, leaving sign byte 0x04. The
            // expected bytes show the layout: sign byte, PacketNumber little-endian, SegmentSum,
            // SegmentID, then CrcValue little-endian, 11 bytes in all.
            UDPHead head = new UDPHead { PacketNumber = 0x01020304, SegmentSum = 3, SegmentID = 2, CrcValue = 0xA1B2C3D4 };
            head.SetSignsSet((int)SignsBitEnum.SIGN0, 1);
            head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);
            head.SetSignsSet((int)SignsBitEnum.SIGN0, 0);
            byte[] bytes = new byte[NetWorkConst.UDP_HEAD_SIZE];
            head.Write(bytes, 0);
            Assert.Equal(new byte[] { 0x04, 0x04, 0x03, 0x02, 0x01, 3, 2, 0xD4, 0xC3, 0xB2, 0xA1 }, bytes);
            UDPHead read = new UDPHead();
            read.Read(bytes, 0);
            Assert.Equal(1, read.GetSignsSet(2));
            Assert.Equal(0, read.GetSignsSet(0));
            Assert.Equal(0xA1B2C3D4u, read.CrcValue);

            // The key must tell apart two IPv6 addresses on the same port.
            Assert.NotEqual(NetWorkConst.GetIPKey(IPAddress.Parse("::1"), 80), NetWorkConst.GetIPKey(IPAddress.Parse("::2"), 80));
        }

        [Fact]
        public void SegmentsAreReassembledWhateverTheirOrder()
        {
            // Each segment carries at most the MTU minus the header, the buffer can hold
            // UDP_MAX_BAG such payloads, and each payload sits after a header-sized offset.
            int payload = NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE;
            int head = NetWorkConst.UDP_HEAD_SIZE;
            Func<int, byte, NetWorkData> segment = (length, value) =>
            {
                NetWorkData data = new NetWorkData { RecvData = new byte[payload * NetWorkConst.UDP_MAX_BAG], RecvDataOffset = head, RecvDataLength = length };
                for (int i = 0; i < length; i++)
                {
                    data.RecvData[head + i] = value;
                }
                return data;
            };
            // The comb starts from a full payload of 2s. A second segment 2 (9s) arriving after
            // the first (3s) must be ignored, and the comb becomes complete only once segment 0
            // arrives. The result is 1s, then 2s, then 3, 3, which is payload * 2 + 2 bytes.
            PacketComb comb = new PacketComb(9, 3, 1, segment(payload, 2));
            comb.AppendPacket(2, segment(2, 3));
            comb.AppendPacket(2, segment(2, 9));
            Assert.False(comb.IsComplete);
            comb.AppendPacket(0, segment(payload, 1));
            Assert.True(comb.IsComplete);
            Assert.Equal(payload * 2 + 2, comb.Data.RecvDataLength);
            byte[] whole = new byte[comb.Data.RecvDataLength];
            Buffer.BlockCopy(comb.Data.RecvData, comb.Data.RecvDataOffset, whole, 0, whole.Length);
            Assert.Equal(Enumerable.Repeat((byte)1, payload).Concat(Enumerable.Repeat((byte)2, payload)).Concat(new byte[] { 3, 3 }), whole);
        }

        private static TCPServer ReversingTcpServer(int port, bool crc, List<byte[]> received)
        {
            TCPServer server = new TCPServer(port, crc);
            // The handler records RecvData as the frame's payload and wakes waiters. Empty
            // payloads and payloads starting with '!' get no reply, which the pool's one-way Send
            // relies on.
            server.OnDataArrive += data =>
            {
                lock (received)
                {
                    received.Add(data.RecvData);
                    Monitor.PulseAll(received);
                }
                if (data.RecvData.Length > 0 && data.RecvData[0] != (byte)'!')
                {
                    data.ReturnData = data.RecvData.Reverse().ToArray();
                }
            };
            server.Start();
            return server;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TcpClientAndServerExchangeFrames(bool crc)
        {
            int port = TestEnv.FreePort(SocketType.Stream, ProtocolType.Tcp);
            using (ReversingTcpServer(port, crc, new List<byte[]>()))
            using (TCPClient client = new TCPClient("127.0.0.1", port))
            {
                for (int seed = 0; seed < 3; seed++)
                {
                    byte[] message = Message(3000, seed);
                    // Sends three 3000-byte frames in turn over the same connection, each answered
                    // with its reverse.
                    client.Send(message, crc);
                    Assert.Equal(message.Reverse().ToArray(), client.Recieve());
                }
            }
        }

        [Fact]
        public void TcpServerClosesAConnectionWhoseCrcDoesNotMatch()
        {
            int port = TestEnv.FreePort(SocketType.Stream, ProtocolType.Tcp);
            List<byte[]> received = new List<byte[]>();
            using (ReversingTcpServer(port, true, received))
            using (Socket raw = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                raw.Connect(IPAddress.Loopback, port);
                raw.ReceiveTimeout = 5000;
                byte[] frame = { 8, 0, 0, 0, 1, 0, 0, 0, 0, (byte)'a', (byte)'b', (byte)'c' };
                // The frame's CRC does not match, so the server must close the connection without
                // calling the handler, and Receive sees the close as 0 bytes.
                raw.Send(frame);
                Assert.Equal(0, raw.Receive(new byte[10]));
                Assert.Empty(received);
            }
        }

        [Fact]
        public void TcpServerWaitsForTheRestOfAFrame()
        {
            int port = TestEnv.FreePort(SocketType.Stream, ProtocolType.Tcp);
            using (ReversingTcpServer(port, false, new List<byte[]>()))
            using (Socket raw = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                raw.Connect(IPAddress.Loopback, port);
                raw.ReceiveTimeout = 5000;
                raw.Send(new byte[] { 8, 0, 0, 0, 0, 0, 0, 0, 0, (byte)'a' });
                // The pause makes the frame arrive in two parts. The server must wait for the last
                // two bytes and then reply "cba", which is read here past the first 9 bytes of the
                // reply frame.
                Thread.Sleep(200);
                raw.Send(new byte[] { (byte)'b', (byte)'c' });
                byte[] reply = new byte[12];
                int length = raw.Receive(reply);
                Assert.Equal("cba", Encoding.ASCII.GetString(reply, 9, length - 9));
            }
        }

        [Fact]
        public void TcpPoolForDriverGetsAcksAndSends()
        {
            int port = TestEnv.FreePort(SocketType.Stream, ProtocolType.Tcp);
            List<byte[]> received = new List<byte[]>();
            using (ReversingTcpServer(port, false, received))
            using (TCPPoolForDriver pool = new TCPPoolForDriver(10, 2, "127.0.0.1", port))
            {
                // GetAck returns the server's reply, here each payload reversed; Send with a
                // leading '!' gets no reply and only reports success.
                Assert.Equal(Encoding.ASCII.GetBytes("kca"), pool.GetAck(Encoding.ASCII.GetBytes("ack")));
                Assert.Equal(Encoding.ASCII.GetBytes("olleh"), pool.GetAck(Encoding.ASCII.GetBytes("hello"), true));
                Assert.True(pool.Send(Encoding.ASCII.GetBytes("!one-way")));
                lock (received)
                {
                    // Wait drops the lock until the handler pulses and returns false after 5
                    // seconds without one, which fails the test. The third recorded payload must
                    // be the one-way message.
                    while (received.Count < 3)
                    {
                        Assert.True(Monitor.Wait(received, 5000));
                    }
                    Assert.Equal("!one-way", Encoding.ASCII.GetString(received[2]));
                }
            }
        }

        private static string HttpGet(int port, string path)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
            {
                NetworkStream stream = client.GetStream();
                byte[] request = Encoding.ASCII.GetBytes("GET " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
                stream.Write(request, 0, request.Length);
                stream.ReadTimeout = 5000;
                // ReadToEnd returns once the server closes the connection, and the 5-second
                // ReadTimeout bounds a server that keeps the connection open.
                return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
            }
        }

        [Fact]
        public void SimpleHttpServerServesFilesInsideItsFolderOnly()
        {
            string root = Path.Combine(TestEnv.Root, "http-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "www"));
            File.WriteAllText(Path.Combine(root, "www", "a.txt"), "hello file");
            // secret.txt sits in the parent of the served www folder.
            File.WriteAllText(Path.Combine(root, "secret.txt"), "secret");
            int port = TestEnv.FreePort(SocketType.Stream, ProtocolType.Tcp);
            using (SimpleHttpServer server = new SimpleHttpServer(port, Path.Combine(root, "www")))
            {
                server.Start();
                string ok = HttpGet(port, "/a.txt");
                Assert.StartsWith("HTTP/1.1 200 OK\r\n", ok);
                // 10 is the length of "hello file".
                Assert.Contains("Content-Length: 10\r\n", ok);
                Assert.EndsWith("\r\n\r\nhello file", ok);
                Assert.StartsWith("HTTP/1.1 404 Not Found\r\n", HttpGet(port, "/missing.txt"));
                // A request climbing out of www must get 404 and none of the secret file's text.
                string outside = HttpGet(port, "/../secret.txt");
                Assert.StartsWith("HTTP/1.1 404 Not Found\r\n", outside);
                Assert.DoesNotContain("secret", outside);
            }
        }

        [Fact]
        public void UdpConfigReadsItsNode()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<UDP><PortList>9001, 9002</PortList><BufferSize>4096</BufferSize><WorkThread>3</WorkThread></UDP>");
            UDPConfig config = new UDPConfig();
            config.LoadFromXml(xml.DocumentElement);
            // The comma-and-space list parses into two ports.
            Assert.Equal(new[] { 9001, 9002 }, config.PortList);
            Assert.Equal(4096, config.BufferSize);
            Assert.Equal(3, config.WorkThread);

            xml.LoadXml("<UDP><PortList>9001</PortList><BufferSize>big</BufferSize><WorkThread>3</WorkThread></UDP>");
            // A non-numeric BufferSize must throw a plain Exception carrying exactly this message.
            Assert.Equal("未正确配置UDP缓冲区大小", Assert.Throws<Exception>(() => new UDPConfig().LoadFromXml(xml.DocumentElement)).Message);
        }
    }
}
