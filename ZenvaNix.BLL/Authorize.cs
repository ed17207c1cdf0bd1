/*
 * Account business layer that forwards almost every call to a data-access object obtained from the
 * factory. GetModelByCache wraps GetModel in a read-through cache. GetModelList converts the first
 * table returned by GetList into models through DataTableToList. Login, UpdateLastLoginTime and
 * ChangePassword pass their arguments and out value straight through, so any account or password
 * checks happen in the data layer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
	/// <summary>
	/// Authorize
	/// </summary>
	public class Authorize
	{
		/// <summary>
		/// Each instance gets its own data-access object from the factory when it is constructed,
		/// and every method below goes through it.
		/// </summary>
		private readonly ZenvaNix.IDAL.IAuthorize dal=ZenvaNix.DALFactory.DataAccess.CreateAuthorize();
		public Authorize()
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
		public bool Exists(int ID)
		{
			return dal.Exists(ID);
		}

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(ZenvaNix.Model.Authorize model)
		{
			return dal.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ZenvaNix.Model.Authorize model)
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
		public bool DeleteList(string IDlist )
		{
			return dal.DeleteList(IDlist );
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ZenvaNix.Model.Authorize GetModel(int ID)
		{
			
			return dal.GetModel(ID);
		}

		/// <summary>
		/// 得到一个对象实体，带缓存
		/// </summary>
		public ZenvaNix.Model.Authorize GetModelByCache(int ID)
		{
			
			// The type prefix keeps these keys apart from other business classes: ID 7 gives
			// AuthorizeModel-7, while the device class builds DevicesModel-7 for the same number.
			string CacheKey = "AuthorizeModel-" + ID;
			object objModel = ZenvaNix.Common.DataCache.GetCache(CacheKey);
			if (objModel == null)
			{
				// Exceptions from loading or caching are swallowed. If GetModel throws, null is
				// returned; if only the cache write throws, the loaded model is still returned but
				// is not cached.
				try
				{
					objModel = dal.GetModel(ID);
					// A missing record is not cached, so later calls for that ID query the data
					// layer again.
					if (objModel != null)
					{
						// ModelCache is read as minutes on each miss. With a value of 30, a miss
						// at 10:00 passes an absolute time of 10:30 to SetCache, together with
						// TimeSpan.Zero.
						int ModelCache = ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("ModelCache");
						ZenvaNix.Common.DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
				catch{}
			}
			return (ZenvaNix.Model.Authorize)objModel;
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
		public List<ZenvaNix.Model.Authorize> GetModelList(string strWhere)
		{
			// Only Tables[0] is converted, so the DataSet must contain at least one table.
			DataSet ds = dal.GetList(strWhere);
			return DataTableToList(ds.Tables[0]);
		}
		/// <summary>
		/// 获得数据列表
		/// </summary>
		public List<ZenvaNix.Model.Authorize> DataTableToList(DataTable dt)
		{
			List<ZenvaNix.Model.Authorize> modelList = new List<ZenvaNix.Model.Authorize>();
			int rowsCount = dt.Rows.Count;
			if (rowsCount > 0)
			{
				ZenvaNix.Model.Authorize model;
				for (int n = 0; n < rowsCount; n++)
				{
					model = new ZenvaNix.Model.Authorize();
					// A DBNull cell turns into an empty string, so database nulls are skipped and
					// the property keeps its model default. Zero rows give an empty list. Text
					// that is not an int makes int.Parse throw, and the whole list is lost.
					if(dt.Rows[n]["ID"]!=null && dt.Rows[n]["ID"].ToString()!="")
					{
						model.ID=int.Parse(dt.Rows[n]["ID"].ToString());
					}
					if(dt.Rows[n]["LoginAccount"]!=null && dt.Rows[n]["LoginAccount"].ToString()!="")
					{
						model.LoginAccount=dt.Rows[n]["LoginAccount"].ToString();
					}
					if(dt.Rows[n]["LoginPwd"]!=null && dt.Rows[n]["LoginPwd"].ToString()!="")
					{
						model.LoginPwd=dt.Rows[n]["LoginPwd"].ToString();
					}
					if(dt.Rows[n]["Level"]!=null && dt.Rows[n]["Level"].ToString()!="")
					{
						model.Level=int.Parse(dt.Rows[n]["Level"].ToString());
					}
					if(dt.Rows[n]["NickName"]!=null && dt.Rows[n]["NickName"].ToString()!="")
					{
						model.NickName=dt.Rows[n]["NickName"].ToString();
					}
					// Only exactly twelve digits in yyyyMMddHHmm order are accepted, read with
					// en-US culture as local time. Any other text fails TryParseExact and leaves
					// LastLoginTime unset rather than throwing.
					if(dt.Rows[n]["LastLoginTime"]!=null && dt.Rows[n]["LastLoginTime"].ToString()!="")
					{
                        DateTime time;
                        if (DateTime.TryParseExact(dt.Rows[n]["LastLoginTime"].ToString(), "yyyyMMddHHmm",
                        System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
                        System.Globalization.DateTimeStyles.AssumeLocal, out time))
                        {
                            model.LastLoginTime = time;
                        }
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
			return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
		}

		#endregion  BasicMethod
        #region 扩展方法
        /// <summary>
        /// 用户登陆
        /// </summary>
        public bool Login(string account, string password, out ZenvaNix.Model.Authorize model)
        {
            return dal.Login(account, password, out model);
        }
        /// <summary>
        /// 更新最近登陆时间
        /// </summary>
        public bool UpdateLastLoginTime(int ID, DateTime time)
        {
            return dal.UpdateLastLoginTime(ID, time);
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        public int ChangePassword(string account, string password, string newpass)
        {
            return dal.ChangePassword(account, password, newpass);
        }
        #endregion
    }
}
