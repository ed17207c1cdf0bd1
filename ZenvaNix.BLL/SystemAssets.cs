/*
 * Asset business layer that only forwards to a data-access object from the factory. It offers
 * paged and full lists, one model by ID, a summary count, and an update of asset number,
 * department, employee name and description. It also offers a bulk update keyed by a list of
 * department IDs. Nothing is cached and no argument is checked here.
 */
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// SystemAssets
    /// </summary>
    public class SystemAssets
    {
        private readonly ZenvaNix.IDAL.ISystemAssets dal = ZenvaNix.DALFactory.DataAccess.CreateSystemAssets();
        public SystemAssets()
        { }
        #region  BasicMethod
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ZenvaNix.Model.SystemAssets GetModel(int ID)
        {

            return dal.GetModel(ID);
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemAssets> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            return dal.GetListPager(PageSize, PageIndex, strWhere, out totalCount);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemAssets> GetList()
        {
            return dal.GetList();
        }

        /// <summary>
        /// SummaryDesc
        /// </summary>
        public void GetSummaryDesc(out int totalCount)
        {
            // totalCount is whatever the data layer assigns; this wrapper returns nothing else.
            dal.GetSummaryDesc(out totalCount);
        }

        /// <summary>
        /// UpdateWhenDelDpt
        /// </summary>
        public bool UpdateWhenDelDpt(string DptIDlist)
        {
            // DptIDlist is passed as one string and is not parsed here.
            return dal.UpdateWhenDelDpt(DptIDlist);
        }


        /// <summary>
        /// 修改一条数据
        /// </summary>
        public bool Update(int ID, string AssetNo, int DptID, string EmployeeName, string Descriptions)
        {
            return dal.Update(ID, AssetNo, DptID, EmployeeName, Descriptions);
        }
        #endregion  BasicMethod
    }
}
