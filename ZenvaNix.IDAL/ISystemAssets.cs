/*
 * Contract for system assets: lookup by ID, full and paged lists, a total count, and updates of
 * asset number, department, employee and description.
 */
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemAssets
    /// </summary>
    public interface ISystemAssets
    {
        ZenvaNix.Model.SystemAssets GetModel(int ID);
        List<ZenvaNix.Model.SystemAssets> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
        List<ZenvaNix.Model.SystemAssets> GetList();
        void GetSummaryDesc(out int totalCount);
        bool UpdateWhenDelDpt(string DptIDlist);
        bool Update(int ID, string AssetNo, int DptID, string EmployeeName, string Descriptions);
    }
}
