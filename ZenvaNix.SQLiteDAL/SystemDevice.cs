/*
 * Read-only terminal reports. PrepareTableSqlPager builds one derived table that joins
 * SystemSoftInfo with Department and computes CpuDesc, MemsizeGB and DSCount from each terminal's
 * ClientDevices rows for its current UpdateVer. GetListPager pages that table by ClientID and maps
 * the rows to models. GetSummaryDesc wraps the same SQL to count all terminals and those with
 * DSCount above zero, so both views apply one rule.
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
	/// 数据访问类:SystemDevice，每台终端一行
	/// </summary>
	public class SystemDevice:ISystemDevice
	{
		public SystemDevice()
		{}

		public List<ZenvaNix.Model.SystemDevice> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
		{
			// Pages are ordered by ClientID.
			DataTable dt = DALHelper.GetListPager(PrepareTableSqlPager(), "T.ClientID", PageSize, PageIndex, strWhere, out totalCount);
			List<ZenvaNix.Model.SystemDevice> list = new List<ZenvaNix.Model.SystemDevice>();
			foreach (DataRow row in dt.Rows)
			{
				ZenvaNix.Model.SystemDevice model = new ZenvaNix.Model.SystemDevice();
				model.ClientID = int.Parse(row["ClientID"].ToString());
				model.Username = row["Username"].ToString();
				model.IP = row["IP"].ToString();
				model.Computer = row["Computer"].ToString();
				model.CpuDesc = row["CpuDesc"].ToString();
				model.MemsizeGB = row["MemsizeGB"].ToString();
				// UpdateVer can be NULL for a terminal, in which case it stays at the model
				// default.
				if (row["UpdateVer"].ToString() != "")
				{
					model.UpdateVer = long.Parse(row["UpdateVer"].ToString());
				}
				// DSCount and DptID are parsed without an empty check because the SQL always
				// yields a number for them, from count(1) and ifnull(...,0).
				model.DSCount = int.Parse(row["DSCount"].ToString());
				model.EmployeeName = row["EmployeeName"].ToString();
				model.DptID = int.Parse(row["DptID"].ToString());
				model.DptName = row["DptName"].ToString();
				list.Add(model);
			}
			return list;
		}

		/// <summary>
		/// 终端总数与驱动异常（DSCount 大于0）的终端数
		/// </summary>
		public void GetSummaryDesc(out int totalCount, out int abnormalCount)
		{
			StringBuilder strSql = new StringBuilder();
			// An aggregate query always returns one row, so Rows[0] exists even with no terminals;
			// ifnull turns the sum over an empty set into 0, and both counts then read 0.
			strSql.Append("SELECT count(1) as TotalCount, ifnull(sum(case when TT.DSCount>0 then 1 else 0 end),0) as AbnormalCount FROM (");
			strSql.Append(PrepareTableSqlPager());
			strSql.Append(") as TT");
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, strSql.ToString());
			totalCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalCount"]);
			abnormalCount = Convert.ToInt32(ds.Tables[0].Rows[0]["AbnormalCount"]);
		}

		/// <summary>
		/// 终端及其部门；CpuDesc 为当前版本（UpdateVer）中处理器类设备的描述，MemsizeGB 由 iMemsize（MB）换算，
		/// DSCount 为当前版本中 DriverState 既非0也非22的设备数，与 SystemDeviceDetail.DriverStateDesc 的正常判断一致
		/// </summary>
		private static string PrepareTableSqlPager()
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT T.* FROM (");
			strSql.Append("SELECT ssi.ClientID,ssi.Username,ssi.IP,ssi.Computer,ssi.UpdateVer,ssi.EmployeeName,ifnull(ssi.DptID,0) as DptID,dp.DptName,");
			// Dividing by 1024.0 forces real division before printf rounds to one decimal:
			// iMemsize 8192 gives 8.0, and 3000 gives 2.9 from 2.93.
			strSql.Append(" printf('%.1f',ifnull(ssi.iMemsize,0)/1024.0) as MemsizeGB,");
			strSql.Append(" (SELECT d.DeviceDesc FROM ClientDevices as cd INNER JOIN Devices as d ON cd.DeviceID=d.DeviceID");
			// Looks only at rows of the terminal's current UpdateVer whose device has the fixed
			// DeviceClass GUID. LIMIT 1 keeps the scalar subquery to one description, and when no
			// such device exists CpuDesc is NULL and maps to an empty string.
			strSql.Append("  WHERE cd.ClientID=ssi.ClientID AND cd.UpdateTime=ssi.UpdateVer AND d.DeviceClass='{50127DC3-0F36-415E-A6CC-4CB3BE910B65}' LIMIT 1) as CpuDesc,");
			strSql.Append(" (SELECT count(1) FROM ClientDevices as cd");
			// Rows from other UpdateTime snapshots are ignored, and a NULL DriverState is treated
			// as 0, so it is not counted.
			strSql.Append("  WHERE cd.ClientID=ssi.ClientID AND cd.UpdateTime=ssi.UpdateVer AND ifnull(cd.DriverState,0) NOT IN (0,22)) as DSCount");
			strSql.Append(" FROM SystemSoftInfo as ssi ");
			// The LEFT JOIN keeps terminals whose DptID has no Department row; their DptName is
			// then NULL and maps to an empty string.
			strSql.Append(" LEFT JOIN Department as dp ");
			strSql.Append(" ON ssi.DptID=dp.DptID ");
			strSql.Append(") AS T ");
			return strSql.ToString();
		}
	}
}
