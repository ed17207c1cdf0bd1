/*
 * Lists SystemDeviceNonPRIVETIX records, either a page at a time with the total count in an out
 * parameter, or all at once.
 */
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemDeviceNonPRIVETIX
    /// </summary>
    public interface ISystemDeviceNonPRIVETIX
    {
        List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
        List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetList();
    }
}
