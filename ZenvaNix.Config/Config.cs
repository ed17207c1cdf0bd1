/*
 * One key/value pair that XmlSerializer binds to XML attributes named key and value.
 */
using System;
using System.Xml.Serialization;

namespace ZenvaNix.Config
{
    /// <summary>
    /// 配置项：config、add、remove 结点的 key 与 value
    /// </summary>
    public class Config
    {
        private string _Key;
        [XmlAttribute("key")]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        private string _Value;
        [XmlAttribute("value")]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 键名相同（不区分大小写）
        /// </summary>
        public bool IsSameKey(Config config)
        {
            // Compares using the current culture and ignores case, so "Port" and "PORT" match; a
            // null Key on the argument gives false.
            return _Key.Equals(config.Key, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
