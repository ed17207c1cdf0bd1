/*
 * Shared SQL building and execution for the SQLite data-access classes; every query uses the
 * client-info connection. Filters pass through Where, which both the pager and the sort swap
 * reuse. ID lists become numbered bound parameters, while table, column and order names are joined
 * into the text. Each query opens its own connection, so the pager's count and page, or the swap's
 * read and write, run as separate steps.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Text;
	using System.Data;
	using System.Data.SQLite;
	using System.Collections.Generic;

	using ZenvaNix.DBUtility;

	/// <summary>
	/// 各数据访问类共用的语句：条件、执行、插入、分页、ID列表、排序移动
	/// </summary>
	internal static class DALHelper
	{
		/// <summary>
		/// 条件为空时不加 WHERE，已以 where 开头的条件原样使用
		/// </summary>
		public static string Where(string strWhere)
		{
			if (string.IsNullOrEmpty(strWhere) || strWhere.Trim().Length == 0)
			{
				return string.Empty;
			}
			// "a=1" becomes " WHERE a=1 ", while "  where a=1" is kept as it is, with spaces added
			// around it.
			if (strWhere.Trim().ToLower().StartsWith("where"))
			{
				return " " + strWhere + " ";
			}
			return " WHERE " + strWhere + " ";
		}

		public static bool Execute(string sql, params SQLiteParameter[] parameters)
		{
			// True when at least one row changed; no matching row gives false.
			return DbHelperSQLite.ExecuteSql(DbHelperSQLite.connectionStringClientinfo, sql, parameters) > 0;
		}

		/// <summary>
		/// 执行插入并返回新行的ID
		/// </summary>
		public static int Insert(string sql, params SQLiteParameter[] parameters)
		{
			// The select runs on the same connection right after the insert, so it reads that
			// insert's rowid.
			object obj = DbHelperSQLite.GetSingle(DbHelperSQLite.connectionStringClientinfo, sql + ";select last_insert_rowid();", parameters);
			return obj == null ? 0 : Convert.ToInt32(obj);
		}

		/// <summary>
		/// 分页：innersql 为 "SELECT T.* FROM (...) AS T"，strWhere 过滤别名 T，PageIndex 从0起，totalCount 为全部匹配数
		/// </summary>
		public static DataTable GetListPager(string innersql, string orderby, int PageSize, int PageIndex, string strWhere, out int totalCount, params SQLiteParameter[] parameters)
		{
			string sql = innersql + Where(strWhere);
			// The count wraps the filtered query as subquery TT, so totalCount ignores paging.
			object obj = DbHelperSQLite.GetSingle(DbHelperSQLite.connectionStringClientinfo, "select count(1) FROM (" + sql + ") as TT", parameters);
			totalCount = obj == null ? 0 : Convert.ToInt32(obj);
			// PageIndex starts at 0: PageSize 10 with PageIndex 2 gives LIMIT 10 OFFSET 20, which
			// is rows 21 to 30.
			sql += " ORDER BY " + orderby + string.Format(" LIMIT {0} OFFSET {1} ", PageSize, PageIndex * PageSize);
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, sql, parameters);
			return ds.Tables[0];
		}

		/// <summary>
		/// 把 "1,2,3" 转为参数占位 "@id0,@id1,@id2"；没有有效ID时返回 null
		/// </summary>
		public static string InList(string idlist, out SQLiteParameter[] parameters)
		{
			List<SQLiteParameter> list = new List<SQLiteParameter>();
			foreach (string item in (idlist ?? "").Split(','))
			{
				int id;
				// Spaces and single quotes are trimmed and non-integers are skipped, so "3, '7',x"
				// yields @id0=3 and @id1=7; duplicates are kept.
				if (int.TryParse(item.Trim().Trim('\''), out id))
				{
					SQLiteParameter p = new SQLiteParameter("@id" + list.Count, DbType.Int32);
					p.Value = id;
					list.Add(p);
				}
			}
			parameters = list.ToArray();
			if (list.Count == 0)
			{
				return null;
			}
			string[] names = new string[list.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = list[i].ParameterName;
			}
			return string.Join(",", names);
		}

		/// <summary>
		/// 删除 key 在列表中的行
		/// </summary>
		public static bool DeleteList(string table, string key, string idlist)
		{
			SQLiteParameter[] parameters;
			string names = InList(idlist, out parameters);
			if (names == null)
			{
				return false;
			}
			return Execute("delete from " + table + " where " + key + " in (" + names + ")", parameters);
		}

		/// <summary>
		/// 组内按 (排序号, rowid) 排列，与前一行（decrease 为真）或后一行交换排序号；排序号相同时拉开一位
		/// </summary>
		public static bool SwapSortNo(string table, string sortColumn, string keyWhere, string groupWhere, bool decrease, params SQLiteParameter[] parameters)
		{
			// IsKey is keyWhere evaluated for each row, NULL sort numbers count as 0, and rowid
			// breaks ties so the order is stable.
			DataTable dt = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select rowid as RID, ifnull(" + sortColumn + ",0) as SNO, ("
				+ keyWhere + ") as IsKey from " + table + Where(groupWhere) + " order by SNO, RID", parameters).Tables[0];
			int i = 0;
			while (i < dt.Rows.Count && Convert.ToInt32(dt.Rows[i]["IsKey"]) == 0)
			{
				i++;
			}
			int j = decrease ? i - 1 : i + 1;
			// Fails when no row matches keyWhere, or when the row is already first (decrease) or
			// last.
			if (i == dt.Rows.Count || j < 0 || j >= dt.Rows.Count)
			{
				return false;
			}
			long sno = Convert.ToInt64(dt.Rows[i]["SNO"]);
			long other = Convert.ToInt64(dt.Rows[j]["SNO"]);
			if (other == sno)
			{
				// Equal numbers would make the swap change nothing, so the key row gets one less
				// or one more. Two rows at 5 with decrease leave the key row at 4 and its neighbor
				// at 5, while unequal values such as 7 and 3 are simply exchanged.
				other = decrease ? sno - 1 : sno + 1;
			}
			string sql = "update " + table + " set " + sortColumn + "=@A where rowid=@B;update " + table + " set " + sortColumn + "=@C where rowid=@D";
			return Execute(sql, new SQLiteParameter("@A", other), new SQLiteParameter("@B", dt.Rows[i]["RID"]),
				new SQLiteParameter("@C", sno), new SQLiteParameter("@D", dt.Rows[j]["RID"]));
		}
	}
}
