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
	public class Devices:IDevices
	{
		public Devices()
		{}

		public int GetMaxId()
		{
			return DALHelper.GetMaxId("Devices", "DeviceID");
		}

		public bool Exists(int DeviceID)
		{
			return DALHelper.Exists("Devices", "DeviceID=@DeviceID", new SQLiteParameter("@DeviceID", DbType.Int32) { Value = DeviceID });
		}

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

		public bool Delete(int DeviceID)
		{
			return DALHelper.Execute("delete from Devices where DeviceID=@DeviceID", new SQLiteParameter("@DeviceID", DbType.Int32) { Value = DeviceID });
		}

		public bool DeleteList(string DeviceIDlist)
		{
			return DALHelper.DeleteList("Devices", "DeviceID", DeviceIDlist);
		}

		public ZenvaNix.Model.Devices GetModel(int DeviceID)
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select * from Devices where DeviceID=@DeviceID",
				new SQLiteParameter("@DeviceID", DbType.Int32) { Value = DeviceID });
			if (ds.Tables[0].Rows.Count == 0)
			{
				return null;
			}
			DataRow row = ds.Tables[0].Rows[0];
			ZenvaNix.Model.Devices model = new ZenvaNix.Model.Devices();
			model.DeviceID = int.Parse(row["DeviceID"].ToString());
			model.HwIDhash = row["HwIDhash"].ToString();
			model.DeviceClass = row["DeviceClass"].ToString();
			model.DeviceDesc = row["DeviceDesc"].ToString();
			if (row["PRIVETIXDriverState"].ToString() != "")
			{
				model.PRIVETIXDriverState = int.Parse(row["PRIVETIXDriverState"].ToString());
			}
			return model;
		}

		public DataSet GetList(string strWhere)
		{
			return DALHelper.GetList("Devices", strWhere, "DeviceID");
		}

		public int GetRecordCount(string strWhere)
		{
			return DALHelper.GetRecordCount("Devices", strWhere);
		}

		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			return DALHelper.GetListByPage("Devices", "DeviceID", strWhere, orderby, startIndex, endIndex);
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.Devices model)
		{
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
