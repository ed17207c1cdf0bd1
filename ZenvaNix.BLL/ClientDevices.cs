/*
 * Business layer for records that link a client to a device, with a driver state and an update
 * time. Nearly every method forwards to a data-access object from the factory. GetModelByCache
 * adds a read-through cache keyed by ClientDeviceID. GetModelList feeds the first table of GetList
 * into DataTableToList, which builds one model per row. Add, Update, Delete and DeleteList only
 * call the data layer; nothing here invalidates cached models.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;
namespace ZenvaNix.BLL
{
	/// <summary>
	/// ClientDevices
	/// </summary>
	public class ClientDevices
	{
		/// <summary>
		/// Created once per instance from the factory; all queries and writes go through it.
		/// </summary>
		private readonly ZenvaNix.IDAL.IClientDevices dal=ZenvaNix.DALFactory.DataAccess.CreateClientDevices();
		public ClientDevices()
		{}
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
        public bool Exists(int ClientDeviceID)
        {
            return dal.Exists(ClientDeviceID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ZenvaNix.Model.ClientDevices model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.ClientDevices model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ClientDeviceID)
        {
            
            return dal.Delete(ClientDeviceID);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string ClientDeviceIDlist )
        {
            return dal.DeleteList(ClientDeviceIDlist );
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.ClientDevices GetModel(int ClientDeviceID)
        {
            
            return dal.GetModel(ClientDeviceID);
        }

		/// <summary>
		/// 得到一个对象实体，带缓存
		/// </summary>
		public ZenvaNix.Model.ClientDevices GetModelByCache(int ClientDeviceID)
		{
			
			// ClientDeviceID 12 gives the key ClientDevicesModel-12. The key does not include
			// ClientID or DeviceID.
			string CacheKey = "ClientDevicesModel-" + ClientDeviceID;
			object objModel = ZenvaNix.Common.DataCache.GetCache(CacheKey);
			// Only a miss reaches the data layer. Update and Delete in this class leave any cached
			// entry in place, so a cached model can be older than the row.
			if (objModel == null)
			{
				// If GetModel throws, null is returned. If only SetCache throws, the loaded model
				// is returned without being cached.
				try
				{
					objModel = dal.GetModel(ClientDeviceID);
					if (objModel != null)
					{
						// ModelCache minutes are added to the current time, so a value of 15 gives
						// an absolute time 15 minutes after the miss.
						int ModelCache = ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("ModelCache");
						ZenvaNix.Common.DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
				catch{}
			}
			return (ZenvaNix.Model.ClientDevices)objModel;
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
        public List<ZenvaNix.Model.ClientDevices> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Tables[0] is indexed directly, so this throws if the DataSet has no tables.
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.ClientDevices> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.ClientDevices> modelList = new List<ZenvaNix.Model.ClientDevices>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.ClientDevices model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.ClientDevices();
                    // Each column is copied only when its cell is not DBNull, whose ToString is
                    // empty. The column itself must exist, because the DataRow indexer throws for
                    // an unknown name.
                    if (dt.Rows[n]["ClientDeviceID"] != null && dt.Rows[n]["ClientDeviceID"].ToString() != "")
                    {
                        model.ClientDeviceID = int.Parse(dt.Rows[n]["ClientDeviceID"].ToString());
                    }
                    if (dt.Rows[n]["ClientID"] != null && dt.Rows[n]["ClientID"].ToString() != "")
                    {
                        model.ClientID = int.Parse(dt.Rows[n]["ClientID"].ToString());
                    }
                    if (dt.Rows[n]["DeviceID"] != null && dt.Rows[n]["DeviceID"].ToString() != "")
                    {
                        model.DeviceID = int.Parse(dt.Rows[n]["DeviceID"].ToString());
                    }
                    if (dt.Rows[n]["DriverState"] != null && dt.Rows[n]["DriverState"].ToString() != "")
                    {
                        // DriverState is stored as a plain int; its codes are not interpreted
                        // here.
                        model.DriverState = int.Parse(dt.Rows[n]["DriverState"].ToString());
                    }
                    if (dt.Rows[n]["UpdateTime"] != null && dt.Rows[n]["UpdateTime"].ToString() != "")
                    {
                        // UpdateTime is parsed as an int, not a date. A value above 2147483647
                        // makes int.Parse throw OverflowException and stops the conversion.
                        model.UpdateTime = int.Parse(dt.Rows[n]["UpdateTime"].ToString());
                    }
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
            // The order clause and the start and end indexes are passed to the data layer
            // unchanged.
            return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
        }
        #endregion  BasicMethod
	}
}
