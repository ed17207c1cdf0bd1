/*
 * Maps rows of the Devices table to and from ZenvaNix.Model.Devices. Lookup by key, delete and
 * paging come from TableDAL, keyed on DeviceID, while Add and Update share one parameter builder
 * so both statements bind the same named values.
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
	/// 数据访问类:Devices
	/// </summary>
	public class Devices:TableDAL, IDevices
	{
		/// <summary>
		/// Passes the table name, the integer key column and the default list order that every
		/// inherited TableDAL query uses.
		/// </summary>
		public Devices()
			: base("Devices", "DeviceID", "DeviceID")
		{}

		public int Add(ZenvaNix.Model.Devices model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("insert into Devices(HwIDhash,DeviceClass,DeviceDesc,PRIVETIXDriverState)");
			strSql.Append(" values (@HwIDhash,@DeviceClass,@DeviceDesc,@PRIVETIXDriverState)");
			return DALHelper.Insert(strSql.ToString(), Parameters(model));
		}

		public bool Update(ZenvaNix.Model.Devices model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update Devices set HwIDhash=@HwIDhash,DeviceClass=@DeviceClass,DeviceDesc=@DeviceDesc,PRIVETIXDriverState=@PRIVETIXDriverState");
			strSql.Append(" where DeviceID=@DeviceID");
			return DALHelper.Execute(strSql.ToString(), Parameters(model));
		}

		public ZenvaNix.Model.Devices GetModel(int DeviceID)
		{
			// GetRow returns null when no row has this DeviceID, and that null is handed straight
			// back to the caller.
			DataRow row = GetRow(DeviceID);
			if (row == null)
			{
				return null;
			}
			ZenvaNix.Model.Devices model = new ZenvaNix.Model.Devices();
			model.DeviceID = int.Parse(row["DeviceID"].ToString());
			model.HwIDhash = row["HwIDhash"].ToString();
			model.DeviceClass = row["DeviceClass"].ToString();
			model.DeviceDesc = row["DeviceDesc"].ToString();
			// A NULL column reads as an empty string here, so the check leaves PRIVETIXDriverState
			// at its model default instead of letting int.Parse throw.
			if (row["PRIVETIXDriverState"].ToString() != "")
			{
				model.PRIVETIXDriverState = int.Parse(row["PRIVETIXDriverState"].ToString());
			}
			return model;
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.Devices model)
		{
			// One array serves both Add and Update; @DeviceID is referenced only by Update's WHERE
			// clause.
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@HwIDhash", DbType.String),
					new SQLiteParameter("@DeviceClass", DbType.String),
					new SQLiteParameter("@DeviceDesc", DbType.String),
					new SQLiteParameter("@PRIVETIXDriverState", DbType.Int32),
					new SQLiteParameter("@DeviceID", DbType.Int32)};
			parameters[0].Value = model.HwIDhash;
			parameters[1].Value = model.DeviceClass;
			parameters[2].Value = model.DeviceDesc;
			parameters[3].Value = model.PRIVETIXDriverState;
			parameters[4].Value = model.DeviceID;
			return parameters;
		}
	}
}
