/*
 * Data access for the Software table. The static Columns array fixes the column order, and Add and
 * Update turn it into positional placeholders @p0 to @p14. Parameters fills those placeholders
 * from the model in the same order and appends @ID last for Update's WHERE clause. Reads go
 * through ModelMap, whether the rows come from GetRow, a plain page, or a page restricted to one
 * category via SoftRelCategory.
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
	/// 数据访问类:Software
	/// </summary>
	public class Software:TableDAL, ISoftware
	{
		/// <summary>
		/// 除 ID 外的列，顺序与 Parameters 一致；Desc 是关键字，加引号
		/// </summary>
		private static readonly string[] Columns = { "Title", "\"Desc\"", "Process", "Version", "FVersion", "RDate", "Size", "Img", "Url", "Openlink",
			"Sign", "Info", "SMKey", "nLastUpdate", "SortNO" };

		public Software()
			: base("Software", "ID", "SortNO,ID")
		{}

		public int Add(ZenvaNix.Model.Software model)
		{
			StringBuilder strSql = new StringBuilder();
			// With 15 columns the loop appends "@p0,@p1,...,@p14", so placeholder i lines up with
			// Columns[i] and with values[i] in Parameters.
			strSql.Append("insert into Software(" + string.Join(",", Columns) + ") values (");
			for (int i = 0; i < Columns.Length; i++)
			{
				strSql.Append((i > 0 ? "," : "") + "@p" + i);
			}
			strSql.Append(")");
			return DALHelper.Insert(strSql.ToString(), Parameters(model));
		}

		public bool Update(ZenvaNix.Model.Software model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update Software set ");
			for (int i = 0; i < Columns.Length; i++)
			{
				// Produces pairs such as Title=@p0 and "Desc"=@p1 through SortNO=@p14; the quoted
				// Desc name passes through as written.
				strSql.Append((i > 0 ? "," : "") + Columns[i] + "=@p" + i);
			}
			strSql.Append(" where ID=@ID");
			return DALHelper.Execute(strSql.ToString(), Parameters(model));
		}

		public bool Update(int id, int sortno)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@SortNO", DbType.Int32) { Value = sortno },
					new SQLiteParameter("@ID", DbType.Int32) { Value = id }};
			return DALHelper.Execute("update Software set SortNO=@SortNO where ID=@ID", parameters);
		}

		public ZenvaNix.Model.Software GetModel(int ID)
		{
			DataRow row = GetRow(ID);
			// Entry 0 of ModelMap's result is the row GetRow returned, because GetRow returns the
			// first row of the table it maps.
			return row == null ? null : ModelMap(row.Table)[0];
		}

		public List<ZenvaNix.Model.Software> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			// SELECT * exposes every Software column, so ModelMap finds each field it reads.
			DataTable dt = DALHelper.GetListPager("SELECT T.* FROM (SELECT * FROM Software) AS T ", "T.SortNO,T.ID", PageSize, PageIndex, strWhere, out totalCount);
			return ModelMap(dt);
		}

		/// <summary>
		/// 只取与该分类关联的软件，按关联的排序号排列
		/// </summary>
		public List<ZenvaNix.Model.Software> GetListPagerByCatID(int PageSize, int PageIndex, int CatID, string strWhere, out int totalCount)
		{
			StringBuilder innersql = new StringBuilder();
			innersql.Append("SELECT T.* FROM (");
			// The link's SortNO is renamed RelSortNO so it does not clash with Software.SortNO
			// from s.*. Paging orders by RelSortNO, while ModelMap still reads the program's own
			// SortNO.
			innersql.Append("SELECT s.*,r.SortNO as RelSortNO FROM Software as s ");
			// Putting r.CatID=@CatID in the condition of an inner join drops every program not
			// linked to that category, just as a WHERE clause would.
			innersql.Append(" INNER JOIN SoftRelCategory as r ON s.ID=r.SoftID AND r.CatID=@CatID ");
			innersql.Append(") AS T ");
			// The @CatID parameter is forwarded to GetListPager so that the inner query can bind
			// it.
			DataTable dt = DALHelper.GetListPager(innersql.ToString(), "T.RelSortNO,T.ID", PageSize, PageIndex, strWhere, out totalCount,
				new SQLiteParameter("@CatID", DbType.Int32) { Value = CatID });
			return ModelMap(dt);
		}

		public bool UpdateSortNo(int ID, bool decrease)
		{
			// The null group condition makes the swap span the whole Software table, unlike the
			// per-category swap in SoftRelCategory.
			return DALHelper.SwapSortNo("Software", "SortNO", "ID=@ID", null, decrease, new SQLiteParameter("@ID", DbType.Int32) { Value = ID });
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.Software model)
		{
			object[] values = { model.Title, model.Desc, model.Process, model.Version, model.FVersion, model.RDate, model.Size, model.Img, model.Url,
				model.Openlink, model.Sign, model.Info, model.SMKey, model.nLastUpdate, model.SortNO };
			// One slot more than Columns holds the trailing @ID parameter.
			SQLiteParameter[] parameters = new SQLiteParameter[Columns.Length + 1];
			for (int i = 0; i < Columns.Length; i++)
			{
				// Null model values are sent as DBNull; no DbType is set, so the type comes from
				// the value.
				parameters[i] = new SQLiteParameter("@p" + i, values[i] ?? DBNull.Value);
			}
			parameters[Columns.Length] = new SQLiteParameter("@ID", DbType.Int32) { Value = model.ID };
			return parameters;
		}

		private static List<ZenvaNix.Model.Software> ModelMap(DataTable dt)
		{
			List<ZenvaNix.Model.Software> list = new List<ZenvaNix.Model.Software>();
			foreach (DataRow row in dt.Rows)
			{
				ZenvaNix.Model.Software model = new ZenvaNix.Model.Software();
				model.ID = int.Parse(row["ID"].ToString());
				model.Title = row["Title"].ToString();
				model.Desc = row["Desc"].ToString();
				model.Process = row["Process"].ToString();
				model.Version = row["Version"].ToString();
				model.FVersion = row["FVersion"].ToString();
				// An empty string means NULL, so RDate, and SortNO further down, stay unset
				// instead of letting int.Parse throw.
				if (row["RDate"].ToString() != "")
				{
					model.RDate = int.Parse(row["RDate"].ToString());
				}
				model.Size = row["Size"].ToString();
				model.Img = row["Img"].ToString();
				model.Url = row["Url"].ToString();
				model.Openlink = row["Openlink"].ToString();
				model.Sign = row["Sign"].ToString();
				model.Info = row["Info"].ToString();
				model.SMKey = row["SMKey"].ToString();
				model.nLastUpdate = row["nLastUpdate"].ToString();
				if (row["SortNO"].ToString() != "")
				{
					model.SortNO = int.Parse(row["SortNO"].ToString());
				}
				list.Add(model);
			}
			return list;
		}
	}
}
