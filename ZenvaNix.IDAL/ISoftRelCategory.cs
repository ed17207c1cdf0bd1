/*
 * Data-access contract for category–software links identified by the pair (CatID, SoftID) rather
 * than by a single ID. Add reports success as a bool instead of returning a new ID.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层SoftRelCategory
    /// </summary>
    public interface ISoftRelCategory
    {
        int GetMaxId();
        bool Exists(int CatID, int SoftID);
        bool Add(ZenvaNix.Model.SoftRelCategory model);
        bool Update(ZenvaNix.Model.SoftRelCategory model);
        bool Update(int catid, int sid, int orderno);
        bool Delete(int CatID, int SoftID);
        /// <summary>
        /// Links can be deleted by pair, by one side, or by a list of IDs from either side.
        /// </summary>
        bool DeleteByCategory(int CatID);
        bool DeleteBySoftware(int SoftID);
        bool DeleteByCategoryList(string CatIDList);
        bool DeleteBySoftwareList(string SoftIDList);
        ZenvaNix.Model.SoftRelCategory GetModel(int CatID, int SoftID);
        DataSet GetList(string strWhere);
        int GetRecordCount(string strWhere);
        DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex);
        bool UpdateSortNo(int CatID, int SoftID, bool decrease);
    }
}
