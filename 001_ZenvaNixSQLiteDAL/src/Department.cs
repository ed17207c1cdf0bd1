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
	/// 数据访问类:Department
	/// </summary>
	public class Department:IDepartment
	{
		public Department()
		{}

		public int GetMaxId()
		{
			return DALHelper.GetMaxId("Department", "DptID");
		}

		public bool Exists(int DptID)
		{
			return DALHelper.Exists("Department", "DptID=@DptID", new SQLiteParameter("@DptID", DbType.Int32) { Value = DptID });
		}

		public int Add(ZenvaNix.Model.Department model)
		{
			return DALHelper.Insert("insert into Department(DptName) values (@DptName)", new SQLiteParameter("@DptName", DbType.String) { Value = model.DptName });
		}

		public bool Update(ZenvaNix.Model.Department model)
		{
			return Update(model.DptID, model.DptName);
		}

		public bool Update(int id, string name)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@DptName", DbType.String),
					new SQLiteParameter("@DptID", DbType.Int32)};
			parameters[0].Value = name;
			parameters[1].Value = id;
			return DALHelper.Execute("update Department set DptName=@DptName where DptID=@DptID", parameters);
		}

		public bool Delete(int DptID)
		{
			return DALHelper.Execute("delete from Department where DptID=@DptID", new SQLiteParameter("@DptID", DbType.Int32) { Value = DptID });
		}

		public bool DeleteList(string DptIDlist)
		{
			return DALHelper.DeleteList("Department", "DptID", DptIDlist);
		}

		public ZenvaNix.Model.Department GetModel(int DptID)
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select DptID,DptName from Department where DptID=@DptID",
				new SQLiteParameter("@DptID", DbType.Int32) { Value = DptID });
			List<ZenvaNix.Model.Department> list = ModelMap(ds.Tables[0]);
			return list.Count > 0 ? list[0] : null;
		}

		public DataSet GetList(string strWhere)
		{
			return DALHelper.GetList("Department", strWhere, "DptID");
		}

		public int GetRecordCount(string strWhere)
		{
			return DALHelper.GetRecordCount("Department", strWhere);
		}

		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			return DALHelper.GetListByPage("Department", "DptID", strWhere, orderby, startIndex, endIndex);
		}

		public List<ZenvaNix.Model.Department> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			DataTable dt = DALHelper.GetListPager("SELECT T.* FROM (SELECT DptID,DptName FROM Department) AS T ", "T.DptID", PageSize, PageIndex, strWhere, out totalCount);
			return ModelMap(dt);
		}

		private static List<ZenvaNix.Model.Department> ModelMap(DataTable dt)
		{
			List<ZenvaNix.Model.Department> list = new List<ZenvaNix.Model.Department>();
			foreach (DataRow row in dt.Rows)
			{
				ZenvaNix.Model.Department model = new ZenvaNix.Model.Department();
				model.DptID = int.Parse(row["DptID"].ToString());
				model.DptName = row["DptName"].ToString();
				list.Add(model);
			}
			return list;
		}
	}
}
