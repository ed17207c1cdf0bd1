/*
 * SQLite access for ClientDevices rows, which link a client to a device with a driver state and an
 * integer update time. Add and Update share one parameter builder, and GetModel maps a row by
 * hand; the other interface members are inherited from TableDAL.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Text;
	using System.Data;
	using System.Data.SQLite;

	using ZenvaNix.IDAL;
	using ZenvaNix.DBUtility;

	/// <summary>
	/// 数据访问类:ClientDevices
	/// </summary>
	public class ClientDevices:TableDAL, IClientDevices
	{
		public ClientDevices()
			: base("ClientDevices", "ClientDeviceID", "ClientDeviceID")
		{}

		public int Add(ZenvaNix.Model.ClientDevices model)
		{
			StringBuilder strSql = new StringBuilder();
			// ClientDeviceID is not written; Insert returns the rowid given to the new row.
			strSql.Append("insert into ClientDevices(ClientID,DeviceID,DriverState,UpdateTime)");
			strSql.Append(" values (@ClientID,@DeviceID,@DriverState,@UpdateTime)");
			return DALHelper.Insert(strSql.ToString(), Parameters(model));
		}

		public bool Update(ZenvaNix.Model.ClientDevices model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update ClientDevices set ClientID=@ClientID,DeviceID=@DeviceID,DriverState=@DriverState,UpdateTime=@UpdateTime");
			strSql.Append(" where ClientDeviceID=@ClientDeviceID");
			return DALHelper.Execute(strSql.ToString(), Parameters(model));
		}

		public ZenvaNix.Model.ClientDevices GetModel(int ClientDeviceID)
		{
			DataRow row = GetRow(ClientDeviceID);
			if (row == null)
			{
				return null;
			}
			ZenvaNix.Model.ClientDevices model = new ZenvaNix.Model.ClientDevices();
			// Every column is parsed with int.Parse, so a NULL or non-numeric value throws
			// FormatException instead of being skipped.
			model.ClientDeviceID = int.Parse(row["ClientDeviceID"].ToString());
			model.ClientID = int.Parse(row["ClientID"].ToString());
			model.DeviceID = int.Parse(row["DeviceID"].ToString());
			model.DriverState = int.Parse(row["DriverState"].ToString());
			// UpdateTime is read and written as a 32-bit integer, not as a DateTime.
			model.UpdateTime = int.Parse(row["UpdateTime"].ToString());
			return model;
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.ClientDevices model)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@ClientID", DbType.Int32),
					new SQLiteParameter("@DeviceID", DbType.Int32),
					new SQLiteParameter("@DriverState", DbType.Int32),
					new SQLiteParameter("@UpdateTime", DbType.Int32),
					new SQLiteParameter("@ClientDeviceID", DbType.Int32)};
			parameters[0].Value = model.ClientID;
			parameters[1].Value = model.DeviceID;
			parameters[2].Value = model.DriverState;
			parameters[3].Value = model.UpdateTime;
			// The key goes last; of the two statements, only Update's where clause uses it.
			parameters[4].Value = model.ClientDeviceID;
			return parameters;
		}
	}
}
