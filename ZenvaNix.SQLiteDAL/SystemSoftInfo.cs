/*
 * Data access for per-client system information keyed by ClientID. Columns names the 19 non-key
 * columns, and each name doubles as its parameter name, so Add, Update and Parameters stay aligned
 * as long as the values array in Parameters keeps the same order. GetModel reads a row through
 * TableDAL.GetRow and turns empty numeric columns into 0 through ToInt.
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
	/// 数据访问类:SystemSoftInfo，每个客户端一行
	/// </summary>
	public class SystemSoftInfo:TableDAL, ISystemSoftInfo
	{
		/// <summary>
		/// 除 ClientID 外的列，顺序与 Parameters 一致
		/// </summary>
		private static readonly string[] Columns = { "PCID", "Computer", "OSVer", "DirectXVer", "IEVer", "IP", "Username", "iMemsize", "iHDDsize", "UpdateVer",
			"CPU_TEMPERATURE", "MainBoard_TEMPERATURE", "HDD_TEMPERATURE", "Display_TEMPERATURE", "CPUfan_TEMPERATURE", "AssetNo", "DptID", "EmployeeName", "Descriptions" };

		public SystemSoftInfo()
			: base("SystemSoftInfo", "ClientID", "ClientID")
		{}

		public int Add(ZenvaNix.Model.SystemSoftInfo model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("insert into SystemSoftInfo(" + string.Join(",", Columns) + ")");
			// The leading "@" covers the first name, so {"PCID","Computer",...} becomes
			// "@PCID,@Computer,...".
			strSql.Append(" values (@" + string.Join(",@", Columns) + ")");
			return DALHelper.Insert(strSql.ToString(), Parameters(model));
		}

		public bool Update(ZenvaNix.Model.SystemSoftInfo model)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("update SystemSoftInfo set ");
			for (int i = 0; i < Columns.Length; i++)
			{
				// Each column binds to the parameter of the same name, for example
				// Computer=@Computer.
				strSql.Append((i > 0 ? "," : "") + Columns[i] + "=@" + Columns[i]);
			}
			// ClientID is not in Columns, so it only selects the row and is never rewritten.
			strSql.Append(" where ClientID=@ClientID");
			return DALHelper.Execute(strSql.ToString(), Parameters(model));
		}

		public ZenvaNix.Model.SystemSoftInfo GetModel(int ClientID)
		{
			DataRow row = GetRow(ClientID);
			if (row == null)
			{
				return null;
			}
			ZenvaNix.Model.SystemSoftInfo model = new ZenvaNix.Model.SystemSoftInfo();
			model.ClientID = int.Parse(row["ClientID"].ToString());
			model.PCID = row["PCID"].ToString();
			model.Computer = row["Computer"].ToString();
			model.OSVer = row["OSVer"].ToString();
			model.DirectXVer = row["DirectXVer"].ToString();
			model.IEVer = row["IEVer"].ToString();
			model.IP = row["IP"].ToString();
			model.Username = row["Username"].ToString();
			model.iMemsize = ToInt(row["iMemsize"]);
			model.iHDDsize = ToInt(row["iHDDsize"]);
			// An empty (NULL) UpdateVer becomes 0; anything else is parsed as long.
			model.UpdateVer = row["UpdateVer"].ToString() == "" ? 0 : long.Parse(row["UpdateVer"].ToString());
			model.CPU_TEMPERATURE = ToInt(row["CPU_TEMPERATURE"]);
			model.MainBoard_TEMPERATURE = ToInt(row["MainBoard_TEMPERATURE"]);
			model.HDD_TEMPERATURE = ToInt(row["HDD_TEMPERATURE"]);
			model.Display_TEMPERATURE = ToInt(row["Display_TEMPERATURE"]);
			model.CPUfan_TEMPERATURE = ToInt(row["CPUfan_TEMPERATURE"]);
			model.AssetNo = row["AssetNo"].ToString();
			model.DptID = ToInt(row["DptID"]);
			model.EmployeeName = row["EmployeeName"].ToString();
			model.Descriptions = row["Descriptions"].ToString();
			return model;
		}

		private static int ToInt(object value)
		{
			// Returns 0 for null or for the empty string a NULL column yields; any other text goes
			// to int.Parse, which throws on non-numeric input.
			return value == null || value.ToString() == "" ? 0 : int.Parse(value.ToString());
		}

		private static SQLiteParameter[] Parameters(ZenvaNix.Model.SystemSoftInfo model)
		{
			object[] values = { model.PCID, model.Computer, model.OSVer, model.DirectXVer, model.IEVer, model.IP, model.Username, model.iMemsize, model.iHDDsize, model.UpdateVer,
				model.CPU_TEMPERATURE, model.MainBoard_TEMPERATURE, model.HDD_TEMPERATURE, model.Display_TEMPERATURE, model.CPUfan_TEMPERATURE, model.AssetNo, model.DptID,
				model.EmployeeName, model.Descriptions };
			SQLiteParameter[] parameters = new SQLiteParameter[Columns.Length + 1];
			for (int i = 0; i < Columns.Length; i++)
			{
				// The parameter name comes from Columns[i], so values[i] must sit at the same
				// index as its column.
				parameters[i] = new SQLiteParameter("@" + Columns[i], values[i]);
			}
			// @ClientID is appended last, where Update's WHERE clause uses it; Add's SQL does not
			// refer to it.
			parameters[Columns.Length] = new SQLiteParameter("@ClientID", DbType.Int32) { Value = model.ClientID };
			return parameters;
		}
	}
}
