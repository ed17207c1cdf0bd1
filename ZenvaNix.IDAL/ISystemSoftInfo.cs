/*
 * Data-access contract for per-client software info records, keyed by ClientID rather than by a
 * separate row ID, with CRUD, bulk delete and filtered or paged queries.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SystemSoftInfo
    /// </summary>
    public interface ISystemSoftInfo
    {
        int GetMaxId();
        bool Exists(int ClientID);
        int Add(ZenvaNix.Model.SystemSoftInfo model);
        bool Update(ZenvaNix.Model.SystemSoftInfo model);
        bool Delete(int ClientID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.SystemSoftInfo GetModel(int ClientID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
    }
}
