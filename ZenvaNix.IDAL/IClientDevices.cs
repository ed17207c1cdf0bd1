/*
 * Data-access contract for client-device link rows keyed by ClientDeviceID, with filtered and
 * paged listing.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层ClientDevices
    /// </summary>
    public interface IClientDevices
    {
        int GetMaxId();
        bool Exists(int ClientDeviceID);
        int Add(ZenvaNix.Model.ClientDevices model);
        bool Update(ZenvaNix.Model.ClientDevices model);
        bool Delete(int ClientDeviceID);
        bool DeleteList(string idlist);
        /// <summary>
        /// The SQLite implementation returns null when no row has this ID.
        /// </summary>
        ZenvaNix.Model.ClientDevices GetModel(int ClientDeviceID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
    }
}
