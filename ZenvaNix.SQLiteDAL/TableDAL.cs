/*
 * Base for single-table data access classes. Each subclass passes its table name, integer key
 * column and default ORDER BY list, and the methods here join those into SQL text while binding
 * caller values as parameters. GetRow is the shared single-row lookup that subclasses map into
 * models, and the filters of GetList, GetRecordCount and GetListByPage pass through
 * DALHelper.Where.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Data;
	using System.Data.SQLite;

	using ZenvaNix.DBUtility;

	/// <summary>
	/// 单表数据访问类共用的方法：表名、整数主键与列表的默认排序由子类给出
	/// </summary>
	public abstract class TableDAL
	{
		/// <summary>
		/// Set once by the constructor and inserted into SQL as text rather than bound as
		/// parameters.
		/// </summary>
		private readonly string table;
		private readonly string key;
		private readonly string orderby;

		protected TableDAL(string table, string key, string orderby)
		{
			this.table = table;
			this.key = key;
			this.orderby = orderby;
		}

		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId()
		{
			// Returns max+1 as the next ID, so keys 1 to 7 give 8; a null result from GetSingle
			// maps to 1.
			object obj = DbHelperSQLite.GetSingle(DbHelperSQLite.connectionStringClientinfo, "select max(" + key + ")+1 from " + table);
			return obj == null ? 1 : Convert.ToInt32(obj);
		}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(int id)
		{
			return GetRow(id) != null;
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int id)
		{
			return DALHelper.Execute("delete from " + table + " where " + key + "=@key", new SQLiteParameter("@key", DbType.Int32) { Value = id });
		}

		/// <summary>
		/// 批量删除数据，idlist 如 "1,2,3"
		/// </summary>
		public bool DeleteList(string idlist)
		{
			return DALHelper.DeleteList(table, key, idlist);
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string strWhere)
		{
			// The order here is the subclass default, for example "CatSortNO,CatID" for
			// SoftCategory.
			return DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select * FROM " + table + DALHelper.Where(strWhere) + " order by " + orderby);
		}

		/// <summary>
		/// 获得记录总数
		/// </summary>
		public int GetRecordCount(string strWhere)
		{
			object obj = DbHelperSQLite.GetSingle(DbHelperSQLite.connectionStringClientinfo, "select count(1) FROM " + table + DALHelper.Where(strWhere));
			return obj == null ? 0 : Convert.ToInt32(obj);
		}

		/// <summary>
		/// 按行号取 startIndex 到 endIndex 的记录（从1起，含两端），未给排序时按主键倒序
		/// </summary>
		public DataSet GetListByPage(string strWhere, string orderby, int startIndex, int endIndex)
		{
			// A blank orderby falls back to the key in descending order; otherwise "T." is
			// prefixed to the text as a whole, so "Title desc" becomes "T.Title desc".
			string order = string.IsNullOrEmpty(orderby) || orderby.Trim().Length == 0 ? "T." + key + " desc" : "T." + orderby;
			// Rows are numbered after the filter and BETWEEN includes both ends, so startIndex 11
			// and endIndex 20 return the second page of 10.
			string sql = "SELECT * FROM ( SELECT ROW_NUMBER() OVER (order by " + order + ") AS Row, T.* from " + table + " T "
				+ DALHelper.Where(strWhere) + " ) TT WHERE TT.Row between @startIndex and @endIndex";
			return DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, sql,
				new SQLiteParameter("@startIndex", DbType.Int32) { Value = startIndex },
				new SQLiteParameter("@endIndex", DbType.Int32) { Value = endIndex });
		}

		/// <summary>
		/// 按主键取一行，没有时为 null
		/// </summary>
		protected DataRow GetRow(int id)
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select * from " + table + " where " + key + "=@key",
				new SQLiteParameter("@key", DbType.Int32) { Value = id });
			// Only the first matching row is returned.
			return ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
		}
	}
}
