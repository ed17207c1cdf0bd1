/*
 * Data-access contract for software entries keyed by ID: CRUD, bulk delete, DataSet queries and
 * typed paged lists, including one limited to a category.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层Software
    /// </summary>
    public interface ISoftware
    {
        int GetMaxId();
        bool Exists(int ID);
        int Add(ZenvaNix.Model.Software model);
        bool Update(ZenvaNix.Model.Software model);
        bool Delete(int ID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.Software GetModel(int ID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
        /// <summary>
        /// This Update overload changes only the sort number of one entry.
        /// </summary>
        bool Update(int id, int sortno);
        List<ZenvaNix.Model.Software> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
        /// <summary>
        /// Adds a CatID to GetListPager's paging arguments to limit the list to one category.
        /// </summary>
        List<ZenvaNix.Model.Software> GetListPagerByCatID(int PageSize, int PageIndex, int CatID, string strWhere, out int totalCount);
        bool UpdateSortNo(int ID, bool decrease);
    }
}
