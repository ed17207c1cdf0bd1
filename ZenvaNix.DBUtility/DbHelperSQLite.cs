/*
 * Runs SQL against SQLite. Each call opens a fresh connection through PrepareCommand and disposes
 * the connection, command and adapter before it returns, so no connection or transaction lasts
 * beyond a call. The client-info connection string is built once at type initialization from the
 * ClientinfoDB setting; Path.Combine keeps an absolute setting as it is and joins a relative one
 * to the application base directory.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ZenvaNix.Config;

namespace ZenvaNix.DBUtility
{
    /// <summary>
    /// SQLite 数据访问基础类
    /// </summary>
    public abstract class DbHelperSQLite
    {
        /// <summary>
        /// 客户端信息库连接串。ClientinfoDB 设置为数据库文件路径，相对路径从程序根目录起算。
        /// </summary>
        public static readonly string connectionStringClientinfo = "Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            ConfigurationManager.Instance.GetConfigString("ClientinfoDB"));

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
            {
                DataSet ds = new DataSet();
                // The result table is named "ds"; callers read it as Tables[0].
                da.Fill(ds, "ds");
                return ds;
            }
        }

        /// <summary>
        /// 执行查询语句，返回第一行第一列，无结果时为 null
        /// </summary>
        public static object GetSingle(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                object obj = cmd.ExecuteScalar();
                // A missing row and an SQL NULL both become null, so callers cannot tell them
                // apart; DALHelper.Insert reads the trailing select last_insert_rowid() of its
                // batch here.
                if (obj == null || obj == DBNull.Value)
                {
                    return null;
                }
                return obj;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string connectionString, string SQLString, params SQLiteParameter[] cmdParms)
        {
            using (SQLiteConnection connection = new SQLiteConnection(connectionString))
            using (SQLiteCommand cmd = PrepareCommand(connection, SQLString, cmdParms))
            {
                // Rows changed; DALHelper.Execute treats any count above 0 as success.
                return cmd.ExecuteNonQuery();
            }
        }

        private static SQLiteCommand PrepareCommand(SQLiteConnection connection, string SQLString, SQLiteParameter[] cmdParms)
        {
            // The connection is opened here, before the command exists, so callers must pass one
            // that is still closed.
            connection.Open();
            SQLiteCommand cmd = new SQLiteCommand(SQLString, connection);
            // cmdParms is null only when a caller passes null explicitly; an empty params array
            // adds nothing.
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            return cmd;
        }
    }
}
