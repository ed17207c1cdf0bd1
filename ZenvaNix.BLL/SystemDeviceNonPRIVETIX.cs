/*
 * Read-only business layer that forwards two queries to a data-access object from the factory: a
 * paged list with its total count out parameter, and a full list.
 */
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// SystemDeviceNonPRIVETIX
    /// </summary>
    public class SystemDeviceNonPRIVETIX
    {
        private readonly ZenvaNix.IDAL.ISystemDeviceNonPRIVETIX dal = ZenvaNix.DALFactory.DataAccess.CreateSystemDeviceNonPRIVETIX();
        public SystemDeviceNonPRIVETIX()
        { }
        #region  BasicMethod
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            return dal.GetListPager(PageSize, PageIndex, strWhere, out totalCount);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetList()
        {
            // Takes no filter; the rows returned depend entirely on the data layer.
            return dal.GetList();
        }

        #endregion  BasicMethod
    }
}
