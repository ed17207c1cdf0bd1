/*
 * Data-access contract for software categories keyed by CatID, with CRUD, bulk delete, and
 * filtered and paged queries.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SoftCategory
    /// </summary>
    public interface ISoftCategory
    {
        int GetMaxId();
        bool Exists(int CatID);
        int Add(ZenvaNix.Model.SoftCategory model);
        bool Update(ZenvaNix.Model.SoftCategory model);
        bool Delete(int CatID);
        bool DeleteList(string idlist);
        ZenvaNix.Model.SoftCategory GetModel(int CatID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
        /// <summary>
        /// Update is overloaded to change either the name alone or, below, the order number alone
        /// for one category.
        /// </summary>
        bool Update(int id, string name);
        bool Update(int id, int orderno);
        List<ZenvaNix.Model.SoftCategory> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount);
        bool UpdateSortNo(int CatID, bool decrease);
    }
}
