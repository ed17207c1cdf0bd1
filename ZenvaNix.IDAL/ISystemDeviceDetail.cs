/*
 * Lists the device detail rows of one client for a given update time.
 */
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemDeviceDetail
    /// </summary>
    public interface ISystemDeviceDetail
    {
        List<ZenvaNix.Model.SystemDeviceDetail> GetList(int ClientID, long UpdateTime);
    }
}
