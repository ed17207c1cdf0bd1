/*
 * Asks a remote host over UDP for the temperature readings of a list of PC ids and decodes the
 * reply. QueryTemp serializes a Temperaturereq and sends it to the configured RemoteIP and
 * RemotePort. It then waits for one datagram and parses it with Temperaturerep.Parse, which reads
 * a header, a count and then as many Temperature records as the bytes hold. Each record reports
 * its own size through ByteLength, and the reply parser uses that size to step to the next record.
 * When nothing is received, an empty Temperaturerep is returned.
 */
using CommonLibrary.NetWork.UDP;
using ZenvaNix.Common;
using ZenvaNix.Config;

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace ZenvaNix.MainVersionService
{
    /// <summary>
    /// 查询温度
    /// </summary>
    public class QueryTemperature
    {
        public static Temperaturerep QueryTemp(string[] pcidlist)
        {
            // This default value has a zero header, a zero count and a null Temparr, and it is
            // what callers get when no reply arrives.
            Temperaturerep tr = new Temperaturerep();
            string ip = ConfigurationManager.Instance.GetConfigString("RemoteIP");
            int port = ConfigurationManager.Instance.GetConfigInt("RemotePort");

            IPAddress addr = IPAddress.Parse(ip);
            IPEndPoint remoteEP = new IPEndPoint(addr, port);

            using (UDPClient client = new UDPClient())
            {
                Temperaturereq tp = new Temperaturereq(pcidlist);
                byte[] sendData = tp.ToBytes();
                client.SendTo(remoteEP, sendData, 0, sendData.Length, true);


                byte[] recvData;
                EndPoint clientFrom;

                // Only one datagram is read; if Receive reports failure, the default value from
                // above is returned.
                if (client.Receive(31000, out recvData, out clientFrom))
                    tr = Temperaturerep.Parse(recvData, 0);
            }
            return tr;
        }

        /// <summary>
        /// 查询温度报文体
        /// </summary>
        protected struct Temperaturereq
        {
            SCmdHeader m_header;
            int m_pcidcount;
            SStr[] m_pcidarr;

            /// <summary>
            /// A null pcidlist throws at Length; an empty array gives a count of 0 and no entries.
            /// </summary>
            public Temperaturereq(string[] pcidlist)
            {
                m_header = new SCmdHeader(0xEC, 0x00);
                m_pcidcount = pcidlist.Length;
                m_pcidarr = new SStr[m_pcidcount];

                for (int i = 0; i < m_pcidcount; i++)
                {
                    m_pcidarr[i] = new SStr(pcidlist[i]);
                }
            }

            /// <summary>
            /// Wire form: 2-byte header, 4-byte count, then each id as a length-prefixed UTF-8
            /// string. Ids "A1" and "B" give 2 + 4 + (2 + 2) + (2 + 1) = 13 bytes.
            /// </summary>
            public byte[] ToBytes()
            {
                List<byte> ret = new List<byte>();
                ret.AddRange(m_header.ToBytes());
                ret.AddRange(BitConverter.GetBytes(m_pcidcount));
                // Guards the default-constructed struct, whose array is null.
                if (m_pcidarr != null)
                {
                    foreach (var item in m_pcidarr)
                    {
                        ret.AddRange(item.ToBytes());
                    }
                }

                return ret.ToArray();
            }
        }

        public struct Temperaturerep
        {
            SCmdHeader m_header;
            int m_pcidcount;
            List<Temperature> m_Temparr;

            public SCmdHeader Header
            {
                get { return m_header; }
            }

            public int Pcidcount
            {
                get { return m_pcidcount; }
            }

            public List<Temperature> Temparr
            {
                get { return m_Temparr; }
            }

            public static Temperaturerep Parse(byte[] data, int startIndex)
            {
                Temperaturerep ret = new Temperaturerep();

                if (data.Length > startIndex)
                {
                    ret.m_header = SCmdHeader.Parse(data, startIndex);
                    int countIndex = startIndex + ret.m_header.ByteLength;
                    // The count is read only when four bytes follow the header. It is kept for
                    // callers but does not limit the loop below, which runs until the data ends.
                    if (data.Length >= countIndex + 4)
                    {
                        ret.m_pcidcount = BitConverter.ToInt32(data, countIndex);
                    }

                    ret.m_Temparr = new List<Temperature>();
                    Temperature temp;
                    int index = countIndex + 4;
                    // A tail of 20 bytes or fewer parses as an all-zero Temperature whose
                    // ByteLength is still 20. Every record is therefore at least 20 bytes long, so
                    // the index always advances and the loop ends.
                    while (index < data.Length)
                    {
                        temp = Temperature.Parse(data, index);
                        ret.m_Temparr.Add(temp);
                        index += temp.ByteLength;
                    }
                }

                return ret;
            }
        }

        public struct Temperature
        {
            float m_cputemp;//cpu 温度
            float m_mainBoardtemp;//主板温度
            float m_HDDtemp;//硬盘温度
            float m_Displaytemp;//显示设备温度
            float m_cpufan;//ＣＰＵ风扇转速
            SStr m_pcid;//PCID

            public float Cputemp
            {
                get { return m_cputemp; }
            }

            public float MainBoardtemp
            {
                get { return m_mainBoardtemp; }
            }

            public float HDDtemp
            {
                get { return m_HDDtemp; }
            }

            public float Displaytemp
            {
                get { return m_Displaytemp; }
            }

            public float Cpufan
            {
                get { return m_cpufan; }
            }

            public SStr Pcid
            {
                get { return m_pcid; }
            }

            /// <summary>
            /// Computed by serializing the record, so it matches what Parse read: 20 float bytes
            /// plus 2 + n for an id of n bytes, or just 20 when no id was parsed.
            /// </summary>
            public int ByteLength
            {
                get { return ToBytes().Length; }
            }

            public byte[] ToBytes()
            {
                List<byte> ret = new List<byte>();
                ret.AddRange(BitConverter.GetBytes(m_cputemp));
                ret.AddRange(BitConverter.GetBytes(m_mainBoardtemp));
                ret.AddRange(BitConverter.GetBytes(m_HDDtemp));
                ret.AddRange(BitConverter.GetBytes(m_Displaytemp));
                ret.AddRange(BitConverter.GetBytes(m_cpufan));
                if (m_pcid.ByteLength > 0)
                {
                    ret.AddRange(m_pcid.ToBytes());
                }
                return ret.ToArray();
            }


            public static Temperature Parse(byte[] data, int startIndex)
            {
                Temperature temp = new Temperature();

                // Needs more than 20 bytes from startIndex: five 4-byte floats at offsets 0 to 16,
                // then the id at offset 20. Otherwise every field stays zero.
                if (data.Length > startIndex + 20)
                {
                    temp.m_cputemp = BitConverter.ToSingle(data, startIndex);
                    temp.m_mainBoardtemp = BitConverter.ToSingle(data, startIndex + 4);
                    temp.m_HDDtemp = BitConverter.ToSingle(data, startIndex + 8);
                    temp.m_Displaytemp = BitConverter.ToSingle(data, startIndex + 12);
                    temp.m_cpufan = BitConverter.ToSingle(data, startIndex + 16);
                    temp.m_pcid = SStr.Parse(data, startIndex + 20);
                }


                return temp;
            }
        }
    }
}
