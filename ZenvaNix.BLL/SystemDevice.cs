/*
 * Read-only business layer for system devices. It forwards a paged list query and a summary query
 * to a data-access object made by the factory.
 */
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// SystemDevice
    /// </summary>
    public class SystemDevice
    {
        private readonly ZenvaNix.IDAL.ISystemDevice dal = ZenvaNix.DALFactory.DataAccess.CreateSystemDevice();
        public SystemDevice()
        { }
        #region  BasicMethod
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemDevice> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            return dal.GetListPager(PageSize, PageIndex, strWhere, out totalCount);
        }

        /// <summary>
        /// 汇总信息
        /// </summary>
        public void GetSummaryDesc(out int totalCount, out int abnormalCount)
        {
            // The data layer fills both counts through the out parameters; neither is computed
            // here.
            dal.GetSummaryDesc(out totalCount, out abnormalCount);
        }
        #endregion  BasicMethod
    }
}
