/*
 * SQLite access for departments. Add and both Update overloads each run a single bound statement,
 * and GetModel and GetListPager share ModelMap to turn rows into models; the remaining interface
 * members are inherited from TableDAL.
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
	/// 数据访问类:Department
	/// </summary>
	public class Department:TableDAL, IDepartment
	{
		public Department()
			: base("Department", "DptID", "DptID")
		{}

		public int Add(ZenvaNix.Model.Department model)
		{
			return DALHelper.Insert("insert into Department(DptName) values (@DptName)", new SQLiteParameter("@DptName", DbType.String) { Value = model.DptName });
		}

		public bool Update(ZenvaNix.Model.Department model)
		{
			// The model overload only forwards, so DptName is the only column an update changes.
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

		public ZenvaNix.Model.Department GetModel(int DptID)
		{
			DataRow row = GetRow(DptID);
			// Maps every row of the table that holds the returned row and keeps the first entry.
			return row == null ? null : ModelMap(row.Table)[0];
		}

		public List<ZenvaNix.Model.Department> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			// Filters in strWhere must name columns through the alias T, and pages are ordered by
			// DptID.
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
