/*
 * Data-access contract for login accounts: CRUD by integer ID, a login check, last-login stamping
 * and password change.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层Authorize
    /// </summary>
    public interface IAuthorize
    {
        int GetMaxId();
        bool Exists(int ID);
        /// <summary>
        /// The SQLite implementation returns the new row's ID, or 0 when none is read back.
        /// </summary>
        int Add(ZenvaNix.Model.Authorize model);
        bool Update(ZenvaNix.Model.Authorize model);
        bool Delete(int ID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.Authorize GetModel(int ID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
        bool Login(string account, string password, out ZenvaNix.Model.Authorize model);
        bool UpdateLastLoginTime(int ID, DateTime time);
        int ChangePassword(string account, string password, string newpass);
    }
}
