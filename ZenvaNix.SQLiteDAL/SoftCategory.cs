/*
 * Data access for software categories. Inherited TableDAL members work on CatID with default order
 * CatSortNO then CatID, while Add and the Update overloads write the whole row, only the name, or
 * only the sort number. GetModel and GetListPager both build models through ModelMap, and
 * UpdateSortNo hands reordering to DALHelper.SwapSortNo over the whole table.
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
	/// 数据访问类:SoftCategory
	/// </summary>
	public class SoftCategory:TableDAL, ISoftCategory
	{
		public SoftCategory()
			: base("SoftCategory", "CatID", "CatSortNO,CatID")
		{}

		public int Add(ZenvaNix.Model.SoftCategory model)
		{
			return DALHelper.Insert("insert into SoftCategory(CatName,CatSortNO) values (@CatName,@CatSortNO)", Parameters(model));
		}

		public bool Update(ZenvaNix.Model.SoftCategory model)
		{
			return DALHelper.Execute("update SoftCategory set CatName=@CatName,CatSortNO=@CatSortNO where CatID=@CatID", Parameters(model));
		}

		public bool Update(int id, string name)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@CatName", DbType.String) { Value = name },
					new SQLiteParameter("@CatID", DbType.Int32) { Value = id }};
			return DALHelper.Execute("update SoftCategory set CatName=@CatName where CatID=@CatID", parameters);
		}

		public bool Update(int id, int orderno)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@CatSortNO", DbType.Int32) { Value = orderno },
					new SQLiteParameter("@CatID", DbType.Int32) { Value = id }};
			return DALHelper.Execute("update SoftCategory set CatSortNO=@CatSortNO where CatID=@CatID", parameters);
		}

		public ZenvaNix.Model.SoftCategory GetModel(int CatID)
		{
			DataRow row = GetRow(CatID);
			// The row from GetRow still belongs to its DataTable, and GetRow returns that table's
			// first row, so entry 0 of ModelMap's result is the requested category.
			return row == null ? null : ModelMap(row.Table)[0];
		}

		public List<ZenvaNix.Model.SoftCategory> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			// Category columns are wrapped as subquery T so that strWhere and the order
			// "T.CatSortNO,T.CatID" can refer to T; totalCount is filled by DALHelper.
			DataTable dt = DALHelper.GetListPager("SELECT T.* FROM (SELECT CatID,CatName,CatSortNO FROM SoftCategory) AS T ", "T.CatSortNO,T.CatID",
				PageSize, PageIndex, strWhere, out totalCount);
			return ModelMap(dt);
		}

		public bool UpdateSortNo(int CatID, bool decrease)
		{
			// Passing null as the group condition means a category changes places among all
			// categories; decrease is passed through unchanged to pick the direction.
			return DALHelper.SwapSortNo("SoftCategory", "CatSortNO", "CatID=@CatID", null, decrease, new SQLiteParameter("@CatID", DbType.Int32) { Value = CatID });
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.SoftCategory model)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@CatName", DbType.String),
					new SQLiteParameter("@CatSortNO", DbType.Int32),
					new SQLiteParameter("@CatID", DbType.Int32)};
			parameters[0].Value = model.CatName;
			// A null CatSortNO is stored as DBNull, which ModelMap later reads back as an empty
			// string and leaves unset.
			parameters[1].Value = model.CatSortNO.HasValue ? (object)model.CatSortNO.Value : DBNull.Value;
			parameters[2].Value = model.CatID;
			return parameters;
		}

		private static List<ZenvaNix.Model.SoftCategory> ModelMap(DataTable dt)
		{
			List<ZenvaNix.Model.SoftCategory> list = new List<ZenvaNix.Model.SoftCategory>();
			foreach (DataRow row in dt.Rows)
			{
				ZenvaNix.Model.SoftCategory model = new ZenvaNix.Model.SoftCategory();
				model.CatID = int.Parse(row["CatID"].ToString());
				model.CatName = row["CatName"].ToString();
				// Skipping the empty string keeps CatSortNO null for NULL columns instead of
				// letting int.Parse throw.
				if (row["CatSortNO"].ToString() != "")
				{
					model.CatSortNO = int.Parse(row["CatSortNO"].ToString());
				}
				list.Add(model);
			}
			return list;
		}
	}
}
