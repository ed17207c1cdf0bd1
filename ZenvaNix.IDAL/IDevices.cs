/*
 * Data-access contract for device rows keyed by DeviceID: an existence check, CRUD, bulk delete by
 * an ID list, and filtered and paged DataSet queries.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层Devices
    /// </summary>
    public interface IDevices
    {
        int GetMaxId();
        bool Exists(int DeviceID);
        int Add(ZenvaNix.Model.Devices model);
        bool Update(ZenvaNix.Model.Devices model);
        bool Delete(int DeviceID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.Devices GetModel(int DeviceID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
    }
}
