/*
 * Holds one XML settings document: a timestamp attribute plus three repeated element lists of
 * Config entries named config, add and remove. Version turns the timestamp into a DateTime for
 * comparison, and UpdateVersion writes it back. The internal Remove and Add apply another
 * document's lists to the config list, working on a copy and replacing the array only when its
 * length changes.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using ZenvaNix.Common;

namespace ZenvaNix.Config
{  
    [XmlRoot("appSettings")]
    public sealed class AppSettings
    {

        private string _TimeStamp;
        [XmlAttribute("timestamp")]
        public string TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }

        private Config[] _ConfigList;
        [XmlElement(ElementName = "config")]
        public Config[] ConfigList
        {
            get { return _ConfigList; }
            set { _ConfigList = value; }
        }

        private Config[] _AddList;
        [XmlElement(ElementName = "add")]
        public Config[] AddList
        {
            get { return _AddList; }
            set { _AddList = value; }
        }

        private Config[] _RemoveList;
        [XmlElement(ElementName = "remove")]
        public Config[] RemoveList
        {
            get { return _RemoveList; }
            set { _RemoveList = value; }
        }

        /// <summary>
        /// Parses the timestamp as yyyyMMddHHmm with en-US culture. With no timestamp it yields the
        /// current time. A timestamp that fails to parse yields DateTime.MinValue, because
        /// TryParseExact sets its out argument to that on failure.
        /// </summary>
        public DateTime Version
        {
            get
            {
                DateTime timestamp = DateTime.Now;
                if (!string.IsNullOrEmpty(_TimeStamp))
                {
                    //yyyyMMddHHmm
                    DateTime.TryParseExact(_TimeStamp, "yyyyMMddHHmm", new CultureInfo("en-US", false), DateTimeStyles.None, out timestamp);
                }
                return timestamp;
            }
        }

        /// <summary>
        /// Seconds are dropped, since the format stops at minutes.
        /// </summary>
        public void UpdateVersion(DateTime timestamp)
        {
            _TimeStamp = timestamp.ToString("yyyyMMddHHmm");
        }

        /// <summary>
        /// Returns the first entry whose key matches case-insensitively. A missing key and a null
        /// list both give an empty string, the same result as an empty value.
        /// </summary>
        public string ReadConfig(string key)
        {
            if (_ConfigList == null)
            {
                return string.Empty;
            }
            string value = string.Empty;
            foreach (Config entity in _ConfigList)
            {
                if (entity.Key.Equals(key,StringComparison.CurrentCultureIgnoreCase))
                {
                    value=entity.Value;
                    break;
                }
            }
            

            return value;
        }

        /// <summary>
        /// Removes only the first entry with the key. The break also stops the loop before it would
        /// skip the element that shifts into index i.
        /// </summary>
        private void Remove(List<Config> list, string key)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Key.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    list.RemoveAt(i);
                    list.TrimExcess();
                    break;
                }
            }
        }

        /// <summary>
        /// Example: three entries and a remove list naming one existing key and one absent key
        /// leave two entries, so the array is replaced. If nothing matched, the original array is
        /// kept.
        /// </summary>
        internal void Remove(Config[] removelist)
        {
            if (removelist != null)
            {
                if (_ConfigList == null)
                {
                    return;
                }

                List<Config> list = new List<Config>();
                list.AddRange(_ConfigList);
                foreach (Config entity in removelist)
                {
                    Remove(list, entity.Key);
                }

                if (list.Count < _ConfigList.Length)
                {
                    _ConfigList = list.ToArray();
                }
            }
        }

        /// <summary>
        /// A matching entry takes the new value in place and the incoming object is dropped.
        /// Otherwise the incoming object is appended.
        /// </summary>
        private void Add(List<Config> list, Config config)
        {
            bool isexist = false;
            foreach (Config entity in list)
            {
                if (entity.IsSameKey(config))
                {
                    entity.Value = config.Value;
                    isexist = true;
                    break;
                }
            }
            if (!isexist)
            {
                list.Add(config);
            }          

        }

        /// <summary>
        /// Example: three entries plus an add list with one matching key and one new key give four
        /// entries, so the array is replaced. Value-only updates change the entry objects the list
        /// shares with the array.
        /// </summary>
        internal void Add(Config[] addlist)
        {
            if (addlist != null)
            {
                List<Config> list = new List<Config>();
                if (_ConfigList != null)
                {
                    list.AddRange(_ConfigList);
                }
                foreach (Config entity in addlist)
                {
                    Add(list, entity);
                }

                if (_ConfigList == null || list.Count > _ConfigList.Length)
                {
                    _ConfigList = list.ToArray();
                }
            }
        }

        public int ConfigCount()
        {
            if (_ConfigList == null)
            {
                return 0;
            }
            return _ConfigList.Length;
        }

        public int AddCount()
        {
            if (_AddList == null)
            {
                return 0;
            }
            return _AddList.Length;
        }

        public int RemoveCount()
        {
            if (_RemoveList == null)
            {
                return 0;
            }
            return _RemoveList.Length;
        }

    }
}
