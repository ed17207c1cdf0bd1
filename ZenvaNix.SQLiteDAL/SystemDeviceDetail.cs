/*
 * Lists one terminal's devices for one UpdateTime snapshot. It joins ClientDevices to Devices, and
 * optionally to DeviceGUIDDesc for a class name, reading a NULL DriverState as 0.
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
	/// 数据访问类:SystemDeviceDetail，一台终端某版本的全部设备及驱动状态
	/// </summary>
	public class SystemDeviceDetail:ISystemDeviceDetail
	{
		public SystemDeviceDetail()
		{}

		public List<ZenvaNix.Model.SystemDeviceDetail> GetList(int ClientID, long UpdateTime)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT cd.ClientID,cd.DeviceID,ifnull(cd.DriverState,0) as DriverState,d.DeviceDesc,g.CnName as ClassCnName ");
			strSql.Append(" FROM ClientDevices as cd ");
			strSql.Append(" INNER JOIN Devices as d ON cd.DeviceID=d.DeviceID ");
			// The LEFT JOIN keeps devices whose class GUID has no DeviceGUIDDesc entry; their
			// ClassCnName maps to an empty string.
			strSql.Append(" LEFT JOIN DeviceGUIDDesc as g ON d.DeviceClass=g.GUID ");
			strSql.Append(" WHERE cd.ClientID=@ClientID AND cd.UpdateTime=@UpdateTime ");
			// Classes with a DeviceGUIDDesc entry come first in ID order, and unknown classes get
			// 2147483647 (Int32 max) so they sort last; DeviceID orders rows within each class.
			strSql.Append(" ORDER BY ifnull(g.ID,2147483647),cd.DeviceID ");
			// UpdateTime is bound as Int64 to match the long snapshot stamp the method receives.
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@ClientID", DbType.Int32),
					new SQLiteParameter("@UpdateTime", DbType.Int64)};
			parameters[0].Value = ClientID;
			parameters[1].Value = UpdateTime;
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, strSql.ToString(), parameters);
			List<ZenvaNix.Model.SystemDeviceDetail> list = new List<ZenvaNix.Model.SystemDeviceDetail>();
			foreach (DataRow row in ds.Tables[0].Rows)
			{
				ZenvaNix.Model.SystemDeviceDetail model = new ZenvaNix.Model.SystemDeviceDetail();
				model.ClientID = int.Parse(row["ClientID"].ToString());
				model.DeviceID = int.Parse(row["DeviceID"].ToString());
				// Parsed without an empty check because ifnull in the SQL always yields a number.
				model.DriverState = int.Parse(row["DriverState"].ToString());
				model.DeviceDesc = row["DeviceDesc"].ToString();
				model.ClassCnName = row["ClassCnName"].ToString();
				list.Add(model);
			}
			return list;
		}
	}
}
