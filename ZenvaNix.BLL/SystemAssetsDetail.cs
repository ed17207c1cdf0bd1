/*
 * Returns asset-detail models for one client by passing ClientID and UpdateTime straight to the
 * data layer created by DataAccess, with no caching or mapping here.
 */
using System.Collections.Generic;
using ZenvaNix.IDAL;
using ZenvaNix.DALFactory;
using ZenvaNix.Common;
using ZenvaNix.Config;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// SystemAssetsDetail
    /// </summary>
    public partial class SystemAssetsDetail
    {
        private readonly ISystemAssetsDetail dal = DataAccess.CreateSystemAssetsDetail();

        public SystemAssetsDetail()
        { }

        public List<ZenvaNix.Model.SystemAssetsDetail> GetList(int ClientID, long UpdateTime)
        {
            return dal.GetList(ClientID, UpdateTime);
        }
    }
}
