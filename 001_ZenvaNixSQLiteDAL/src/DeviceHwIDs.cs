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
	public class DeviceHwIDs:IDeviceHwIDs
	{
		public DeviceHwIDs()
		{}

		public int GetMaxId()
		{
			return DALHelper.GetMaxId("DeviceHwIDs", "ID");
		}

		public bool Exists(int ID)
		{
			return DALHelper.Exists("DeviceHwIDs", "ID=@ID", new SQLiteParameter("@ID", DbType.Int32) { Value = ID });
		}

		public int Add(ZenvaNix.Model.DeviceHwIDs model)
		{
			return DALHelper.Insert("insert into DeviceHwIDs(DeviceID,HwID) values (@DeviceID,@HwID)", Parameters(model));
		}

		public bool Update(ZenvaNix.Model.DeviceHwIDs model)
		{
			return DALHelper.Execute("update DeviceHwIDs set DeviceID=@DeviceID,HwID=@HwID where ID=@ID", Parameters(model));
		}

		public bool Delete(int ID)
		{
			return DALHelper.Execute("delete from DeviceHwIDs where ID=@ID", new SQLiteParameter("@ID", DbType.Int32) { Value = ID });
		}

		public bool DeleteList(string IDlist)
		{
			return DALHelper.DeleteList("DeviceHwIDs", "ID", IDlist);
		}

		public ZenvaNix.Model.DeviceHwIDs GetModel(int ID)
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select * from DeviceHwIDs where ID=@ID",
				new SQLiteParameter("@ID", DbType.Int32) { Value = ID });
			if (ds.Tables[0].Rows.Count == 0)
			{
				return null;
			}
			DataRow row = ds.Tables[0].Rows[0];
			ZenvaNix.Model.DeviceHwIDs model = new ZenvaNix.Model.DeviceHwIDs();
			model.ID = int.Parse(row["ID"].ToString());
			model.DeviceID = int.Parse(row["DeviceID"].ToString());
			model.HwID = row["HwID"].ToString();
			return model;
		}

		public DataSet GetList(string strWhere)
		{
			return DALHelper.GetList("DeviceHwIDs", strWhere, "ID");
		}

		public int GetRecordCount(string strWhere)
		{
			return DALHelper.GetRecordCount("DeviceHwIDs", strWhere);
		}

		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			return DALHelper.GetListByPage("DeviceHwIDs", "ID", strWhere, orderby, startIndex, endIndex);
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.DeviceHwIDs model)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@DeviceID", DbType.Int32),
					new SQLiteParameter("@HwID", DbType.String),
					new SQLiteParameter("@ID", DbType.Int32)};
			parameters[0].Value = model.DeviceID;
			parameters[1].Value = model.HwID;
			parameters[2].Value = model.ID;
			return parameters;
		}
	}
}
