/*
 * Business-layer wrapper for software entries, delegating to ISoftware from DataAccess. Add,
 * Update(model), Delete and DeleteList each call MainVersion.Update afterwards, which restamps the
 * version and regenerates the catalogue XML. Update(id, sortno) and UpdateSortNo skip that step,
 * so sort-order changes do not by themselves rewrite the XML. Reads include a cached single
 * lookup, a sixteen-column row mapper and two paged list forms.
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
    /// Software
    /// </summary>
    public partial class Software
    {
        private readonly ISoftware dal = DataAccess.CreateSoftware();
        /// <summary>
        /// One MainVersion per instance; its Update is what turns a write here into a catalogue
        /// refresh.
        /// </summary>
        private readonly MainVersion mv = new MainVersion();
        public Software()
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
        public int Add(ZenvaNix.Model.Software model)
        {
            // Returns the int produced by the data layer's Add; the version bump happens
            // regardless of that value.
            int result = dal.Add(model);
            mv.Update();
            return result;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ZenvaNix.Model.Software model)
        {
            // The result reflects the data layer only; the version bump follows whatever it
            // returned.
            bool result = dal.Update(model);
            mv.Update();
            return result;
        }

        /// <summary>
        /// Forwards id and sortno without a version bump, unlike Update(model).
        /// </summary>
        public bool Update(int id, int sortno)
        {
            return dal.Update(id, sortno);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID)
        {
            // Deletes one entry, then refreshes the catalogue version and XML.
            bool result = dal.Delete(ID);
            mv.Update();
            return result;
        }

        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string IDlist)
        {
            // IDlist is one string handed to the data layer; one version bump follows the whole
            // batch.
            bool result = dal.DeleteList(IDlist);
            mv.Update();
            return result;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.Software GetModel(int ID)
        {

            // Reads directly from the data layer, bypassing the cache used by GetModelByCache.
            return dal.GetModel(ID);
        }

        /// <summary>
        /// 得到一个对象实体，从缓存。
        /// </summary>
        public ZenvaNix.Model.Software GetModelByCache(int ID)
        {

            // ID 5 yields the key "SoftwareModel-5".
            string CacheKey = "SoftwareModel-" + ID;
            object objModel = DataCache.GetCache(CacheKey);
            if (objModel == null)
            {
                // Failures in the load or the cache store are swallowed and a failed load returns
                // null. Null results are never cached, so absent ids query the data layer every
                // time.
                try
                {
                    objModel = dal.GetModel(ID);
					if (objModel != null)
					{
                        // ModelCache gives the lifetime in minutes from the moment of storing.
                        int ModelCache = ConfigurationManager.Instance.GetConfigInt("ModelCache");
						DataCache.SetCache(CacheKey, objModel, DateTime.Now.AddMinutes(ModelCache), TimeSpan.Zero);
					}
				}
                catch{}
            }
            return (ZenvaNix.Model.Software)objModel;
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
        public List<ZenvaNix.Model.Software> GetModelList(string strWhere)
        {
            DataSet ds = dal.GetList(strWhere);
            // Maps the first table only.
            return DataTableToList(ds.Tables[0]);
        }
        /// <summary>
        /// 把二维表转换为实体模型
        /// </summary>
        /// <param name="dt">数据表</param>
        public List<ZenvaNix.Model.Software> DataTableToList(DataTable dt)
        {
            List<ZenvaNix.Model.Software> modelList = new List<ZenvaNix.Model.Software>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.Software model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.Software();
                    // Each column is copied only when its string form is non-empty, so DBNull
                    // leaves the default in place.
                    if (dt.Rows[n]["ID"] != null && dt.Rows[n]["ID"].ToString() != "")
                    {
                        model.ID = int.Parse(dt.Rows[n]["ID"].ToString());
                    }
                    if (dt.Rows[n]["Title"] != null && dt.Rows[n]["Title"].ToString() != "")
                    {
                        // String columns such as Title and Desc are copied as text with no
                        // trimming or escaping; SoftwareXmlHelper later replaces double quotes in
                        // Title and Desc.
                        model.Title = dt.Rows[n]["Title"].ToString();
                    }
                    if (dt.Rows[n]["Desc"] != null && dt.Rows[n]["Desc"].ToString() != "")
                    {
                        model.Desc = dt.Rows[n]["Desc"].ToString();
                    }
                    if (dt.Rows[n]["Process"] != null && dt.Rows[n]["Process"].ToString() != "")
                    {
                        model.Process = dt.Rows[n]["Process"].ToString();
                    }
                    if (dt.Rows[n]["Version"] != null && dt.Rows[n]["Version"].ToString() != "")
                    {
                        model.Version = dt.Rows[n]["Version"].ToString();
                    }
                    if (dt.Rows[n]["FVersion"] != null && dt.Rows[n]["FVersion"].ToString() != "")
                    {
                        model.FVersion = dt.Rows[n]["FVersion"].ToString();
                    }
                    // RDate is parsed to int; when empty it stays unset, which SoftwareXmlHelper
                    // turns into an empty rdate element.
                    if (dt.Rows[n]["RDate"] != null && dt.Rows[n]["RDate"].ToString() != "")
                    {
                        model.RDate = int.Parse(dt.Rows[n]["RDate"].ToString());
                    }
                    if (dt.Rows[n]["Size"] != null && dt.Rows[n]["Size"].ToString() != "")
                    {
                        model.Size = dt.Rows[n]["Size"].ToString();
                    }
                    if (dt.Rows[n]["Img"] != null && dt.Rows[n]["Img"].ToString() != "")
                    {
                        model.Img = dt.Rows[n]["Img"].ToString();
                    }
                    if (dt.Rows[n]["Url"] != null && dt.Rows[n]["Url"].ToString() != "")
                    {
                        model.Url = dt.Rows[n]["Url"].ToString();
                    }
                    if (dt.Rows[n]["Openlink"] != null && dt.Rows[n]["Openlink"].ToString() != "")
                    {
                        model.Openlink = dt.Rows[n]["Openlink"].ToString();
                    }
                    if (dt.Rows[n]["Sign"] != null && dt.Rows[n]["Sign"].ToString() != "")
                    {
                        model.Sign = dt.Rows[n]["Sign"].ToString();
                    }
                    if (dt.Rows[n]["Info"] != null && dt.Rows[n]["Info"].ToString() != "")
                    {
                        model.Info = dt.Rows[n]["Info"].ToString();
                    }
                    if (dt.Rows[n]["SMKey"] != null && dt.Rows[n]["SMKey"].ToString() != "")
                    {
                        model.SMKey = dt.Rows[n]["SMKey"].ToString();
                    }
                    // nLastUpdate is kept as a string and later copied verbatim into each SoftItem
                    // attribute of the XML.
                    if (dt.Rows[n]["nLastUpdate"] != null && dt.Rows[n]["nLastUpdate"].ToString() != "")
                    {
                        model.nLastUpdate = dt.Rows[n]["nLastUpdate"].ToString();
                    }
                    // SortNO is parsed like ID and RDate, so non-numeric text in any of these
                    // three columns makes int.Parse throw and aborts the whole conversion.
                    if (dt.Rows[n]["SortNO"] != null && dt.Rows[n]["SortNO"].ToString() != "")
                    {
                        model.SortNO = int.Parse(dt.Rows[n]["SortNO"].ToString());
                    }

                    // Every row yields one model, so the result has exactly as many entries as the
                    // table has rows.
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
            // Forwards an empty condition string to GetList.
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
            // Ordering text and index bounds are passed through untouched.
            return dal.GetListByPage(strWhere, orderby, startIndex, endIndex);
        }
        /// <summary>
        /// 分页列表
        /// </summary>
        public List<ZenvaNix.Model.Software> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            // totalCount comes back from the data layer along with the page.
            return dal.GetListPager(PageSize, PageIndex, strWhere, out totalCount);
        }
        /// <summary>
        /// 分页获得列表
        /// </summary>
        public List<ZenvaNix.Model.Software> GetListPagerByCatID(int PageSize, int PageIndex, int CatID, string strWhere, out int totalCount)
        {
            // Same paging as GetListPager with a category id added; the filtering by CatID is
            // performed by the data layer.
            return dal.GetListPagerByCatID(PageSize, PageIndex, CatID, strWhere, out totalCount);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateSortNo(int ID, bool decrease)
        {
            
            // No version bump here, matching Update(id, sortno).
            return dal.UpdateSortNo(ID, decrease);
        }
        #endregion  BasicMethod
    }
}
