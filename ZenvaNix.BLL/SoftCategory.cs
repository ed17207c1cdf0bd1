/*
 * Business layer for software categories. Besides forwarding to a data-access object made by the
 * factory, it calls mv.Update() after every write. Add, each Update overload, Delete, DeleteList
 * and UpdateSortNo run the data-layer call first and then mv.Update(), whatever that call
 * returned. If the data-layer call throws, mv.Update() is not reached. Reads never touch mv.
 * GetListLimit fetches one page whose size comes from the SoftCatListMax setting.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// 软件分类
    /// </summary>
    public class SoftCategory
    {
        /// <summary>
        /// One data-access object per instance, taken from the factory.
        /// </summary>
        private readonly ZenvaNix.IDAL.ISoftCategory dal = ZenvaNix.DALFactory.DataAccess.CreateSoftCategory();
        /// <summary>
        /// Each SoftCategory instance creates its own MainVersion, which only the write methods
        /// use.
        /// </summary>
        private readonly MainVersion mv = new MainVersion();
        public SoftCategory()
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
        public bool Exists(int CatID)
        {
            return dal.Exists(CatID);
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ZenvaNix.Model.SoftCategory model)
        {
            // The result is held in r so that mv.Update() runs before returning; a failed insert
            // still triggers it.
            int r = dal.Add(model);
            mv.Update();
            return r;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.SoftCategory model)
        {
            bool r = dal.Update(model);
            mv.Update();
            return r;
        }

        /// <summary>
        /// 更新部分数据
        /// </summary>
        public bool Update(int id, string name)
        {
            // Overload resolution picks this method for a string second argument, such as
            // Update(5, "Tools"), and the next one for an int, such as Update(5, 2). Only the name
            // or the order number is passed on.
            bool r = dal.Update(id, name);
            mv.Update();
            return r;
        }

        /// <summary>
        /// 调整排序
        /// </summary>
        public bool Update(int id, int orderno)
        {
            // orderno is passed through as given; no range or uniqueness check is made here.
            bool r = dal.Update(id, orderno);
            mv.Update();
            return r;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int CatID)
        {
            // mv.Update() runs even when nothing was deleted and r is false.
            bool r = dal.Delete(CatID);
            mv.Update();
            return r;
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string CatIDlist)
        {
            // The ID list string is passed to the data layer unchanged; this method does not parse
            // it.
            bool r = dal.DeleteList(CatIDlist);
            mv.Update();
            return r;
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.SoftCategory GetModel(int CatID)
        {

            return dal.GetModel(CatID);
        }

        /// <summary>
        /// 得到一个对象实体，带缓存
        /// </summary>
        public ZenvaNix.Model.SoftCategory GetModelByCache(int CatID)
        {

            // CatID 4 gives the key SoftCategoryModel-4. The write methods above call mv.Update()
            // but do not remove this cache entry.
            string CacheKey = "SoftCategoryModel-" + CatID;
            object objModel = ZenvaNix.Common.DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                try
                {
                    // Load failures are swallowed and return null, and null results are not
                    // cached.
                    objModel = dal.GetModel(CatID);
                    if (objModel != null)
                    {
                        int ModelCache = ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("ModelCache");
                        ZenvaNix.Common.DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
                    }
                }
                catch { }
            }
            return (ZenvaNix.Model.SoftCategory)objModel;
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
        public List<ZenvaNix.Model.SoftCategory> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.SoftCategory> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.SoftCategory> modelList = new List<ZenvaNix.Model.SoftCategory>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.SoftCategory model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.SoftCategory();
                    // Only CatID, CatName and CatSortNO are read. DBNull cells are skipped, and a
                    // non-numeric CatID or CatSortNO makes int.Parse throw.
                    if (dt.Rows[n]["CatID"] != null && dt.Rows[n]["CatID"].ToString() != "")
                    {
                        model.CatID = int.Parse(dt.Rows[n]["CatID"].ToString());
                    }
                    if (dt.Rows[n]["CatName"] != null && dt.Rows[n]["CatName"].ToString() != "")
                    {
                        model.CatName = dt.Rows[n]["CatName"].ToString();
                    }
                    if (dt.Rows[n]["CatSortNO"] != null && dt.Rows[n]["CatSortNO"].ToString() != "")
                    {
                        model.CatSortNO = int.Parse(dt.Rows[n]["CatSortNO"].ToString());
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

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ZenvaNix.Model.SoftCategory> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            // Returns typed models directly; the data layer sets the total count through the out
            // parameter.
            return dal.GetListPager(PageSize, PageIndex, strWhere, out totalCount);
        }
        #endregion  BasicMethod
        #region 扩展方法
        /// <summary>
        /// 调整顺序
        /// </summary>
        public bool UpdateSortNo(int CatID, bool decrease)
        {
            // The direction flag is forwarded unchanged, and mv.Update() follows as with the other
            // writes.
            bool r = dal.UpdateSortNo(CatID, decrease);
            mv.Update();
            return r;
        }
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ZenvaNix.Model.SoftCategory> GetListLimit()
        {
            int total;
            // The page size comes from SoftCatListMax, while page index 0 and an empty filter are
            // fixed. The total count is read into total and discarded. With SoftCatListMax set to
            // 20, a page size of 20 is requested.
            return dal.GetListPager(ZenvaNix.Config.ConfigurationManager.Instance.GetConfigInt("SoftCatListMax"), 0, string.Empty, out total);
        }
        #endregion
    }
}
