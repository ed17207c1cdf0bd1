/*
 * Sends a one-way UDP notice to a remote host that a new version is ready. NotifyUpdate reads the
 * remote address and the base URL from configuration, builds a VersionStruct from the update time
 * and the XML address, serializes it and sends it once, without reading any reply.
 */
using CommonLibrary.NetWork.UDP;
using ZenvaNix.Config;

using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace ZenvaNix.MainVersionService
{
    public class MainVersion
    {

        /// <summary>
        /// 布置状态地址
        /// </summary>
        public static readonly string SoftwareXmlFile = "/xml/softdata.xml";

        public static void NotifyUpdate(string updatetime)
        { 
            string ip = ConfigurationManager.Instance.GetConfigString("RemoteIP");
            int port = ConfigurationManager.Instance.GetConfigInt("RemotePort");
            string httpUrl = ConfigurationManager.Instance.GetConfigString("httpUrl");

            // Trailing slashes or backslashes are trimmed so that the base joins SoftwareXmlFile
            // with a single '/'.
            string url = httpUrl.TrimEnd('/', '\\') + SoftwareXmlFile;

            IPAddress addr = IPAddress.Parse(ip);
            IPEndPoint remoteEP = new IPEndPoint(addr, port);

            using (UDPClient client = new UDPClient())
            {
                // Throws if updatetime is not a plain unsigned decimal number; the using block
                // still disposes the client.
                ulong time = ulong.Parse(updatetime);
                VersionStruct vs = new VersionStruct(time, new SStr(url));

                byte[] sendData = vs.ToBytes();
                client.SendTo(remoteEP, sendData, 0, sendData.Length, true);
            }

        }

        /// <summary>
        /// 版本号
        /// </summary>
        public struct VersionStruct
        {
            SCmdHeader m_header;//HI 0xEB 0X00
            /// <summary>
            /// 版本类型:0 局点版本通知命令，此时主机向CA转发该命令时，版本号version要取反；
            /// 1 总站通知CA升级软件包命令,此种情况下，ftpurl要设置为url地址
            /// </summary>
            byte m_servertype;
            ulong m_version;
            SStr m_xmlurl;

            public VersionStruct(ulong version, SStr url)
            {
                m_header = new SCmdHeader(0xEB, 0x00);
                m_servertype = 1;
                m_version = version;
                m_xmlurl = url;

            }

            public byte[] ToBytes()
            {
                List<byte> ret = new List<byte>();
                ret.Add(m_header.CCmdId);
                ret.Add(m_header.CVer);
                ret.Add(m_servertype);
                // Layout: command id, command version and type byte, then the 8-byte version in
                // machine byte order, then the URL as a 2-byte length plus its UTF-8 bytes. A
                // 10-byte URL gives 3 + 8 + 2 + 10 = 23 bytes.
                ret.AddRange(BitConverter.GetBytes(m_version));
                ret.AddRange(m_xmlurl.ToBytes());

                return ret.ToArray();
            }
        }

        

    }
}
