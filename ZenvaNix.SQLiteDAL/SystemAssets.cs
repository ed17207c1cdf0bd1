/*
 * Reads and edits the asset records kept in SystemSoftInfo in the client-info SQLite database,
 * joined with departments and, for the device views, with the devices recorded in each client's
 * matching snapshot. Every query goes through DbHelperSQLite with connectionStringClientinfo.
 * GetModel and GetList build a device-joined query and map its rows with the two ModelMap
 * overloads. GetListPager and GetSummaryDesc share the device-free query text from
 * PrepareTableSqlPager, and GetListPager maps its rows with ModelMapPager. Update and
 * UpdateWhenDelDpt write columns back and report whether any row changed. No state is kept between
 * calls, so the methods can be called in any order.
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
	/// 数据访问类:SystemAssets
	/// </summary>
	public class SystemAssets:ISystemAssets
	{
		public SystemAssets()
		{}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
        public ZenvaNix.Model.SystemAssets GetModel(int ID)
		{
            // The query returns one row per device of the requested client. ModelMap(DataSet)
            // later keeps only the first row, so the device and class fields of the result come
            // from whichever row sorts first by ClientID and then class ID.
            StringBuilder strSql = new StringBuilder();
			strSql.Append("SELECT ClientID,PCID,Username,IP,Computer,AssetNO,DptID,EmployeeName,Descriptions,DeviceDesc,ClassCnName,DptName ");
            strSql.Append(" FROM( ");
            // ifnull turns a missing department into 0, so callers see DptID 0 for clients with no
            // department.
            strSql.Append(" SELECT ssi.ClientID,ssi.PCID,ssi.Username,ssi.IP,ssi.Computer,ssi.AssetNO,ifnull(ssi.DptID,0) as DptID,ssi.EmployeeName,ssi.Descriptions,d.DeviceDesc,g.CnName as ClassCnName,g.ID,dp.DptName ");
            strSql.Append(" FROM SystemSoftInfo as ssi ");
            strSql.Append(" INNER JOIN ClientDevices as cd ");
            // Matching UpdateVer to UpdateTime limits the join to the device snapshot whose time
            // equals the client's recorded version. Because these are inner joins, a client with
            // no such devices, or whose devices have no DeviceGUIDDesc row, yields no rows, and
            // GetModel then returns null.
            strSql.Append(" ON ssi.ClientID=@ClientID AND ssi.ClientID=cd.ClientID AND ssi.UpdateVer=cd.UpdateTime ");
            strSql.Append(" INNER JOIN Devices as d ");
            strSql.Append(" ON cd.DeviceID=d.DeviceID ");
            strSql.Append(" INNER JOIN DeviceGUIDDesc as g ");
            strSql.Append(" ON d.DeviceClass=g.GUID ");
            // The LEFT JOIN keeps clients whose DptID matches no department. Their DptName comes
            // back NULL, and the model's DptName stays unset.
            strSql.Append(" LEFT JOIN Department as dp ");
            strSql.Append(" ON ssi.DptID=dp.DptID ");
            strSql.Append(" ORDER BY ssi.ClientID,g.ID ");
            strSql.Append(" ) as T ");
            SQLiteParameter[] parameters = { 
				new SQLiteParameter("@ClientID", DbType.Int32,8)
			};
            // The ID argument is bound as @ClientID instead of being concatenated into the SQL
            // text.
            parameters[0].Value = ID;

            DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, strSql.ToString(), parameters);
			// This overload returns null when the query found no row.
			return ModelMap(ds);
		}

        public List<ZenvaNix.Model.SystemAssets> GetListPager(int PageSize, int PageIndex, string strWhere, out int totalCount)
        {
            // The list starts empty, so the method returns an empty list, never null, when the
            // query yields no table.
            List<ZenvaNix.Model.SystemAssets> list = new List<ZenvaNix.Model.SystemAssets>();
            totalCount = 0;
            StringBuilder innersql = new StringBuilder();
            // The inner query ends with the derived table alias T, so any filter appended below
            // refers to T's output columns, such as ClientID or DptName, not to the ssi or dp
            // aliases.
            PrepareTableSqlPager(innersql);
            if (!string.IsNullOrEmpty(strWhere))
            {
                // The check is case-insensitive after trimming. "DptID=3" becomes " WHERE
                // DptID=3", while "where DptID=3" is used unchanged.
                if (!strWhere.Trim().ToLower().StartsWith("where"))
                {
                    strWhere = " WHERE " + strWhere;
                }
                innersql.Append(strWhere);
            }
            StringBuilder totalCountsql = new StringBuilder();
            // The count wraps the filtered query before LIMIT is appended, so totalCount is the
            // number of matching rows across all pages. Appending LIMIT first would cap the count
            // at one page.
            totalCountsql.Append("select count(1) FROM (");
            totalCountsql.Append(innersql.ToString());
            totalCountsql.Append(") as TT");
            object obj = ZenvaNix.DBUtility.DbHelperSQLite.GetSingle(ZenvaNix.DBUtility.DbHelperSQLite.connectionStringClientinfo, totalCountsql.ToString());
            // A null scalar from GetSingle is treated as zero matches.
            if (obj == null)
            {
                totalCount = 0;
            }
            else
            {
                // Convert.ToInt32 accepts the 64-bit integer that SQLite count returns.
                totalCount = Convert.ToInt32(obj);
            }
            totalCountsql = null;
            // PageIndex is zero-based. With PageSize 20 and PageIndex 2, this appends LIMIT 20
            // OFFSET 40, which returns rows 41 to 60 of the filtered set.
            innersql.AppendFormat(" LIMIT {0} OFFSET {1} ", PageSize, (PageIndex * PageSize));
            DataSet dsList = ZenvaNix.DBUtility.DbHelperSQLite.Query(ZenvaNix.DBUtility.DbHelperSQLite.connectionStringClientinfo, innersql.ToString());
            innersql = null;
            if ((dsList != null) && (dsList.Tables.Count > 0))
            {
                // ModelMapPager is needed here because this query selects UpdateVer and has no
                // DeviceDesc or ClassCnName columns. ModelMap(DataTable) would fail on those
                // missing column names.
                list = ModelMapPager(dsList.Tables[0]);
            }
            return list;
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ZenvaNix.Model.SystemAssets> GetList()
        {
            // This is the same device-joined query as GetModel without the client filter. Each
            // client therefore appears once per device in its matching snapshot, and clients
            // without such devices are absent.
            List<ZenvaNix.Model.SystemAssets> systemAssetslist = new List<ZenvaNix.Model.SystemAssets>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ClientID,PCID,Username,IP,Computer,AssetNO,DptID,EmployeeName,Descriptions,DeviceDesc,ClassCnName,DptName ");
            strSql.Append(" FROM( ");
            strSql.Append(" SELECT ssi.ClientID,ssi.PCID,ssi.Username,ssi.IP,ssi.Computer,ssi.AssetNO,ifnull(ssi.DptID,0) as DptID,ssi.EmployeeName,ssi.Descriptions,d.DeviceDesc,g.CnName as ClassCnName,g.ID,dp.DptName ");
            strSql.Append(" FROM SystemSoftInfo as ssi ");
            strSql.Append(" INNER JOIN ClientDevices as cd ");
            strSql.Append(" ON ssi.ClientID=cd.ClientID AND ssi.UpdateVer=cd.UpdateTime ");
            strSql.Append(" INNER JOIN Devices as d ");
            strSql.Append(" ON cd.DeviceID=d.DeviceID ");
            strSql.Append(" INNER JOIN DeviceGUIDDesc as g ");
            strSql.Append(" ON d.DeviceClass=g.GUID ");
            strSql.Append(" LEFT JOIN Department as dp ");
            strSql.Append(" ON ssi.DptID=dp.DptID ");
            strSql.Append(" ORDER BY ssi.ClientID,g.ID ");
            strSql.Append(" ) as T ");

            DataSet ds = DbHelperSQLite.Query(DbHelperSQLite.connectionStringClientinfo, strSql.ToString());
            strSql = null;
            if ((ds != null) && (ds.Tables.Count > 0))
            {
                // Unlike GetModel, every row is mapped, not only the first.
                systemAssetslist = ModelMap(ds.Tables[0]);
            }
            return systemAssetslist;
        }
        /// <summary>
        /// 联表统计设置部门时使用
        /// </summary>
        public void GetSummaryDesc(out int totalCount)
        {
            // totalCount is set before the try, so it reads 0 if building, running or parsing the
            // count throws, since the catch swallows every exception.
            totalCount = 0;
            try
            {
                StringBuilder innersql = new StringBuilder();
                // No filter is appended, so the count covers every row the unfiltered pager query
                // returns.
                PrepareTableSqlPager(innersql);
                StringBuilder totalCountsql = new StringBuilder();
                totalCountsql.Append("SELECT count(1) as TotalCount FROM(");
                totalCountsql.Append(innersql.ToString());
                totalCountsql.Append(") as TT");
                innersql = null;
                DataSet ds = ZenvaNix.DBUtility.DbHelperSQLite.Query(ZenvaNix.DBUtility.DbHelperSQLite.connectionStringClientinfo, totalCountsql.ToString());
                totalCountsql = null;
                // An empty result or a NULL or empty TotalCount leaves totalCount at 0.
                if ((ds != null) && (ds.Tables[0].Rows.Count > 0) && (ds.Tables[0].Rows[0]["TotalCount"] != null) && (ds.Tables[0].Rows[0]["TotalCount"].ToString() != ""))
                {
                    totalCount = int.Parse(ds.Tables[0].Rows[0]["TotalCount"].ToString());
                }
            }
            catch (System.Exception)
            {
            }
        }

        public bool UpdateWhenDelDpt(string DptIDlist)
        {
            StringBuilder strSql = new StringBuilder();
            // Resetting DptID to 0 matches the value that ifnull gives unassigned clients in the
            // read queries.
            strSql.Append("update SystemSoftInfo set DptID=0");
            List<string> ids = new List<string>();
            // Null input is treated as an empty string. Each piece is trimmed of spaces and then
            // of single quotes, and is kept only if it parses as an int. For example, "'3', 5,x"
            // yields 3 and 5 and drops x, so only re-formatted integers reach the SQL text.
            foreach (string item in (DptIDlist ?? "").Split(','))
            {
                int id;
                if (int.TryParse(item.Trim().Trim('\''), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            // With no valid ID the method returns false without touching the database.
            if (ids.Count == 0)
            {
                return false;
            }
            strSql.Append(" where DptID in (" + string.Join(",", ids) + ")  ");
            int rows = ZenvaNix.DBUtility.DbHelperSQLite.ExecuteSql(ZenvaNix.DBUtility.DbHelperSQLite.connectionStringClientinfo, strSql.ToString());
            // The result is true only when at least one row had one of the listed departments.
            if (rows > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更新编辑的部分信息
        /// </summary>
        /// <param name="ID">ClientID</param>
        public bool Update(int ID, string AssetNo, int DptID, string EmployeeName, string Descriptions)
        {
            // All four editable columns are overwritten for the given ClientID, so a caller
            // changing one field must pass the current values of the others. The method returns
            // true when at least one row matched ClientID and false when none did.
            string sql = "update SystemSoftInfo set AssetNo=@AssetNo, DptID=@DptID, EmployeeName=@EmployeeName, Descriptions=@Descriptions where ClientID=@ClientID";
            SQLiteParameter[] parameters = new SQLiteParameter[5];
            parameters[0] = new SQLiteParameter("@AssetNo", System.Data.DbType.String);
            parameters[1] = new SQLiteParameter("@DptID", System.Data.DbType.Int32, 8);
            parameters[2] = new SQLiteParameter("@EmployeeName", System.Data.DbType.String);
            parameters[3] = new SQLiteParameter("@Descriptions", System.Data.DbType.String);
            parameters[4] = new SQLiteParameter("@ClientID", System.Data.DbType.Int32, 8);

            parameters[0].Value = AssetNo;
            parameters[1].Value = DptID;
            parameters[2].Value = EmployeeName;
            parameters[3].Value = Descriptions;
            parameters[4].Value = ID;
            int rows = ZenvaNix.DBUtility.DbHelperSQLite.ExecuteSql(ZenvaNix.DBUtility.DbHelperSQLite.connectionStringClientinfo, sql, parameters);
            return rows > 0;
        }
        
        /// <summary>
        /// Only the first row of the first table is mapped, and null is returned when that table
        /// has no rows. A column is copied only when its text is non-empty; DBNull.ToString() gives
        /// an empty string, so NULL columns leave the model's defaults. ClientID and DptID are read
        /// through int.Parse.
        /// </summary>
        private static ZenvaNix.Model.SystemAssets ModelMap(DataSet ds)
        {
            ZenvaNix.Model.SystemAssets model = new ZenvaNix.Model.SystemAssets();
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (ds.Tables[0].Rows[0]["ClientID"] != null && ds.Tables[0].Rows[0]["ClientID"].ToString() != "")
                {
                    model.ClientID = int.Parse(ds.Tables[0].Rows[0]["ClientID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["PCID"] != null && ds.Tables[0].Rows[0]["PCID"].ToString() != "")
                {
                    model.PCID = ds.Tables[0].Rows[0]["PCID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["Username"] != null && ds.Tables[0].Rows[0]["Username"].ToString() != "")
                {
                    model.Username = ds.Tables[0].Rows[0]["Username"].ToString();
                }
                if (ds.Tables[0].Rows[0]["IP"] != null && ds.Tables[0].Rows[0]["IP"].ToString() != "")
                {
                    model.IP = ds.Tables[0].Rows[0]["IP"].ToString();
                }
                if (ds.Tables[0].Rows[0]["Computer"] != null && ds.Tables[0].Rows[0]["Computer"].ToString() != "")
                {
                    model.Computer = ds.Tables[0].Rows[0]["Computer"].ToString();
                }                
                if (ds.Tables[0].Rows[0]["DeviceDesc"] != null && ds.Tables[0].Rows[0]["DeviceDesc"].ToString() != "")
                {
                    model.DeviceDesc = ds.Tables[0].Rows[0]["DeviceDesc"].ToString();
                }
                if (ds.Tables[0].Rows[0]["ClassCnName"] != null && ds.Tables[0].Rows[0]["ClassCnName"].ToString() != "")
                {
                    model.ClassCnName = ds.Tables[0].Rows[0]["ClassCnName"].ToString();
                }
                if (ds.Tables[0].Rows[0]["AssetNO"] != null && ds.Tables[0].Rows[0]["AssetNO"].ToString() != "")
                {
                    model.AssetNO = ds.Tables[0].Rows[0]["AssetNO"].ToString();
                }
                if (ds.Tables[0].Rows[0]["DptID"] != null && ds.Tables[0].Rows[0]["DptID"].ToString() != "")
                {
                    model.DptID = int.Parse(ds.Tables[0].Rows[0]["DptID"].ToString());
                }
                if (ds.Tables[0].Rows[0]["EmployeeName"] != null && ds.Tables[0].Rows[0]["EmployeeName"].ToString() != "")
                {
                    model.EmployeeName = ds.Tables[0].Rows[0]["EmployeeName"].ToString();
                }
                if (ds.Tables[0].Rows[0]["Descriptions"] != null && ds.Tables[0].Rows[0]["Descriptions"].ToString() != "")
                {
                    model.Descriptions = ds.Tables[0].Rows[0]["Descriptions"].ToString();
                }
                if (ds.Tables[0].Rows[0]["DptName"] != null && ds.Tables[0].Rows[0]["DptName"].ToString() != "")
                {
                    model.DptName = ds.Tables[0].Rows[0]["DptName"].ToString();
                }
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 为分页准备的语句 从客户端整机表联表
        /// 2014年3月12日
        /// </summary>
        private static void PrepareTableSqlPager(StringBuilder strSql)
        {
            // The text is appended to the caller's builder rather than returned. Callers pass an
            // empty builder and rely on the text ending with the alias T, so that a WHERE clause,
            // a count wrapper or a LIMIT can follow it. With no device joins, clients without
            // recorded devices still appear, and UpdateVer is included in the output.
            strSql.Append("SELECT T.* FROM ");
            strSql.Append("(");
            strSql.Append("SELECT ssi.ClientID,ssi.PCID,ssi.Username,ssi.IP,ssi.Computer,ssi.UpdateVer,ssi.AssetNO,ifnull(ssi.DptID,0) as DptID,ssi.EmployeeName,ssi.Descriptions,dp.DptName ");
            strSql.Append(" FROM SystemSoftInfo as ssi ");
            strSql.Append(" LEFT JOIN Department as dp ");
            strSql.Append(" ON ssi.DptID=dp.DptID ");
            strSql.Append(" ORDER BY ssi.ClientID ");
            strSql.Append(") AS T ");
        }

        /// <summary>
        /// ModelMapPager
        /// </summary>
        private static List<ZenvaNix.Model.SystemAssets> ModelMapPager(System.Data.DataTable dt)
        {
            // Each row becomes a new model, in table order, and an empty table gives an empty
            // list. DeviceDesc and ClassCnName are not read because the pager query does not
            // select them.
            List<ZenvaNix.Model.SystemAssets> systemAssetslist = new List<ZenvaNix.Model.SystemAssets>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.SystemAssets model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.SystemAssets();
                    if (dt.Rows[n]["ClientID"] != null && dt.Rows[n]["ClientID"].ToString() != "")
                    {
                        model.ClientID = int.Parse(dt.Rows[n]["ClientID"].ToString());
                    }
                    if (dt.Rows[n]["PCID"] != null && dt.Rows[n]["PCID"].ToString() != "")
                    {
                        model.PCID = dt.Rows[n]["PCID"].ToString();
                    }
                    if (dt.Rows[n]["Username"] != null && dt.Rows[n]["Username"].ToString() != "")
                    {
                        model.Username = dt.Rows[n]["Username"].ToString();
                    }
                    if (dt.Rows[n]["IP"] != null && dt.Rows[n]["IP"].ToString() != "")
                    {
                        model.IP = dt.Rows[n]["IP"].ToString();
                    }
                    if (dt.Rows[n]["Computer"] != null && dt.Rows[n]["Computer"].ToString() != "")
                    {
                        model.Computer = dt.Rows[n]["Computer"].ToString();
                    }
                    if (dt.Rows[n]["UpdateVer"] != null && dt.Rows[n]["UpdateVer"].ToString() != "")
                    {
                        // UpdateVer is parsed as a long, the same type SystemAssetsDetail.GetList
                        // takes for its snapshot time.
                        model.UpdateVer = long.Parse(dt.Rows[n]["UpdateVer"].ToString());
                    }
                    if (dt.Rows[n]["AssetNO"] != null && dt.Rows[n]["AssetNO"].ToString() != "")
                    {
                        model.AssetNO = dt.Rows[n]["AssetNO"].ToString();
                    }
                    if (dt.Rows[n]["DptID"] != null && dt.Rows[n]["DptID"].ToString() != "")
                    {
                        model.DptID = int.Parse(dt.Rows[n]["DptID"].ToString());
                    }
                    if (dt.Rows[n]["EmployeeName"] != null && dt.Rows[n]["EmployeeName"].ToString() != "")
                    {
                        model.EmployeeName = dt.Rows[n]["EmployeeName"].ToString();
                    }
                    if (dt.Rows[n]["Descriptions"] != null && dt.Rows[n]["Descriptions"].ToString() != "")
                    {
                        model.Descriptions = dt.Rows[n]["Descriptions"].ToString();
                    }
                    if (dt.Rows[n]["DptName"] != null && dt.Rows[n]["DptName"].ToString() != "")
                    {
                        model.DptName = dt.Rows[n]["DptName"].ToString();
                    }
                    systemAssetslist.Add(model);
                }
            }
            return systemAssetslist;
        }

        /// <summary>
        /// This is the row-by-row counterpart of ModelMap(DataSet), with the same columns and the
        /// same empty-value rule: one model per row, and an empty list when there are no rows. It
        /// reads DeviceDesc and ClassCnName, so it fits only the device-joined query.
        /// </summary>
        private static List<ZenvaNix.Model.SystemAssets> ModelMap(DataTable dt)
        {
            List<ZenvaNix.Model.SystemAssets> systemAssetslist = new List<ZenvaNix.Model.SystemAssets>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ZenvaNix.Model.SystemAssets model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = new ZenvaNix.Model.SystemAssets();
                    if (dt.Rows[n]["ClientID"] != null && dt.Rows[n]["ClientID"].ToString() != "")
                    {
                        model.ClientID = int.Parse(dt.Rows[n]["ClientID"].ToString());
                    }
                    if (dt.Rows[n]["PCID"] != null && dt.Rows[n]["PCID"].ToString() != "")
                    {
                        model.PCID = dt.Rows[n]["PCID"].ToString();
                    }
                    if (dt.Rows[n]["Username"] != null && dt.Rows[n]["Username"].ToString() != "")
                    {
                        model.Username = dt.Rows[n]["Username"].ToString();
                    }
                    if (dt.Rows[n]["IP"] != null && dt.Rows[n]["IP"].ToString() != "")
                    {
                        model.IP = dt.Rows[n]["IP"].ToString();
                    }
                    if (dt.Rows[n]["Computer"] != null && dt.Rows[n]["Computer"].ToString() != "")
                    {
                        model.Computer = dt.Rows[n]["Computer"].ToString();
                    }
                    if (dt.Rows[n]["DeviceDesc"] != null && dt.Rows[n]["DeviceDesc"].ToString() != "")
                    {
                        model.DeviceDesc = dt.Rows[n]["DeviceDesc"].ToString();
                    }
                    if (dt.Rows[n]["ClassCnName"] != null && dt.Rows[n]["ClassCnName"].ToString() != "")
                    {
                        model.ClassCnName = dt.Rows[n]["ClassCnName"].ToString();
                    }
                    if (dt.Rows[n]["AssetNO"] != null && dt.Rows[n]["AssetNO"].ToString() != "")
                    {
                        model.AssetNO = dt.Rows[n]["AssetNO"].ToString();
                    }
                    if (dt.Rows[n]["DptID"] != null && dt.Rows[n]["DptID"].ToString() != "")
                    {
                        model.DptID = int.Parse(dt.Rows[n]["DptID"].ToString());
                    }
                    if (dt.Rows[n]["EmployeeName"] != null && dt.Rows[n]["EmployeeName"].ToString() != "")
                    {
                        model.EmployeeName = dt.Rows[n]["EmployeeName"].ToString();
                    }
                    if (dt.Rows[n]["Descriptions"] != null && dt.Rows[n]["Descriptions"].ToString() != "")
                    {
                        model.Descriptions = dt.Rows[n]["Descriptions"].ToString();
                    }
                    if (dt.Rows[n]["DptName"] != null && dt.Rows[n]["DptName"].ToString() != "")
                    {
                        model.DptName = dt.Rows[n]["DptName"].ToString();
                    }
                    systemAssetslist.Add(model);
                }
            }
            return systemAssetslist;
        }
	}
}
