/*
 * Business-layer wrapper for records linking a DeviceID to a HwID string. Methods delegate to an
 * IDeviceHwIDs from DataAccess, with a cached single-record lookup and a mapper from DataTable
 * rows to models used by GetModelList.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.IDAL;
using ZenvaNix.DALFactory;
using ZenvaNix.Model;
using ZenvaNix.Common;
using ZenvaNix.Config;
namespace ZenvaNix.BLL
{
    /// <summary>
    /// DeviceHwIDs
    /// </summary>
    public partial class DeviceHwIDs
    {
        /// <summary>
        /// Built by the DataAccess factory when the wrapper is constructed; all reads and writes go
        /// through this instance.
        /// </summary>
        private readonly IDeviceHwIDs dal = DataAccess.CreateDeviceHwIDs();
        public DeviceHwIDs()
        { }
        #region  BasicMethod

        /// <summary>
        /// 得到最大ID
        /// </summary>
        public int GetMaxId()
        {
            return dal.GetMaxId();
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(int ID)
        {
            return dal.Exists(ID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ZenvaNix.Model.DeviceHwIDs model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.DeviceHwIDs model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID)
        {

            return dal.Delete(ID);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string IDlist)
        {
            return dal.DeleteList(IDlist);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.DeviceHwIDs GetModel(int ID)
        {

            return dal.GetModel(ID);
        }

        /// <summary>
        /// 得到一个对象实体，从缓存。
        /// </summary>
        public ZenvaNix.Model.DeviceHwIDs GetModelByCache(int ID)
        {

            // For ID 42 the key is "DeviceHwIDsModel-42"; the prefix keeps these entries apart
            // from other types' ids in the same cache.
            string CacheKey = "DeviceHwIDsModel-" + ID;
            object objModel = DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                // Exceptions from the data layer or the cache store are discarded; a failed load
                // returns null to the caller.
                try
                {
                    objModel = dal.GetModel(ID);
					// Only found records are cached, so lookups of an absent ID query the data
					// layer each time.
					if (objModel != null)
					{
                        // ModelCache is read on each cache fill and sets the expiry in minutes
                        // from now.
                        int ModelCache = ConfigurationManager.Instance.GetConfigInt("ModelCache");
						DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
                catch{}
            }
            return (ZenvaNix.Model.DeviceHwIDs)objModel;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            return dal.GetList(strWhere);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.DeviceHwIDs> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Maps only Tables[0] of the result.
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 把二维表转换为实体模型
        /// </summary>
        /// <param name="dt">数据表</param>
        public List<ZenvaNix.Model.DeviceHwIDs> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.DeviceHwIDs> modelList = new List<ZenvaNix.Model.DeviceHwIDs>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.DeviceHwIDs model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.DeviceHwIDs();
                    // Each column is copied only when its string form is non-empty, so DBNull
                    // leaves the property unset. ID and DeviceID go through int.Parse, which
                    // throws on non-numeric text, while HwID is kept as text.
                    if (dt.Rows[n]["ID"] != null && dt.Rows[n]["ID"].ToString() != "")
                    {
                        model.ID = int.Parse(dt.Rows[n]["ID"].ToString());
                    }
                    if (dt.Rows[n]["DeviceID"] != null && dt.Rows[n]["DeviceID"].ToString() != "")
                    {
                        model.DeviceID = int.Parse(dt.Rows[n]["DeviceID"].ToString());
                    }
                    if (dt.Rows[n]["HwID"] != null && dt.Rows[n]["HwID"].ToString() != "")
                    {
                        model.HwID = dt.Rows[n]["HwID"].ToString();
                    }

                    // One model is added per row even when every column was empty, so the list
                    // length always equals the row count.
                    modelList.Add(model);
                }
            }
            return modelList;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetAllList()
        {
            // Delegates to GetList with an empty condition string.
            return GetList("");
        }

        /// <summary>
        /// 获得记录总数
        /// </summary>
        public int GetRecordCount(string strWhere)
        {
            return dal.GetRecordCount(strWhere);
        }
        /// <summary>
		/// 分页获取数据列表
		/// </summary>
        public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
        {
            // Paging bounds and ordering text are passed through as given.
            return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
        }

        #endregion  BasicMethod
    }
}
