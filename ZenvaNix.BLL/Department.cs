/*
 * Business-layer facade for department records: each method forwards to an IDepartment obtained
 * from DataAccess. It adds a cache-backed lookup and a DataTable-to-model mapper, which
 * GetModelList feeds with the first table of a GetList result. Writes go straight to the data
 * layer with no extra side effects here.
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
    /// Department
    /// </summary>
    public partial class Department
    {
        /// <summary>
        /// Created once per instance by the factory; every method in this class reaches storage
        /// only through it.
        /// </summary>
        private readonly IDepartment dal = DataAccess.CreateDepartment();
        public Department()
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
        public bool Exists(int DptID)
        {
            return dal.Exists(DptID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ZenvaNix.Model.Department model)
        {
            return dal.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.Department model)
        {
            return dal.Update(model);
        }

        /// <summary>
        /// Forwards id and name to the data layer's two-argument Update; the result is whatever
        /// that call reports.
        /// </summary>
        public bool Update(int id, string name)
        {
            return dal.Update(id, name);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int DptID)
        {

            return dal.Delete(DptID);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string DptIDlist)
        {
            return dal.DeleteList(DptIDlist);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.Department GetModel(int DptID)
        {

            return dal.GetModel(DptID);
        }

        /// <summary>
        /// 得到一个对象实体，从缓存。
        /// </summary>
        public ZenvaNix.Model.Department GetModelByCache(int DptID)
        {

            // The key combines a fixed prefix with the id, e.g. DptID 7 gives "DepartmentModel-7",
            // so each department occupies its own cache slot.
            string CacheKey = "DepartmentModel-" + DptID;
            object objModel = DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                // Any exception in the load or the cache store is swallowed; if it came from the
                // load, the method returns null.
                try
                {
                    objModel = dal.GetModel(DptID);
					// Null results are not cached, so a missing department reaches the data layer
					// on every call.
					if (objModel != null)
					{
                        // Expiry is ModelCache minutes after the load, e.g. 20 gives an absolute
                        // expiry twenty minutes out, with a zero TimeSpan as the final argument.
                        int ModelCache = ConfigurationManager.Instance.GetConfigInt("ModelCache");
						DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
                catch{}
            }
            return (ZenvaNix.Model.Department)objModel;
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
        public List<ZenvaNix.Model.Department> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Only the first table of the DataSet is mapped.
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 把二维表转换为实体模型
        /// </summary>
        /// <param name="dt">数据表</param>
        public List<ZenvaNix.Model.Department> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.Department> modelList = new List<ZenvaNix.Model.Department>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.Department model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.Department();
                    // A column value that is empty once converted to a string, which includes
                    // DBNull, leaves the model property at its default; a non-numeric DptID makes
                    // int.Parse throw.
                    if (dt.Rows[n]["DptID"] != null && dt.Rows[n]["DptID"].ToString() != "")
                    {
                        model.DptID = int.Parse(dt.Rows[n]["DptID"].ToString());
                    }
                    if (dt.Rows[n]["DptName"] != null && dt.Rows[n]["DptName"].ToString() != "")
                    {
                        model.DptName = dt.Rows[n]["DptName"].ToString();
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
            // Passes an empty condition string to GetList.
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
            // startIndex and endIndex are forwarded unchanged; their meaning is defined by the
            // data layer.
            return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
        }
        /// <summary>
        /// 分页列表
        /// </summary>
        public List<ZenvaNix.Model.Department> GetListPager(int PageSize, int PageIndex,string strWhere,out int totalCount)
        {
            // totalCount is set by the data layer alongside the page it returns.
            return dal.GetListPager(PageSize,PageIndex,strWhere,out totalCount);
        }

        #endregion  BasicMethod
    }
}
