/*
 * Pages system devices and returns a total and an abnormal device count through out parameters.
 */
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemDevice
    /// </summary>
    public interface ISystemDevice
    {
        List<ZenvaNix.Model.SystemDevice> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
        void GetSummaryDesc(out int totalCount, out int abnormalCount);
    }
}
