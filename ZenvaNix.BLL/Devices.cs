/*
 * Business layer for device records holding a hardware hash, class, description and driver state.
 * Methods forward to a data-access object made by the factory. GetModelByCache caches GetModel
 * results under a DeviceID key for a configured number of minutes. GetModelList converts the first
 * table from GetList into models row by row through DataTableToList.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
	/// <summary>
	/// Devices
	/// </summary>
	public class Devices
	{
		/// <summary>
		/// One data-access object per instance, taken from the factory at construction.
		/// </summary>
		private readonly ZenvaNix.IDAL.IDevices dal=ZenvaNix.DALFactory.DataAccess.CreateDevices();
		public Devices()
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
		public bool Exists(int DeviceID)
		{
			return dal.Exists(DeviceID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(ZenvaNix.Model.Devices model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ZenvaNix.Model.Devices model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int DeviceID)
		{
			
			return dal.Delete(DeviceID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string DeviceIDlist )
		{
			return dal.DeleteList(DeviceIDlist );
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ZenvaNix.Model.Devices GetModel(int DeviceID)
		{
			
			return dal.GetModel(DeviceID);
		}

		/// <summary>
		/// 得到一个对象实体，带缓存
		/// </summary>
		public ZenvaNix.Model.Devices GetModelByCache(int DeviceID)
		{
			
			// DeviceID 3 gives the key DevicesModel-3. Update and Delete here do not remove it.
			string CacheKey = "DevicesModel-" + DeviceID;
			object objModel = ZenvaNix.Common.DataCache.GetCache(CacheKey);
			if (objModel == null)
			{
				try
				{
					// A null result is not cached, and any exception in this block is swallowed,
					// so a failed load returns null.
					objModel = dal.GetModel(DeviceID);
					if (objModel != null)
					{
						// ModelCache is read on each miss and added to the current time as
						// minutes, giving the entry's absolute time.
						int ModelCache = ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("ModelCache");
						ZenvaNix.Common.DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
				catch{}
			}
			return (ZenvaNix.Model.Devices)objModel;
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
		public List<ZenvaNix.Model.Devices> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			// The DataSet must contain at least one table, because only Tables[0] is read.
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<ZenvaNix.Model.Devices> DataTableToList(DataTable dt)
		{
			List<ZenvaNix.Model.Devices> modelList = new List<ZenvaNix.Model.Devices>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				ZenvaNix.Model.Devices model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = new ZenvaNix.Model.Devices();
					// Empty or DBNull cells are skipped, leaving the model default. An unparsable
					// DeviceID throws, and no list is returned.
					if(dt.Rows[n]["DeviceID"]!=null && dt.Rows[n]["DeviceID"].ToString()!="")
					{
						model.DeviceID=int.Parse(dt.Rows[n]["DeviceID"].ToString());
					}
					if(dt.Rows[n]["HwIDhash"]!=null && dt.Rows[n]["HwIDhash"].ToString()!="")
					{
						// HwIDhash is copied as text; it is not checked or recomputed here.
						model.HwIDhash=dt.Rows[n]["HwIDhash"].ToString();
					}
					if(dt.Rows[n]["DeviceClass"]!=null && dt.Rows[n]["DeviceClass"].ToString()!="")
					{
						model.DeviceClass=dt.Rows[n]["DeviceClass"].ToString();
					}
					if(dt.Rows[n]["DeviceDesc"]!=null && dt.Rows[n]["DeviceDesc"].ToString()!="")
					{
						model.DeviceDesc=dt.Rows[n]["DeviceDesc"].ToString();
					}
					if(dt.Rows[n]["PRIVETIXDriverState"]!=null && dt.Rows[n]["PRIVETIXDriverState"].ToString()!="")
					{
						// PRIVETIXDriverState must be a whole number that fits in an int.
						model.PRIVETIXDriverState=int.Parse(dt.Rows[n]["PRIVETIXDriverState"].ToString());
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
			// Delegates to GetList with an empty filter string.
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
			return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
		}

		#endregion  BasicMethod
	}
}
