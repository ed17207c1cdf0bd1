/*
 * Manages links between software and categories, with each row identified by the pair CatID and
 * SoftID. The inherited single-key TableDAL members such as Exists(int), Delete(int) and
 * DeleteList act on SoftID alone, so they touch a program's links in every category. The
 * two-argument methods here bind both keys through Keys. The sort number lives on the link, so a
 * program can hold a different position in each category.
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
	/// 数据访问类:SoftRelCategory，软件与分类的关联；单键的共用方法以 SoftID 为键
	/// </summary>
	public class SoftRelCategory:TableDAL, ISoftRelCategory
	{
		/// <summary>
		/// The default list order groups by category, then by the link's sort number, then by
		/// software ID.
		/// </summary>
		public SoftRelCategory()
			: base("SoftRelCategory", "SoftID", "CatID,SortNO,SoftID")
		{}

		public bool Exists(int CatID, int SoftID)
		{
			// Existence is tested by loading the pair's row through GetModel.
			return GetModel(CatID, SoftID) != null;
		}

		public bool Add(ZenvaNix.Model.SoftRelCategory model)
		{
			// Uses Execute rather than Insert and returns bool, because the link is identified by
			// the two IDs the caller already supplies.
			return DALHelper.Execute("insert into SoftRelCategory(CatID,SoftID,SortNO) values (@CatID,@SoftID,@SortNO)", Parameters(model));
		}

		public bool Update(ZenvaNix.Model.SoftRelCategory model)
		{
			return DALHelper.Execute("update SoftRelCategory set SortNO=@SortNO where CatID=@CatID and SoftID=@SoftID", Parameters(model));
		}

		/// <summary>
		/// Update(model) writes SortNO only, so CatID and SoftID serve purely to pick the row.
		/// </summary>
		public bool Update(int catid, int sid, int orderno)
		{
			ZenvaNix.Model.SoftRelCategory model = new ZenvaNix.Model.SoftRelCategory();
			model.CatID = catid;
			model.SoftID = sid;
			model.SortNO = orderno;
			return Update(model);
		}

		public bool Delete(int CatID, int SoftID)
		{
			return DALHelper.Execute("delete from SoftRelCategory where CatID=@CatID and SoftID=@SoftID", Keys(CatID, SoftID));
		}

		public bool DeleteByCategory(int CatID)
		{
			return DALHelper.Execute("delete from SoftRelCategory where CatID=@CatID", new SQLiteParameter("@CatID", DbType.Int32) { Value = CatID });
		}

		public bool DeleteBySoftware(int SoftID)
		{
			// The inherited Delete(int) keys on SoftID, so this removes the program from all of
			// its categories.
			return Delete(SoftID);
		}

		public bool DeleteByCategoryList(string CatIDList)
		{
			// Calls DALHelper.DeleteList with CatID as the column, because the inherited
			// DeleteList is fixed to the SoftID key.
			return DALHelper.DeleteList("SoftRelCategory", "CatID", CatIDList);
		}

		public bool DeleteBySoftwareList(string SoftIDList)
		{
			return DeleteList(SoftIDList);
		}

		public ZenvaNix.Model.SoftRelCategory GetModel(int CatID, int SoftID)
		{
			// Filters on both columns instead of using GetRow, which knows only SoftID.
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select * from SoftRelCategory where CatID=@CatID and SoftID=@SoftID",
				Keys(CatID, SoftID));
			if (ds.Tables[0].Rows.Count == 0)
			{
				return null;
			}
			DataRow row = ds.Tables[0].Rows[0];
			ZenvaNix.Model.SoftRelCategory model = new ZenvaNix.Model.SoftRelCategory();
			model.CatID = int.Parse(row["CatID"].ToString());
			model.SoftID = int.Parse(row["SoftID"].ToString());
			if (row["SortNO"].ToString() != "")
			{
				model.SortNO = int.Parse(row["SortNO"].ToString());
			}
			return model;
		}

		/// <summary>
		/// 在同一分类内移动
		/// </summary>
		public bool UpdateSortNo(int CatID, int SoftID, bool decrease)
		{
			// "SoftID=@SoftID" selects the row that moves and "CatID=@CatID" confines the swap to
			// that category's links; Keys supplies both parameters.
			return DALHelper.SwapSortNo("SoftRelCategory", "SortNO", "SoftID=@SoftID", "CatID=@CatID", decrease, Keys(CatID, SoftID));
		}

		private static SQLiteParameter[] Keys(int CatID, int SoftID)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@CatID", DbType.Int32) { Value = CatID },
					new SQLiteParameter("@SoftID", DbType.Int32) { Value = SoftID }};
			return parameters;
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.SoftRelCategory model)
		{
			// A null SortNO becomes DBNull, which GetModel reads back as an empty string and
			// leaves unset.
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@CatID", DbType.Int32) { Value = model.CatID },
					new SQLiteParameter("@SoftID", DbType.Int32) { Value = model.SoftID },
					new SQLiteParameter("@SortNO", DbType.Int32) { Value = model.SortNO.HasValue ? (object)model.SortNO.Value : DBNull.Value }};
			return parameters;
		}
	}
}
