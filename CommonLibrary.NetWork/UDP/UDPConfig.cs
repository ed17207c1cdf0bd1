using System;
using System.Xml;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// Holds the UDP listener settings read from an XML node: the ports, the buffer size and the
    /// worker-thread count.
    /// </summary>
    public class UDPConfig
    {
        #region 基础监听配置

        /// <summary>
        /// UDP端口列表
        /// </summary>
        public int[] PortList;

        /// <summary>
        /// 本地缓存大小
        /// </summary>
        public int BufferSize;

        /// <summary>
        /// 工作线程数量
        /// </summary>
        public int WorkThread;

        #endregion
        public UDPConfig() { }

        /// <summary>
        /// Reads the child elements PortList, BufferSize and WorkThread. A missing element makes
        /// SelectSingleNode return null, which throws when its InnerText is read. Fields are
        /// assigned in that order, so a later failure leaves the earlier fields already set.
        /// </summary>
        public void LoadFromXml(XmlNode node)
        {
            string strPortlist = node.SelectSingleNode("PortList").InnerText;
            if (string.IsNullOrEmpty(strPortlist))
            {
                throw new Exception("未正确配置UDP端口");
            }
            // Entries are trimmed, so "8000, 8001" gives [8000, 8001]. A non-numeric entry makes
            // int.Parse throw a FormatException.
            string[] strPorts = strPortlist.Split(',');
            PortList = new int[strPorts.Length];
            for (int i = 0; i < strPorts.Length; i++)
            {
                PortList[i] = int.Parse(strPorts[i].Trim());
            }
            if (!int.TryParse(node.SelectSingleNode("BufferSize").InnerText, out BufferSize))
            {
                throw new Exception("未正确配置UDP缓冲区大小");
            }
            if (!int.TryParse(node.SelectSingleNode("WorkThread").InnerText, out WorkThread))
            {
                throw new Exception("未正确配置UDP工作线程");
            }
        }
    }
}
