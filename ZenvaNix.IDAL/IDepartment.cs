/*
 * Data-access contract for departments keyed by DptID. Beyond generic CRUD it adds renaming by ID
 * and a typed paged list.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层Department
    /// </summary>
    public interface IDepartment
    {
        int GetMaxId();
        bool Exists(int DptID);
        int Add(ZenvaNix.Model.Department model);
        bool Update(ZenvaNix.Model.Department model);
        bool Delete(int DptID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.Department GetModel(int DptID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
        bool Update(int id, string name);
        /// <summary>
        /// In the SQLite implementation PageIndex counts from 0, and totalCount is the match count
        /// before paging.
        /// </summary>
        List<ZenvaNix.Model.Department> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
    }
}
