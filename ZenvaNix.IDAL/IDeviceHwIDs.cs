/*
 * Data-access contract for rows that pair a device ID with a hardware ID string, keyed by their
 * own integer ID.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层DeviceHwIDs
    /// </summary>
    public interface IDeviceHwIDs
    {
        int GetMaxId();
        bool Exists(int ID);
        /// <summary>
        /// The SQLite implementation returns the new ID, or 0 if none is read back.
        /// </summary>
        int Add(ZenvaNix.Model.DeviceHwIDs model);
        bool Update(ZenvaNix.Model.DeviceHwIDs model);
        bool Delete(int ID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.DeviceHwIDs GetModel(int ID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
    }
}
