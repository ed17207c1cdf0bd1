/*
 * Returns the device detail list for one client by forwarding ClientID and a long UpdateTime to a
 * data-access object made by the factory. Nothing is filtered or cached here.
 */
using System.Collections.Generic;
using ZenvaNix.Common;
using ZenvaNix.Model;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// SystemDeviceDetail
    /// </summary>
    public class SystemDeviceDetail
    {
        private readonly ZenvaNix.IDAL.ISystemDeviceDetail dal = ZenvaNix.DALFactory.DataAccess.CreateSystemDeviceDetail();
        public SystemDeviceDetail()
        { }
        #region  BasicMethod
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemDeviceDetail> GetList(int ClientID, long UpdateTime)
        {
            return dal.GetList(ClientID, UpdateTime);
        }

        #endregion  BasicMethod
    }
}
