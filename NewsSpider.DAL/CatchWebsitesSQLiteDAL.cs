/*
 * Reads, writes and checks rows of the SQLite CatchWebsites table, where each row holds the
 * settings for one site: its name, URL, page charset and start/end marker pairs for the list area,
 * links, title, content, author and source. Each method that reads opens its own connection from
 * DBSQLiteHelper.ConnectionSQLite(), sets the password before Open, and maps the sixteen columns
 * by name into a CatchWebsites object. Insert, update and delete build one SQL string with every
 * text value quoted through EscapeSql and run it with DBSQLiteHelper.ExecuteSql. Exceptions are
 * logged through Log.SaveErrorLog and not rethrown, so callers get an empty or partial list, 0 or
 * false instead. BindCatchWebsitesDAL adds a display-only yes/no column for the is_catch flag
 * before binding a grid.
 */
using System;
using System.Collections.Generic;
using NewsSpider.Model;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using NewsSpider.DBSqlHelp;
using NewsSpider.Utility;

namespace NewsSpider.DAL
{
    /// <summary>
    /// 采集网站的SQLite数据层类
    /// </summary>
    public class CatchWebsitesSQLiteDAL
    {
        /// <summary>
        /// 绑定全部采集网站
        /// </summary>
        /// <returns></returns>
        public List<CatchWebsites> GetAllCatchWebsitesDAL()
        {
            string sql = "select * from CatchWebsites";
            // Declared outside the try so both returns give back the same list, holding the sites
            // mapped before any failure.
            List<CatchWebsites> ltcs = new List<CatchWebsites>();
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            try
            {
                conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(sql, conn);
                reader = cmd.ExecuteReader();
                // site_id must parse as an int or the loop ends in the catch. The other fifteen
                // columns go through ToString, so a NULL marker becomes an empty string rather
                // than null.
                while (reader.Read())
                {
                    CatchWebsites cs = new CatchWebsites();
                    cs.SiteId = int.Parse(reader["site_id"].ToString());
                    cs.SiteName = reader["site_name"].ToString();
                    cs.SiteUrl = reader["site_url"].ToString();
                    cs.TagStartList = reader["tag_start_list"].ToString();
                    cs.TagEndList = reader["tag_end_list"].ToString();
                    cs.TagLinkStart = reader["tag_link_start"].ToString();
                    cs.TagLinkEnd = reader["tag_link_end"].ToString();
                    cs.TagStartTitle = reader["tag_start_title"].ToString();
                    cs.TagEndTitle = reader["tag_end_title"].ToString();
                    cs.TagStartContent = reader["tag_start_content"].ToString();
                    cs.TagEndContent = reader["tag_end_content"].ToString();
                    cs.TagStartAuthor = reader["tag_start_author"].ToString();
                    cs.TagEndAuthor = reader["tag_end_author"].ToString();
                    cs.TagStartSource = reader["tag_start_source"].ToString();
                    cs.TagEndSource = reader["tag_end_source"].ToString();
                    cs.PageCharset = reader["page_charset"].ToString();
                    ltcs.Add(cs);
                }
                // The finally still runs after this return, so on success the reader is disposed
                // and the connection closed a second time.
                reader.Dispose();
                conn.Close();
                return ltcs;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            finally
            {
                //出错时也要释放读取器和连接，否则数据库一直被锁住
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (conn != null)
                {
                    conn.Close();
                }
            }
            // Reached only after a logged exception; returns the list as far as it was filled.
            return ltcs;
        }

        /// <summary>
        /// 根据条件绑定采集网站
        /// </summary>
        /// <returns></returns>
        public List<CatchWebsites> GetCatchWebsitesByWhereDAL(string strSql)
        {
            List<CatchWebsites> ltcs = new List<CatchWebsites>();
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            try
            {
                conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // strSql is executed unchanged, so it must select all sixteen columns read below.
                // If one is missing, the first row throws and an empty list is returned.
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    CatchWebsites cs = new CatchWebsites();
                    cs.SiteId = int.Parse(reader["site_id"].ToString());
                    cs.SiteName = reader["site_name"].ToString();
                    cs.SiteUrl = reader["site_url"].ToString();
                    cs.TagStartList = reader["tag_start_list"].ToString();
                    cs.TagEndList = reader["tag_end_list"].ToString();
                    cs.TagLinkStart = reader["tag_link_start"].ToString();
                    cs.TagLinkEnd = reader["tag_link_end"].ToString();
                    cs.TagStartTitle = reader["tag_start_title"].ToString();
                    cs.TagEndTitle = reader["tag_end_title"].ToString();
                    cs.TagStartContent = reader["tag_start_content"].ToString();
                    cs.TagEndContent = reader["tag_end_content"].ToString();
                    cs.TagStartAuthor = reader["tag_start_author"].ToString();
                    cs.TagEndAuthor = reader["tag_end_author"].ToString();
                    cs.TagStartSource = reader["tag_start_source"].ToString();
                    cs.TagEndSource = reader["tag_end_source"].ToString();
                    cs.PageCharset = reader["page_charset"].ToString();
                    ltcs.Add(cs);
                }
                reader.Dispose();
                conn.Close();
                return ltcs;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            finally
            {
                //出错时也要释放读取器和连接，否则数据库一直被锁住
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return ltcs;
        }

        /// <summary>
        /// 插入采集网站
        /// </summary>
        /// <returns></returns>
        public int InsertCatchWebsitesDAL(CatchWebsites cs)
        {
            int result = 0;
            // is_catch is not in the column list, so a new row gets whatever the table supplies
            // for it. The site_id comes from GetAutoAddNum on its own connection, read just before
            // this statement is built. A null property is written as ''.
            string sql = "insert into CatchWebsites(site_id,site_name,site_url,tag_start_list,tag_end_list,tag_link_start,tag_link_end,tag_start_title,tag_end_title,tag_start_content,tag_end_content,tag_start_author,tag_end_author,tag_start_source,tag_end_source,page_charset) " +
                " values(" + GetAutoAddNum() + ",'" + EscapeSql(cs.SiteName) + "','" + EscapeSql(cs.SiteUrl) + "','" + EscapeSql(cs.TagStartList) + "','" + EscapeSql(cs.TagEndList) + "','" + EscapeSql(cs.TagLinkStart) + "','" + EscapeSql(cs.TagLinkEnd) + "','" + EscapeSql(cs.TagStartTitle) + "','" + EscapeSql(cs.TagEndTitle) + "','" + EscapeSql(cs.TagStartContent) + "','" + EscapeSql(cs.TagEndContent) + "','" + EscapeSql(cs.TagStartAuthor) + "','" + EscapeSql(cs.TagEndAuthor) + "','" + EscapeSql(cs.TagStartSource) + "','" + EscapeSql(cs.TagEndSource) + "','" + EscapeSql(cs.PageCharset) + "')";
            try
            {
                // ExecuteSql's result is returned as is; a logged exception gives 0.
                return DBSQLiteHelper.ExecuteSql(sql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 根据条件删除采集网站
        /// </summary>
        /// <returns></returns>
        public int DeleteCatchWebsitesDAL(string strSql)
        {
            int result = 0;
            try
            {
                // The caller provides the whole delete statement, including its where clause.
                return DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 修改采集网站
        /// </summary>
        /// <returns></returns>
        public int UpdateCatchWebsitesDAL(CatchWebsites cs)
        {
            int result = 0;
            // Rewrites the name, URL, charset and all twelve marker columns. site_id only selects
            // the row, and is_catch keeps its stored value. An id that matches no row leaves the
            // table unchanged.
            string sql = "update CatchWebsites set " +
                "site_name='" + EscapeSql(cs.SiteName) + "'," +
                "site_url='" + EscapeSql(cs.SiteUrl) + "'," +
                "tag_start_list='" + EscapeSql(cs.TagStartList) + "'," +
                "tag_end_list='" + EscapeSql(cs.TagEndList) + "'," +
                "tag_link_start='" + EscapeSql(cs.TagLinkStart) + "'," +
                "tag_link_end='" + EscapeSql(cs.TagLinkEnd) + "'," +
                "tag_start_title='" + EscapeSql(cs.TagStartTitle) + "'," +
                "tag_end_title='" + EscapeSql(cs.TagEndTitle) + "'," +
                "tag_start_content='" + EscapeSql(cs.TagStartContent) + "'," +
                "tag_end_content='" + EscapeSql(cs.TagEndContent) + "'," +
                "tag_start_author='" + EscapeSql(cs.TagStartAuthor) + "'," +
                "tag_end_author='" + EscapeSql(cs.TagEndAuthor) + "'," +
                "tag_start_source='" + EscapeSql(cs.TagStartSource) + "'," +
                "tag_end_source='" + EscapeSql(cs.TagEndSource) + "'," +
                "page_charset='" + EscapeSql(cs.PageCharset) + "' " +
                "where site_id=" + cs.SiteId;
            try
            {
                return DBSQLiteHelper.ExecuteSql(sql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 用数据库绑定DataGridView控件
        /// </summary>
        /// <param name="dgv">DataGridView控件</param>
        /// <param name="strSql">Sql语句（绑定全部）</param>
        public void BindCatchWebsitesDAL(DataGridView dgv, string strSql)
        {
            SQLiteConnection conn = null;
            try
            {
                // Keeps the grid's own columns, so HasCatch and the table fields appear only where
                // a grid column is already bound to them.
                dgv.AutoGenerateColumns = false;
                conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                DataSet sds = new DataSet();
                sda.Fill(sds, "CatchWebsites");
                // HasCatch is a display column that lives only in this DataSet; it is never
                // written back.
                sds.Tables["CatchWebsites"].Columns.Add("HasCatch", typeof(string));

                for (int i = 0; i < sds.Tables["CatchWebsites"].Rows.Count; i++)
                {
                    DataRow dr = sds.Tables["CatchWebsites"].Rows[i];
                    // The flag is compared as text: a stored 1 shows 是, while 0, NULL (ToString
                    // gives an empty string) or any other value shows 否.
                    string HasCatch = dr["is_catch"].ToString();
                    if (HasCatch == "1")
                    {
                        dr["HasCatch"] = "是";
                    }
                    else
                    {
                        dr["HasCatch"] = "否";
                    }
                }

                // Binding the DefaultView shows the rows with HasCatch already filled.
                dgv.DataSource = sds.Tables["CatchWebsites"].DefaultView;

                sda.Dispose();
                // The grid keeps working from the filled DataSet after the connection closes;
                // CurrentCell is cleared only after binding succeeds.
                conn.Close();
                //取消DataGridView首列的选中状态
                dgv.CurrentCell = null;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);

            }
            finally
            {
                //出错时也要关闭连接
                if (conn != null)
                {
                    // Runs after both success and failure; on success the connection is simply
                    // closed a second time.
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// 获取自动增长编号
        /// </summary>
        /// <returns></returns>
        public int GetAutoAddNum()
        {
            // Left at 0 if the query throws, so the caller inserts with id 0 in that case.
            int Max = 0;
            SQLiteConnection connServer = null;
            SQLiteDataReader reader = null;
            try
            {
                connServer = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                connServer.SetPassword(CommonHelper.SQLITEPASSWORD);
                connServer.Open();
                // Highest site_id plus one: stored ids 2 and 5 give 6, and an empty table gives 1.
                // Deleting the highest site lets its id be issued again.
                string sqlMaxId = "select site_id from CatchWebsites order by site_id desc limit 1";
                SQLiteCommand cmd = new SQLiteCommand(sqlMaxId, connServer);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    Max = int.Parse(reader["site_id"].ToString()) + 1;
                }
                else
                {
                    Max = 1;
                }
                reader.Dispose();
                connServer.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定CatchWebsites -> " + ex.Message);
            }
            finally
            {
                //出错时也要释放读取器和连接，否则数据库一直被锁住
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (connServer != null)
                {
                    connServer.Close();
                }
            }
            return Max;
        }

        /// <summary>
        /// 采集网站是否存在数据库中
        /// </summary>
        /// <returns></returns>
        public bool CheckWebsiteIsExist(string strCatchURL)
        {
            bool result = false;
            try
            {
                SQLiteConnection connServer = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                connServer.SetPassword(CommonHelper.SQLITEPASSWORD);
                connServer.Open();
                // Matches the exact stored site_url; any row found returns true. The URL is
                // escaped so a quote in it stays inside the literal.
                string sqlExist = "select site_id from CatchWebsites where site_url='" + EscapeSql(strCatchURL) + "'";
                SQLiteCommand cmd = new SQLiteCommand(sqlExist, connServer);
                SQLiteDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                reader.Dispose();
                connServer.Close();
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("检测是否已存在数据库中 -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil. Null becomes an empty string,
            // which is why these methods never write NULL into a text column.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
