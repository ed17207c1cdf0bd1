/*
 * Reads key values from config\webconfig.xml under the application base directory and can merge
 * config\webconfig_update.xml into it. One shared instance, created lazily under a lock, loads the
 * main file once and keeps its AppSettings in memory. MergeWebConfig applies the update file's
 * remove list, then its add list, only when the update's timestamp is newer, and then rewrites the
 * main file. GetConfigString reads through DataCache, and the typed getters parse its result,
 * falling back to false or zero.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using ZenvaNix.Common;

namespace ZenvaNix.Config
{
    /// <summary>
    /// 配置文件管理类
    /// </summary>
    public class ConfigurationManager
    {
        private static object lockhelper = new object(); //线程锁
        private static ConfigurationManager instance = null;  //单例对象

        ///     <summary>  
        ///     私有的构造方法。  
        ///     </summary>  
        private ConfigurationManager()
        {
            webconfigpath = AppDomain.CurrentDomain.BaseDirectory + @"config\webconfig.xml";
            webconfigupdatepath = AppDomain.CurrentDomain.BaseDirectory + @"config\webconfig_update.xml";
        }

            
        /// <summary>  
        /// 获取配置管理的单例对象。  
        /// </summary>  
        public static ConfigurationManager  Instance 
        {
            
            // Double-checked locking: the outer test skips the lock once the instance exists. The
            // inner test stops a thread that waited on the lock from creating a second instance.
            get {  
                    if (instance == null) {
                        lock (lockhelper) {
                            if (instance == null) {
                                instance = new ConfigurationManager ();    
                            }  
                        }
                    }  
                return instance ;  
            } 
        }  

        private AppSettings _webconfig=null;
        /// <summary>
        /// 普通webconfig配置
        /// </summary>        
        private AppSettings GetWebConfig()
        {            
            if (_webconfig==null)
            {
                _webconfig= Get(webconfigpath);
            }
            return _webconfig;
        }

        private readonly string webconfigpath = string.Empty;
        private readonly string webconfigupdatepath = string.Empty;

        /// <summary>
        /// 反序列化文件
        /// </summary>
        /// <param name="path">文件路径</param>
        private AppSettings Get(string path)
        {
            AppSettings config = null;
            FileStream fs = null;
            XmlSerializer deserializer = new XmlSerializer(typeof(AppSettings));
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            try
            {
                config = (AppSettings)deserializer.Deserialize(XmlReader.Create(fs, settings));
            }
            finally
            {
                fs.Close();
            }

            return config;
        }       

        /// <summary>
        /// 序列化文件
        /// </summary>
        /// <param name="path">文件路径</param>
        private void Set(string path,AppSettings configList)
        {
            if (configList == null)
            {
                throw new Exception("Parameter configList is null!");
            }
            FileStream fs = null;
            XmlSerializer serializer = new XmlSerializer(typeof(AppSettings));
            fs = new FileStream(path, FileMode.Create,FileAccess.Write);
            serializer.Serialize(fs, configList);
            fs.Close();
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="updatelist">要更新的结点</param>
        /// <param name="configlist">要更新的结点集</param>       
        private void UpdateAppSettings(AppSettings updatelist, AppSettings configlist)
        {
            if (updatelist.RemoveCount() > 0)//删除
            {
                configlist.Remove(updatelist.RemoveList);
            }
            if (updatelist.AddCount() > 0)//插入
            {
                configlist.Add(updatelist.AddList);
            }
        }

        /// <summary>
        /// 合并配置文件
        /// </summary>
        public void MergeWebConfig()
        {
            AppSettings configlist = GetWebConfig();
            AppSettings updatelist = Get(webconfigupdatepath);            

            if (configlist.Version<updatelist.Version)
            {
                UpdateAppSettings(updatelist, configlist);
                _webconfig = configlist;
                _webconfig.UpdateVersion(updatelist.Version);
                Set(webconfigpath, _webconfig);
            }

        }        
        
        /// <summary>
        /// 返回指定结点的值
        /// </summary>
        /// <param name="key">结点名称</param>
        public string GetConfigString(string key)
        {
            // Only non-empty values are cached, under the key prefixed with AppSettings-, with
            // DateTime.Now plus 180 minutes passed as the expiry. An empty or absent value is
            // looked up in the settings again on every call.
            string cacheKey = "AppSettings-" + key;
            object objModel = DataCache.GetCache(cacheKey);
            if (objModel == null)
            {
                string configstr = GetWebConfig().ReadConfig(key);
                if (!string.IsNullOrEmpty(configstr))
                {
                    objModel = configstr;
                }

                if (objModel != null)
                {
                    DataCache.SetCache(cacheKey, objModel, DateTime.Now.AddMinutes(3 * 60), TimeSpan.Zero);
                }
            }
            if (objModel == null)
            {
                return string.Empty;
            }
            return objModel.ToString();
        }

        /// <summary>
        /// bool.Parse accepts true or false in any letter case. Any other text throws
        /// FormatException, which is swallowed, so the result stays false.
        /// </summary>
        public bool GetConfigBool(string key)
        {
            bool r = false;
            string configstr = GetConfigString(key);
            if (configstr != null && string.Empty != configstr)
            {
                try
                {
                    r = bool.Parse(configstr);
                }
                catch (FormatException) { }
            }
            return r;
        }

        /// <summary>
        /// decimal.Parse follows the current culture's number format. Text it rejects leaves zero,
        /// but an OverflowException is not caught and reaches the caller.
        /// </summary>
        public decimal GetConfigDecimal(string key)
        {
            decimal r = 0;
            string configstr = GetConfigString(key);
            if (configstr != null && string.Empty != configstr)
            {
                try
                {
                    r = decimal.Parse(configstr);
                }
                catch (FormatException) { }
            }
            return r;
        }

        /// <summary>
        /// A non-numeric value returns zero. A number outside the int range, such as 2147483648,
        /// throws OverflowException to the caller.
        /// </summary>
        public int GetConfigInt(string key)
        {
            int r = 0;
            string configstr = GetConfigString(key);
            if (configstr != null && string.Empty != configstr)
            {
                try
                {
                    r = int.Parse(configstr);
                }
                catch (FormatException) { }
            }
            return r;
        }       
    }

    
}
