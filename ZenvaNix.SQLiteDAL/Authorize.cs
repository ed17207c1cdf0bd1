/*
 * SQLite access for login accounts. Insert and update write every column through one shared
 * parameter builder, and reads map rows through DataRowToModel; login and password change query by
 * account with bound parameters. LastLoginTime is written as a 12-character yyyyMMddHHmm string in
 * Parameters and UpdateLastLoginTime, and DataRowToModel parses that same format, so all three
 * must change together. The remaining interface members are inherited from TableDAL.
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
	/// 数据访问类:Authorize
	/// </summary>
	public class Authorize:TableDAL, IAuthorize
	{
		/// <summary>
		/// Passes the table name and the ID column name twice to TableDAL.
		/// </summary>
		public Authorize()
			: base("Authorize", "ID", "ID")
		{}

		public int Add(ZenvaNix.Model.Authorize model)
		{
			StringBuilder strSql = new StringBuilder();
			// ID is not written, and Insert returns the rowid that SQLite gives the new row.
			strSql.Append("insert into Authorize(LoginAccount,LoginPwd,Level,NickName,LastLoginTime)");
			strSql.Append(" values (@LoginAccount,@LoginPwd,@Level,@NickName,@LastLoginTime)");
			return DALHelper.Insert(strSql.ToString(), Parameters(model));
		}

		public bool Update(ZenvaNix.Model.Authorize model)
		{
			StringBuilder strSql = new StringBuilder();
			// Every column is overwritten, so a model with Level or LastLoginTime unset stores
			// NULL in those columns.
			strSql.Append("update Authorize set LoginAccount=@LoginAccount,LoginPwd=@LoginPwd,Level=@Level,NickName=@NickName,LastLoginTime=@LastLoginTime");
			strSql.Append(" where ID=@ID");
			return DALHelper.Execute(strSql.ToString(), Parameters(model));
		}

		public ZenvaNix.Model.Authorize GetModel(int ID)
		{
			DataRow row = GetRow(ID);
			return row == null ? null : DataRowToModel(row);
		}

		/// <summary>
		/// 帐号与密码都相符时登陆成功，model 为该帐号；否则 model 为 null
		/// </summary>
		public bool Login(string account, string password, out ZenvaNix.Model.Authorize model)
		{
			// Cleared first so that every false return leaves model null.
			model = null;
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@LoginAccount", DbType.String),
					new SQLiteParameter("@LoginPwd", DbType.String)};
			parameters[0].Value = account;
			parameters[1].Value = password;
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo,
				"select * from Authorize where LoginAccount=@LoginAccount and LoginPwd=@LoginPwd", parameters);
			// If several rows match, only the first becomes the model.
			if (ds.Tables[0].Rows.Count > 0)
			{
				model = DataRowToModel(ds.Tables[0].Rows[0]);
			}
			return model != null;
		}

		/// <summary>
		/// 登陆时间存为 yyyyMMddHHmm
		/// </summary>
		public bool UpdateLastLoginTime(int ID, DateTime time)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@LastLoginTime", DbType.String),
					new SQLiteParameter("@ID", DbType.Int32)};
			// Minute precision with seconds dropped, matching the format DataRowToModel parses.
			parameters[0].Value = time.ToString("yyyyMMddHHmm");
			parameters[1].Value = ID;
			return DALHelper.Execute("update Authorize set LastLoginTime=@LastLoginTime where ID=@ID", parameters);
		}

		/// <summary>
		/// 修改密码：1 成功，0 帐号不存在，-1 当前密码错误，-2 更新失败
		/// </summary>
		public int ChangePassword(string account, string password, string newpass)
		{
			DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, "select LoginPwd from Authorize where LoginAccount=@LoginAccount",
				new SQLiteParameter("@LoginAccount", DbType.String) { Value = account });
			if (ds.Tables[0].Rows.Count == 0)
			{
				return 0;
			}
			// Plain ordinal comparison. If several rows share the account, only the first row's
			// password is checked, but the update below changes all of them.
			if (ds.Tables[0].Rows[0]["LoginPwd"].ToString() != password)
			{
				return -1;
			}
			SQLiteParameter[] update = {
					new SQLiteParameter("@LoginPwd", DbType.String) { Value = newpass },
					new SQLiteParameter("@LoginAccount", DbType.String) { Value = account }};
			return DALHelper.Execute("update Authorize set LoginPwd=@LoginPwd where LoginAccount=@LoginAccount", update) ? 1 : -2;
		}

		/// <summary>
		/// Builds all six parameters, ID included, so the same array serves both Add and Update.
		/// </summary>
		private static SQLiteParameter[] Parameters(ZenvaNix.Model.Authorize model)
		{
			SQLiteParameter[] parameters = {
					new SQLiteParameter("@LoginAccount", DbType.String),
					new SQLiteParameter("@LoginPwd", DbType.String),
					new SQLiteParameter("@Level", DbType.Int32),
					new SQLiteParameter("@NickName", DbType.String),
					new SQLiteParameter("@LastLoginTime", DbType.String),
					new SQLiteParameter("@ID", DbType.Int32)};
			parameters[0].Value = model.LoginAccount;
			parameters[1].Value = model.LoginPwd;
			// A nullable field without a value maps to DBNull, so the column stores SQL NULL.
			parameters[2].Value = model.Level.HasValue ? (object)model.Level.Value : DBNull.Value;
			parameters[3].Value = model.NickName;
			parameters[4].Value = model.LastLoginTime.HasValue ? (object)model.LastLoginTime.Value.ToString("yyyyMMddHHmm") : DBNull.Value;
			parameters[5].Value = model.ID;
			return parameters;
		}

		private static ZenvaNix.Model.Authorize DataRowToModel(DataRow row)
		{
			ZenvaNix.Model.Authorize model = new ZenvaNix.Model.Authorize();
			// A NULL column reads as DBNull, whose ToString is empty, so this check keeps
			// int.Parse from throwing and leaves the default in place.
			if (row["ID"] != null && row["ID"].ToString() != "")
			{
				model.ID = int.Parse(row["ID"].ToString());
			}
			model.LoginAccount = row["LoginAccount"].ToString();
			model.LoginPwd = row["LoginPwd"].ToString();
			if (row["Level"] != null && row["Level"].ToString() != "")
			{
				model.Level = int.Parse(row["Level"].ToString());
			}
			model.NickName = row["NickName"].ToString();
			DateTime time;
			// A value not in exactly this format, NULL included, leaves LastLoginTime unset
			// instead of throwing; AssumeLocal marks a parsed time as local.
			if (DateTime.TryParseExact(row["LastLoginTime"].ToString(), "yyyyMMddHHmm", System.Globalization.CultureInfo.InvariantCulture,
				System.Globalization.DateTimeStyles.AssumeLocal, out time))
			{
				model.LastLoginTime = time;
			}
			return model;
		}
	}
}
