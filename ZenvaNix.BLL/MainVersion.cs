/*
 * Manages the single version record whose timestamp marks the latest catalogue change. Update
 * stores a new stamp, rebuilds the software XML and passes the same stamp to
 * MainVersionService.MainVersion.NotifyUpdate. The cache key has a fixed suffix because there is
 * only one record.
 */
using System;
using ZenvaNix.IDAL;
using ZenvaNix.DALFactory;
using ZenvaNix.Model;
using ZenvaNix.Common;
using ZenvaNix.Config;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// MainVersion
    /// </summary>
    public partial class MainVersion
    {
        private readonly IMainVersion dal = DataAccess.CreateMainVersion();
        public MainVersion()
        { }

        public bool Update()
        {
            // The stamp is 14 digits, year through second, taken from local time.
            string strUpdateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            bool result = Update(strUpdateTime);
            // The XML is rebuilt after the stamp is stored because CreateXml reads the version
            // record for its nLastUpdate attribute. Both it and the notify call run whatever the
            // store returned.
            SoftwareXmlHelper.CreateXml();

            MainVersionService.MainVersion.NotifyUpdate(strUpdateTime);
            return result;
        }
        public bool Update(string UpdateTime)
        {
            return dal.Update(UpdateTime);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.MainVersion GetModel()
        {
            return dal.GetModel();
        }

        /// <summary>
        /// 得到一个对象实体，从缓存。
        /// </summary>
        public ZenvaNix.Model.MainVersion GetModelByCache()
        {
            string CacheKey = "MainVersionModel-0";
            object objModel = DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                try
                {
                    objModel = dal.GetModel();
					if (objModel != null)
					{
                        int ModelCache = ConfigurationManager.Instance.GetConfigInt("ModelCache");
                        DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
                catch{}
            }
            return (ZenvaNix.Model.MainVersion)objModel;
        }
    }
}
