/*
 * Lists devices whose PRIVETIXDriverState is below zero, one row per hardware ID, numbered by
 * SEQNO. PrepareTableSql builds the numbered derived table. GetListPager pages it, GetList returns
 * all of it in SEQNO order, and both map rows through ModelMap.
 */
namespace ZenvaNix.SQLiteDAL
{
	using System;
	using System.Text;
	using System.Data;
	using System.Collections.Generic;

	using ZenvaNix.IDAL;
	using ZenvaNix.DBUtility;

	/// <summary>
	/// 数据访问类:SystemDeviceNonPRIVETIX。规则：Devices.PRIVETIXDriverState 小于0的设备（与 DriverState 相同，负值表示无驱动）
	/// 即驱动库中没有驱动的设备，每个硬件ID（DeviceHwIDs）一行，SEQNO 为按 DeviceID、HwID 排列的序号（从1起）
	/// </summary>
	public class SystemDeviceNonPRIVETIX:ISystemDeviceNonPRIVETIX
	{
		public SystemDeviceNonPRIVETIX()
		{}

		public List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			return ModelMap(DALHelper.GetListPager(PrepareTableSql(), "T.SEQNO", PageSize, PageIndex, strWhere, out totalCount));
		}

		public List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> GetList()
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, PrepareTableSql() + " ORDER BY T.SEQNO");
			return ModelMap(ds.Tables[0]);
		}

		private static string PrepareTableSql()
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT T.* FROM (");
			// The numbering happens inside the subquery, so each SEQNO is fixed by DeviceID and
			// HwID order rather than by the outer paging.
			strSql.Append("SELECT ROW_NUMBER() OVER (ORDER BY d.DeviceID,h.HwID) as SEQNO,d.DeviceID,d.DeviceDesc,h.HwID ");
			strSql.Append(" FROM Devices as d ");
			// The LEFT JOIN keeps a device that has no DeviceHwIDs row; it appears once with HwID
			// NULL, which maps to an empty string.
			strSql.Append(" LEFT JOIN DeviceHwIDs as h ON d.DeviceID=h.DeviceID ");
			// A NULL state counts as 0 and is therefore left out.
			strSql.Append(" WHERE ifnull(d.PRIVETIXDriverState,0)<0 ");
			strSql.Append(") AS T ");
			return strSql.ToString();
		}

		private static List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> ModelMap(DataTable dt)
		{
			List<ZenvaNix.Model.SystemDeviceNonPRIVETIX> list = new List<ZenvaNix.Model.SystemDeviceNonPRIVETIX>();
			foreach (DataRow row in dt.Rows)
			{
				ZenvaNix.Model.SystemDeviceNonPRIVETIX model = new ZenvaNix.Model.SystemDeviceNonPRIVETIX();
				model.SEQNO = int.Parse(row["SEQNO"].ToString());
				model.DeviceID = int.Parse(row["DeviceID"].ToString());
				model.DeviceDesc = row["DeviceDesc"].ToString();
				model.HwID = row["HwID"].ToString();
				list.Add(model);
			}
			return list;
		}
	}
}
