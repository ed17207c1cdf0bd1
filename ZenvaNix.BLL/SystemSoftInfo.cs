/*
 * Business layer for per-client machine records: computer and user names, OS, DirectX and IE
 * versions, IP, memory and disk size, temperatures, and asset details. Records are keyed by
 * ClientID. Methods forward to a data-access object made by the factory. GetModelByCache caches
 * GetModel results, and GetModelList converts the first table from GetList into models through
 * DataTableToList, which copies every non-empty column and parses the numeric ones.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;
namespace ZenvaNix.BLL
{
	/// <summary>
	/// SystemSoftInfo
	/// </summary>
	public class SystemSoftInfo
	{
		/// <summary>
		/// One data-access object per instance, taken from the factory.
		/// </summary>
		private readonly ZenvaNix.IDAL.ISystemSoftInfo dal=ZenvaNix.DALFactory.DataAccess.CreateSystemSoftInfo();
		public SystemSoftInfo()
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
		public bool Exists(int ClientID)
		{
			return dal.Exists(ClientID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(ZenvaNix.Model.SystemSoftInfo model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ZenvaNix.Model.SystemSoftInfo model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ClientID)
		{
			
			return dal.Delete(ClientID);
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string ClientIDlist )
		{
			return dal.DeleteList(ClientIDlist );
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ZenvaNix.Model.SystemSoftInfo GetModel(int ClientID)
		{
			
			return dal.GetModel(ClientID);
		}

		/// <summary>
		/// 得到一个对象实体，带缓存
		/// </summary>
		public ZenvaNix.Model.SystemSoftInfo GetModelByCache(int ClientID)
		{
			
			// Keyed by ClientID, so ClientID 8 gives SystemSoftInfoModel-8. Update and Delete here
			// leave that entry in place.
			string CacheKey = "SystemSoftInfoModel-" + ClientID;
			object objModel = ZenvaNix.Common.DataCache.GetCache(CacheKey);
			if (objModel == null)
			{
				// If the load throws, null comes back. If only caching throws, the loaded model is
				// returned without being cached.
				try
				{
					objModel = dal.GetModel(ClientID);
					if (objModel != null)
					{
						// ModelCache is taken as minutes, so a value of 60 sets the absolute time
						// one hour after this miss.
						int ModelCache = ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("ModelCache");
						ZenvaNix.Common.DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
				catch{}
			}
			return (ZenvaNix.Model.SystemSoftInfo)objModel;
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
		public List<ZenvaNix.Model.SystemSoftInfo> GetModelList(string strWhere)
		{
			DataSet ds = dal.GetList(strWhere);
			// Tables[0] must exist in the returned DataSet.
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<ZenvaNix.Model.SystemSoftInfo> DataTableToList(DataTable dt)
		{
			List<ZenvaNix.Model.SystemSoftInfo> modelList = new List<ZenvaNix.Model.SystemSoftInfo>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				ZenvaNix.Model.SystemSoftInfo model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = new ZenvaNix.Model.SystemSoftInfo();
					// Every column below must be present in the table, because a missing name
					// makes the DataRow indexer throw. DBNull cells turn into empty strings and
					// are skipped.
					if(dt.Rows[n]["ClientID"]!=null && dt.Rows[n]["ClientID"].ToString()!="")
					{
						model.ClientID=int.Parse(dt.Rows[n]["ClientID"].ToString());
					}
					if(dt.Rows[n]["PCID"]!=null && dt.Rows[n]["PCID"].ToString()!="")
					{
						model.PCID=dt.Rows[n]["PCID"].ToString();
					}
					if(dt.Rows[n]["Computer"]!=null && dt.Rows[n]["Computer"].ToString()!="")
					{
						model.Computer=dt.Rows[n]["Computer"].ToString();
					}
					if(dt.Rows[n]["OSVer"]!=null && dt.Rows[n]["OSVer"].ToString()!="")
					{
						model.OSVer=dt.Rows[n]["OSVer"].ToString();
					}
					if(dt.Rows[n]["DirectXVer"]!=null && dt.Rows[n]["DirectXVer"].ToString()!="")
					{
						model.DirectXVer=dt.Rows[n]["DirectXVer"].ToString();
					}
					if(dt.Rows[n]["IEVer"]!=null && dt.Rows[n]["IEVer"].ToString()!="")
					{
						model.IEVer=dt.Rows[n]["IEVer"].ToString();
					}
					if(dt.Rows[n]["IP"]!=null && dt.Rows[n]["IP"].ToString()!="")
					{
						model.IP=dt.Rows[n]["IP"].ToString();
					}
					if(dt.Rows[n]["Username"]!=null && dt.Rows[n]["Username"].ToString()!="")
					{
						model.Username=dt.Rows[n]["Username"].ToString();
					}
					// iMemsize and iHDDsize are parsed as int. A size above 2147483647, in
					// whatever unit the column holds, throws OverflowException and ends the
					// conversion.
					if(dt.Rows[n]["iMemsize"]!=null && dt.Rows[n]["iMemsize"].ToString()!="")
					{
						model.iMemsize=int.Parse(dt.Rows[n]["iMemsize"].ToString());
					}
					if(dt.Rows[n]["iHDDsize"]!=null && dt.Rows[n]["iHDDsize"].ToString()!="")
					{
						model.iHDDsize=int.Parse(dt.Rows[n]["iHDDsize"].ToString());
					}
					// UpdateVer is the only column parsed as long, so it accepts values beyond the
					// int range that would overflow the other numeric columns.
					if(dt.Rows[n]["UpdateVer"]!=null && dt.Rows[n]["UpdateVer"].ToString()!="")
					{
						model.UpdateVer=long.Parse(dt.Rows[n]["UpdateVer"].ToString());
					}
					// Temperatures must be whole numbers; text such as a decimal value makes
					// int.Parse throw FormatException.
					if(dt.Rows[n]["CPU_TEMPERATURE"]!=null && dt.Rows[n]["CPU_TEMPERATURE"].ToString()!="")
					{
						model.CPU_TEMPERATURE=int.Parse(dt.Rows[n]["CPU_TEMPERATURE"].ToString());
					}
					if(dt.Rows[n]["MainBoard_TEMPERATURE"]!=null && dt.Rows[n]["MainBoard_TEMPERATURE"].ToString()!="")
					{
						model.MainBoard_TEMPERATURE=int.Parse(dt.Rows[n]["MainBoard_TEMPERATURE"].ToString());
					}
					if(dt.Rows[n]["HDD_TEMPERATURE"]!=null && dt.Rows[n]["HDD_TEMPERATURE"].ToString()!="")
					{
						model.HDD_TEMPERATURE=int.Parse(dt.Rows[n]["HDD_TEMPERATURE"].ToString());
					}
					if(dt.Rows[n]["Display_TEMPERATURE"]!=null && dt.Rows[n]["Display_TEMPERATURE"].ToString()!="")
					{
						model.Display_TEMPERATURE=int.Parse(dt.Rows[n]["Display_TEMPERATURE"].ToString());
					}
					if(dt.Rows[n]["CPUfan_TEMPERATURE"]!=null && dt.Rows[n]["CPUfan_TEMPERATURE"].ToString()!="")
					{
						model.CPUfan_TEMPERATURE=int.Parse(dt.Rows[n]["CPUfan_TEMPERATURE"].ToString());
					}
					if(dt.Rows[n]["AssetNo"]!=null && dt.Rows[n]["AssetNo"].ToString()!="")
					{
						model.AssetNo=dt.Rows[n]["AssetNo"].ToString();
					}
					// DptID is copied as a number only; no department lookup is made here.
					if(dt.Rows[n]["DptID"]!=null && dt.Rows[n]["DptID"].ToString()!="")
					{
						model.DptID=int.Parse(dt.Rows[n]["DptID"].ToString());
					}
					if(dt.Rows[n]["EmployeeName"]!=null && dt.Rows[n]["EmployeeName"].ToString()!="")
					{
						model.EmployeeName=dt.Rows[n]["EmployeeName"].ToString();
					}
					if(dt.Rows[n]["Descriptions"]!=null && dt.Rows[n]["Descriptions"].ToString()!="")
					{
						model.Descriptions=dt.Rows[n]["Descriptions"].ToString();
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
			// Passes an empty filter string to GetList.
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
