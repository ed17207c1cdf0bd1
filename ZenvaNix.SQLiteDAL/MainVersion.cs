/*
 * Reads and writes the UpdateTime value of the MainVersion table, which holds one row, through the
 * Clientinfo connection.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Data;
	using System.Data.SQLite;

	using ZenvaNix.IDAL;
	using ZenvaNix.DBUtility;

	/// <summary>
	/// 数据访问类:MainVersion，表中只有一行
	/// </summary>
	public class MainVersion:IMainVersion
	{
		public MainVersion()
		{}

		public bool Update(string UpdateTime)
		{
			// The statement has no WHERE clause, so it rewrites UpdateTime on every row of the
			// table.
			return DALHelper.Execute("update MainVersion set UpdateTime=@UpdateTime", new SQLiteParameter("@UpdateTime", DbType.String) { Value = UpdateTime });
		}

		public ZenvaNix.Model.MainVersion GetModel()
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select UpdateTime from MainVersion limit 1");
			// An empty table yields null rather than a model.
			if (ds.Tables[0].Rows.Count == 0)
			{
				return null;
			}
			ZenvaNix.Model.MainVersion model = new ZenvaNix.Model.MainVersion();
			model.UpdateTime = ds.Tables[0].Rows[0]["UpdateTime"].ToString();
			return model;
		}
	}
}
