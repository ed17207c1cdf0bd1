/*
 * Lists the asset detail rows of one client for a given update time.
 */
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemAssetsDetail
    /// </summary>
    public interface ISystemAssetsDetail
    {
        List<ZenvaNix.Model.SystemAssetsDetail> GetList(int ClientID, long UpdateTime);
    }
}
