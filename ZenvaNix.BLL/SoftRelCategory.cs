/*
 * Business-layer wrapper for the category-to-software link table, keyed by CatID and SoftID. Every
 * write forwards to ISoftRelCategory and then calls MainVersion.Update, which restamps the
 * catalogue version and regenerates the software XML, so a single link change rewrites the whole
 * file. Reads, counts and paging go straight to the data layer, with one cached model lookup.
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
    /// SoftRelCategory
    /// </summary>
    public partial class SoftRelCategory
    {
        private readonly ISoftRelCategory dal = DataAccess.CreateSoftRelCategory();
        /// <summary>
        /// Constructing a MainVersion does nothing beyond creating its data accessor, so
        /// SoftwareXmlHelper can build a SoftRelCategory without triggering another update.
        /// </summary>
        private readonly  MainVersion mv = new MainVersion();

        public SoftRelCategory()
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
        public bool Exists(int CatID, int SoftID)
        {
            return dal.Exists(CatID, SoftID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(ZenvaNix.Model.SoftRelCategory model)
        {
            // The version bump runs even when the insert reports false, and its own result is not
            // folded into the return value.
            bool result = dal.Add(model);
            mv.Update();
            return result;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.SoftRelCategory model)
        {
            bool result = dal.Update(model);
            mv.Update();
            return result;
        }

        /// <summary>
        /// Forwards catid, sid and orderno to the data layer's three-argument Update, then bumps
        /// the version.
        /// </summary>
        public bool Update(int catid, int sid, int orderno)
        {
            bool result = dal.Update(catid, sid, orderno);
            mv.Update();
            return result;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int CatID, int SoftID)
        {
            bool result = dal.Delete(CatID, SoftID);
            mv.Update();
            return result;
        }

        /// <summary>
        /// Removes by one side of the key. The DeleteBy variants differ only in which id or id-list
        /// string the data layer receives, and each ends with one version bump.
        /// </summary>
        public bool DeleteByCategory(int CatID)
        {
            bool result = dal.DeleteByCategory(CatID);
            mv.Update();
            return result;
        }

        public bool DeleteBySoftware(int SoftID)
        {
            bool result = dal.DeleteBySoftware(SoftID);
            mv.Update();
            return result;
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteByCategoryList(string CatIDList)
        {
            // The id list is passed as one string, so a batch delete produces a single XML rebuild
            // rather than one per id.
            bool result = dal.DeleteByCategoryList(CatIDList);
            mv.Update();
            return result;
        }

        public bool DeleteBySoftwareList(string SoftIDList)
        {
            bool result = dal.DeleteBySoftwareList(SoftIDList);
            mv.Update();
            return result;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.SoftRelCategory GetModel(int CatID, int SoftID)
        {

            return dal.GetModel(CatID, SoftID);
        }

        /// <summary>
        /// 得到一个对象实体，从缓存。
        /// </summary>
        public ZenvaNix.Model.SoftRelCategory GetModelByCache(int CatID, int SoftID)
        {

            // The dash between the ids keeps pairs distinct: CatID 1 with SoftID 23 gives
            // "SoftRelCategoryModel-1-23", while CatID 12 with SoftID 3 gives
            // "SoftRelCategoryModel-12-3".
            string CacheKey = "SoftRelCategoryModel-" + CatID + "-" + SoftID;
            object objModel = DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                // Exceptions are swallowed, and a null or failed load is not cached, so absent
                // pairs reach the data layer on each call.
                try
                {
                    objModel = dal.GetModel(CatID, SoftID);
					if (objModel != null)
					{
                        // Entries expire ModelCache minutes after they are stored.
                        int ModelCache = ConfigurationManager.Instance.GetConfigInt("ModelCache");
						DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
                catch{}
            }
            return (ZenvaNix.Model.SoftRelCategory)objModel;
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
        public List<ZenvaNix.Model.SoftRelCategory> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 把二维表转换为实体模型
        /// </summary>
        /// <param name="dt">数据表</param>
        public List<ZenvaNix.Model.SoftRelCategory> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.SoftRelCategory> modelList = new List<ZenvaNix.Model.SoftRelCategory>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.SoftRelCategory model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.SoftRelCategory();
                    // Columns whose string form is empty, DBNull included, keep the model default.
                    // The three numeric columns are parsed with int.Parse and throw on non-numeric
                    // text.
                    if (dt.Rows[n]["CatID"] != null && dt.Rows[n]["CatID"].ToString() != "")
                    {
                        model.CatID = int.Parse(dt.Rows[n]["CatID"].ToString());
                    }
                    if (dt.Rows[n]["SoftID"] != null && dt.Rows[n]["SoftID"].ToString() != "")
                    {
                        model.SoftID = int.Parse(dt.Rows[n]["SoftID"].ToString());
                    }
                    if (dt.Rows[n]["SortNO"] != null && dt.Rows[n]["SortNO"].ToString() != "")
                    {
                        model.SortNO = int.Parse(dt.Rows[n]["SortNO"].ToString());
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
            // Counts rows matching strWhere without touching the cache or the version.
            return dal.GetRecordCount(strWhere);
        }
        /// <summary>
		/// 分页获取数据列表
		/// </summary>
        public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
        {
            return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateSortNo(int CatID,int SoftID,bool decrease)
        {

            // The decrease flag is forwarded as is; the version is bumped afterwards like every
            // other write in this class.
            bool result = dal.UpdateSortNo(CatID,SoftID,decrease);
            mv.Update();
            return result;
        }

        #endregion  BasicMethod
    }
}
