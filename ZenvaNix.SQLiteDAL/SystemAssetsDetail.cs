/*
 * Lists the devices one client reported in one snapshot, identified by ClientID and UpdateTime,
 * with each device's class GUID, class name and description. GetList runs a parameterised join
 * against the client-info SQLite database through DbHelperSQLite. It passes the first result table
 * to ModelMap, which turns each row into a model.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Text;
	using System.Data;
	using System.Data.SQLite;
	using System.Collections.Generic;

	using ZenvaNix.IDAL;
	using ZenvaNix.DBUtility;
    /// <summary>
    /// SystemAssetsDetail
    /// </summary>
    public class SystemAssetsDetail:ISystemAssetsDetail
	{
		public SystemAssetsDetail()
		{}

        public List<ZenvaNix.Model.SystemAssetsDetail> GetList(int ClientID, long UpdateTime)
        {
            List<ZenvaNix.Model.SystemAssetsDetail> systemAssetsDetail = new List<ZenvaNix.Model.SystemAssetsDetail>();
            // The cd subquery narrows ClientDevices to the requested client and snapshot before
            // joining, and the dg subquery pairs every device with its class row. The inner joins
            // drop devices that have no class row, and the rows are ordered by the class's ID.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT T.* FROM ");
            strSql.Append("(");
            strSql.Append("SELECT cd.ClientID,cd.DeviceID,dg.GUID as ClassGUID,dg.CnName as ClassCnName,dg.DeviceDesc,cd.DriverState ");
            strSql.Append(" FROM( ");
            strSql.Append(" SELECT c.ClientID,c.DeviceID,c.DriverState  ");
            strSql.Append(" FROM ClientDevices as c ");
            strSql.Append(" WHERE c.ClientID=@ClientID AND c.UpdateTime=@UpdateTime ");
            strSql.Append(" ) as cd ");
            strSql.Append(" INNER JOIN ( ");
            strSql.Append(" SELECT d.DeviceID,g.GUID,g.CnName,d.DeviceDesc,g.ID as orderid ");
            strSql.Append(" FROM Devices as d ");
            strSql.Append(" INNER JOIN DeviceGUIDDesc as g ");
            strSql.Append(" ON d.DeviceClass=g.GUID ");
            strSql.Append(" ) as dg ");
            strSql.Append(" ON cd.DeviceID=dg.DeviceID ");
            strSql.Append(" ORDER BY dg.orderid ");
            strSql.Append(") AS T ");
            // Both values are bound as parameters. A row matches only when its UpdateTime equals
            // the given long exactly, so a snapshot time from another source must be passed
            // unchanged.
            SQLiteParameter[] parameters = {
					new SQLiteParameter("@ClientID", System.Data.DbType.Int32,8),
                    new SQLiteParameter("@UpdateTime", System.Data.DbType.Int64,16)};
            parameters[0].Value = ClientID;
            parameters[1].Value = UpdateTime;

            DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, strSql.ToString(), parameters);
            strSql = null;
            // An empty list, not null, is returned when the query yields no table.
            if ((ds != null) && (ds.Tables.Count > 0))
            {
                systemAssetsDetail = ModelMap(ds.Tables[0]);
            }
            return systemAssetsDetail;
        }

        /// <summary>
        /// Each row becomes one model, and an empty table gives an empty list. A value is copied
        /// only when its text is non-empty, so NULL columns keep the model's defaults. ClientID and
        /// DeviceID are read through int.Parse.
        /// </summary>
        private static List<ZenvaNix.Model.SystemAssetsDetail> ModelMap(DataTable dt)
        {
            List<ZenvaNix.Model.SystemAssetsDetail> list = new List<ZenvaNix.Model.SystemAssetsDetail>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.SystemAssetsDetail model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.SystemAssetsDetail();
                    if (dt.Rows[n]["ClientID"] != null && dt.Rows[n]["ClientID"].ToString() != "")
                    {
                        model.ClientID = int.Parse(dt.Rows[n]["ClientID"].ToString());
                    }
                    if (dt.Rows[n]["DeviceID"] != null && dt.Rows[n]["DeviceID"].ToString() != "")
                    {
                        model.DeviceID = int.Parse(dt.Rows[n]["DeviceID"].ToString());
                    }
                    if (dt.Rows[n]["ClassCnName"] != null && dt.Rows[n]["ClassCnName"].ToString() != "")
                    {
                        model.ClassCnName = dt.Rows[n]["ClassCnName"].ToString();
                    }
                    if (dt.Rows[n]["DeviceDesc"] != null && dt.Rows[n]["DeviceDesc"].ToString() != "")
                    {
                        model.DeviceDesc = dt.Rows[n]["DeviceDesc"].ToString();
                    }
                    if (dt.Rows[n]["ClassGUID"] != null && dt.Rows[n]["ClassGUID"].ToString() != "")
                    {
                        model.ClassGUID = dt.Rows[n]["ClassGUID"].ToString();
                    }
                    list.Add(model);
                }
            }
            return list;
        }
	}
}
