/*
 * Creates and reaches the SQLite database file beside the program. Each statement run through
 * ExecuteSql gets a fresh connection that is opened, used for one ExecuteNonQuery and then closed.
 * ConnectionSQLite builds the connection string. When the file is absent, it first runs the schema
 * script through Execute, so the file and both tables exist before the caller's statement runs.
 */
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;
using NewsSpider.Utility;

namespace NewsSpider.DBSqlHelp
{
    /// <summary>
    /// SQLite数据库帮助类：数据库文件在程序目录下，第一次使用时建表
    /// </summary>
    public class DBSQLiteHelper
    {
        //本机SQLite库按原样打开路径，所以这里不用"\\"拼接
        private static string m_DBFile = Path.Combine(Application.StartupPath, "NewsSpider.db");

        //数据库结构
        private const string SCHEMA =
            "create table if not exists Articles(article_id integer primary key, article_title text, article_content text, " +
            "article_author text, article_source text, article_link text, add_date datetime);" +
            "create table if not exists CatchWebsites(site_id integer primary key, site_name text, site_url text, " +
            "tag_start_list text, tag_end_list text, tag_link_start text, tag_link_end text, tag_start_title text, tag_end_title text, " +
            "tag_start_content text, tag_end_content text, tag_start_author text, tag_end_author text, " +
            "tag_start_source text, tag_end_source text, page_charset text, is_catch integer default 0);";

        /// <summary>
        /// 取得数据库连接字符串，数据库文件不存在时新建并建表
        /// </summary>
        public static string ConnectionSQLite()
        {
            string strConn = "Data Source=" + m_DBFile;
            // This check runs on every call. SQLite creates the missing file when the connection
            // opens, and both create statements run in one command. Because both use if not
            // exists, running them again on an existing file would change nothing.
            if (!File.Exists(m_DBFile))
            {
                Execute(strConn, SCHEMA);
            }
            return strConn;
        }

        /// <summary>
        /// 执行插入、修改、删除语句，返回受影响的行数
        /// </summary>
        public static int ExecuteSql(string strSql)
        {
            return Execute(ConnectionSQLite(), strSql);
        }

        /// <summary>
        /// Open is outside the try, so the finally block only closes a connection that actually
        /// opened. A failing statement still closes the connection before its exception leaves.
        /// </summary>
        private static int Execute(string strConn, string strSql)
        {
            SQLiteConnection conn = new SQLiteConnection(strConn);
            //为数据库连接设置密码
            conn.SetPassword(CommonHelper.SQLITEPASSWORD);
            conn.Open();
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
