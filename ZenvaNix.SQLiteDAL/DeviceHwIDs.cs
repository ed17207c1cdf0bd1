/*
 * SQLite access for rows that link a DeviceID to a hardware ID string. Add and Update share one
 * parameter builder, and GetModel maps a row by hand; the other interface members come from
 * TableDAL.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Data;
	using System.Data.SQLite;

	using ZenvaNix.IDAL;
	using ZenvaNix.DBUtility;

	/// <summary>
	/// 数据访问类:DeviceHwIDs
	/// </summary>
	public class DeviceHwIDs:TableDAL, IDeviceHwIDs
	{
		public DeviceHwIDs()
			: base("DeviceHwIDs", "ID", "ID")
		{}

		public int Add(ZenvaNix.Model.DeviceHwIDs model)
		{
			// ID is not written; Insert returns the new rowid, or 0.
			return DALHelper.Insert("insert into DeviceHwIDs(DeviceID,HwID) values (@DeviceID,@HwID)", Parameters(model));
		}

		public bool Update(ZenvaNix.Model.DeviceHwIDs model)
		{
			return DALHelper.Execute("update DeviceHwIDs set DeviceID=@DeviceID,HwID=@HwID where ID=@ID", Parameters(model));
		}

		public ZenvaNix.Model.DeviceHwIDs GetModel(int ID)
		{
			DataRow row = GetRow(ID);
			if (row == null)
			{
				return null;
			}
			ZenvaNix.Model.DeviceHwIDs model = new ZenvaNix.Model.DeviceHwIDs();
			model.ID = int.Parse(row["ID"].ToString());
			// DeviceID is parsed with int.Parse, so a NULL or non-numeric value throws, while HwID
			// is taken as text.
			model.DeviceID = int.Parse(row["DeviceID"].ToString());
			model.HwID = row["HwID"].ToString();
			return model;
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.DeviceHwIDs model)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@DeviceID", DbType.Int32),
					new SQLiteParameter("@HwID", DbType.String),
					new SQLiteParameter("@ID", DbType.Int32)};
			parameters[0].Value = model.DeviceID;
			parameters[1].Value = model.HwID;
			// ID is set for Update's where clause; the insert text does not use it.
			parameters[2].Value = model.ID;
			return parameters;
		}
	}
}
