/*
 * Reads, writes and checks rows of the SQLite Articles table, and fills a WinForms DataGridView
 * from it. Each method that reads opens its own connection from DBSQLiteHelper.ConnectionSQLite(),
 * sets the password before Open, and maps columns by name into Articles objects. Insert, update
 * and delete build one SQL string and hand it to DBSQLiteHelper.ExecuteSql. Text values are put
 * inside single quotes after EscapeSql doubles any quote in them. No method passes an exception to
 * its caller: each logs the message through Log.SaveErrorLog, and those with a result return what
 * they hold at that point (a list, 0 or false).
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
    /// 文章SQLite数据层类
    /// </summary>
    public class ArticlesSQLiteDAL
    {
        /// <summary>
        /// 绑定全部文章
        /// </summary>
        /// <returns></returns>
        public List<Articles> GetAllArticlesDAL()
        {
            string sql = "select * from Articles";
            // Created before the try so the normal return and the return after the catch hand back
            // the same list; if a row fails midway it holds the rows mapped before it.
            List<Articles> ltart = new List<Articles>();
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
                // Each row becomes one Articles. int.Parse and Convert.ToDateTime throw on an
                // empty or malformed article_id or add_date, which ends the loop in the catch.
                // Text columns use ToString, so a NULL author or source becomes an empty string.
                while (reader.Read())
                {
                    Articles art = new Articles();
                    art.ArticleId = int.Parse(reader["article_id"].ToString());
                    art.ArticleTitle = reader["article_title"].ToString();
                    art.ArticleLink = reader["article_link"].ToString();
                    art.ArticleContent = reader["article_content"].ToString();
                    art.ArticleSource = reader["article_source"].ToString();
                    art.ArticleAuthor = reader["article_author"].ToString();
                    art.AddDate = Convert.ToDateTime(reader["add_date"].ToString());
                    ltart.Add(art);
                }
                // The finally below still runs after this return, so on success the reader is
                // disposed and the connection closed twice.
                reader.Dispose();
                conn.Close();
                return ltart;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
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
            // Reached only after the catch, returning the list as it stood when the exception was
            // thrown.
            return ltart;
        }

        /// <summary>
        /// 根据条件绑定文章
        /// </summary>
        /// <returns></returns>
        public List<Articles> GetArticlesByWhereDAL(string strSql)
        {
            List<Articles> ltart = new List<Articles>();
            SQLiteConnection conn = null;
            SQLiteDataReader reader = null;
            try
            {
                conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                // strSql runs exactly as given, so the caller writes the whole select, and it must
                // return every column read below. For example "select article_title from Articles"
                // throws at the first article_id lookup, and the caller gets an empty list.
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    Articles art = new Articles();
                    art.ArticleId = int.Parse(reader["article_id"].ToString());
                    art.ArticleTitle = reader["article_title"].ToString();
                    art.ArticleLink = reader["article_link"].ToString();
                    art.ArticleContent = reader["article_content"].ToString();
                    art.ArticleSource = reader["article_source"].ToString();
                    art.ArticleAuthor = reader["article_author"].ToString();
                    art.AddDate = Convert.ToDateTime(reader["add_date"].ToString());
                    ltart.Add(art);
                }
                reader.Dispose();
                conn.Close();
                return ltart;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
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
            return ltart;
        }

        /// <summary>
        /// 插入文章
        /// </summary>
        /// <returns></returns>
        public int InsertArticlesDAL(Articles asnew)
        {
            int result = 0;
            // The id comes from GetAutoAddNum, which opens a separate connection and reads the
            // current largest article_id before this statement runs. add_date is filled by SQLite
            // with the local current time. A title It's is written as 'It''s'.
            string sql = "insert into Articles(article_id,article_title,article_content,article_author,article_source,article_link,add_date) " +
                " values(" + GetAutoAddNum() + ",'" + EscapeSql(asnew.ArticleTitle) + "','" + EscapeSql(asnew.ArticleContent) + "','" + EscapeSql(asnew.ArticleAuthor) + "','" + EscapeSql(asnew.ArticleSource) + "','" + EscapeSql(asnew.ArticleLink) + "',datetime('now','localtime'))";
            try
            {
                // Passes on ExecuteSql's result; after a logged exception the caller gets 0
                // instead.
                return DBSQLiteHelper.ExecuteSql(sql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 根据条件删除文章
        /// </summary>
        /// <returns></returns>
        public int DeleteArticlesDAL(string strSql)
        {
            int result = 0;
            try
            {
                // strSql is the complete delete statement built by the caller and is executed
                // unchanged.
                return DBSQLiteHelper.ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 修改文章
        /// </summary>
        /// <returns></returns>
        public int UpdateArticlesDAL(Articles asnew)
        {
            int result = 0;
            // Only the five text columns are rewritten; article_id picks the row and add_date
            // keeps its stored value. If no row has that id, the statement changes nothing.
            string sql = "update Articles set article_title='" + EscapeSql(asnew.ArticleTitle) + "',article_content='" + EscapeSql(asnew.ArticleContent) + "',article_source='" + EscapeSql(asnew.ArticleSource) + "',article_author='" + EscapeSql(asnew.ArticleAuthor) + "',article_link='" + EscapeSql(asnew.ArticleLink) + "' where article_id=" + asnew.ArticleId;
            try
            {
                return DBSQLiteHelper.ExecuteSql(sql);
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 用数据库绑定DataGridView控件
        /// </summary>
        /// <param name="dgv">DataGridView控件</param>
        /// <param name="strSql">Sql语句（绑定全部）</param>
        public void BindArticlesDAL(DataGridView dgv, string strSql)
        {
            SQLiteConnection conn = null;
            try
            {
                // Turned off so the grid keeps the columns already defined on it instead of adding
                // one per table column.
                dgv.AutoGenerateColumns = false;
                conn = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                conn.SetPassword(CommonHelper.SQLITEPASSWORD);
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand(strSql, conn);
                SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                DataSet sds = new DataSet();
                sda.Fill(sds, "Articles");
                // ViewDate and ViewLink exist only in this in-memory table; the loop below fills
                // them for each row.
                sds.Tables["Articles"].Columns.Add("ViewDate", typeof(string));
                sds.Tables["Articles"].Columns.Add("ViewLink", typeof(string));


                for (int i = 0; i < sds.Tables["Articles"].Rows.Count; i++)
                {
                    DataRow dr = sds.Tables["Articles"].Rows[i];
                    string author = dr["article_author"].ToString();
                    // Empty or NULL author and source are shown as 未采集 in the grid only; the
                    // database row is not touched.
                    if (string.IsNullOrEmpty(author))
                    {
                        dr["article_author"] = "未采集";
                    }
                    string source = dr["article_source"].ToString();
                    if (string.IsNullOrEmpty(source))
                    {
                        dr["article_source"] = "未采集";
                    }
                    // The real URL is copied to ViewLink before article_link is overwritten with
                    // the display text 访问网页. Reversing these two steps would lose the address.
                    string CatchURL = dr["article_link"].ToString();
                    dr["ViewLink"] = CatchURL;
                    dr["article_link"] = "访问网页";
                    // Format M月d日 HH:mm gives month and day without leading zeros and a 24-hour
                    // time; an unparsable add_date throws and leaves the grid unbound.
                    string CatchDate = Convert.ToDateTime(dr["add_date"].ToString()).ToString("M月d日 HH:mm");
                    dr["ViewDate"] = CatchDate;
                }
                // The grid is bound to the edited in-memory rows, not to the database.
                dgv.DataSource = sds.Tables["Articles"].DefaultView;

                sda.Dispose();
                // The filled DataSet needs no open connection, so closing before the grid is used
                // is fine.
                conn.Close();
                //取消DataGridView首列的选中状态
                dgv.CurrentCell = null;
            }
            catch (Exception ex)
            {
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);

            }
            finally
            {
                //出错时也要关闭连接
                if (conn != null)
                {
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
            // Stays 0 if anything below throws, and 0 is then what the caller receives as the new
            // id.
            int Max = 0;
            SQLiteConnection connServer = null;
            SQLiteDataReader reader = null;
            try
            {
                connServer = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                connServer.SetPassword(CommonHelper.SQLITEPASSWORD);
                connServer.Open();
                // Highest id plus one: with ids 3, 7 and 12 stored this gives 13, and an empty
                // table gives 1. Gaps left by deleted rows are not refilled.
                string sqlMaxId = "select article_id from Articles order by article_id desc limit 1";
                SQLiteCommand cmd = new SQLiteCommand(sqlMaxId, connServer);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    Max = int.Parse(reader["article_id"].ToString()) + 1;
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
                Log.SaveErrorLog("绑定Articles -> " + ex.Message);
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
        /// 文章是否存在数据库中
        /// </summary>
        /// <returns></returns>
        public bool CheckArticleIsExist(string strCatchURL)
        {
            bool result = false;
            try
            {
                SQLiteConnection connServer = new SQLiteConnection(DBSQLiteHelper.ConnectionSQLite());
                //为数据库连接设置密码
                connServer.SetPassword(CommonHelper.SQLITEPASSWORD);
                connServer.Open();
                // An exact match on the stored link; any row found counts as existing. Callers can
                // use this before InsertArticlesDAL to skip a page already saved.
                string sqlExist = "select article_id from Articles where article_link='" + EscapeSql(strCatchURL) + "'";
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
            // Null becomes an empty string, so a missing property is stored as '' and not NULL.
            // Each ' becomes '' so the value stays a single SQL string literal.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
