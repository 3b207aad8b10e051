/*
 * Checks what the main window's grids display after binding. Creating and showing FrmMain raises
 * Load, which fills both grids, and the grids are found through the control names FrmMain assigns.
 */
using System.Data;
using System.Windows.Forms;
using NewsSpider.BLL;
using NewsSpider.DBSqlHelp;
using NewsSpider.Model;
using Xunit;

namespace NewsSpider.Tests
{
    public class WindowTests : DatabaseTest
    {
        //打开主窗口（Load时绑定两个表格），取出指定表格的各行
        private static DataGridViewRowCollection ShowGrid(string strGrid)
        {
            FrmMain frm = new FrmMain();
            frm.Show();
            // Passing true makes Find search nested controls too; the first match is taken.
            return ((DataGridView)frm.Controls.Find(strGrid, true)[0]).Rows;
        }

        [Fact]
        public void ArticleGridShowsDateAuthorSourceAndLinkLabel()
        {
            Articles an = new Articles();
            an.ArticleTitle = "标题";
            an.ArticleContent = "内容";
            an.ArticleAuthor = "";
            an.ArticleSource = "日报";
            an.ArticleLink = "http://127.0.0.1/a.html";
            ArticlesSQLiteBLL bll = new ArticlesSQLiteBLL();
            bll.InsertArticlesBLL(an);

            DataGridViewRowCollection rows = ShowGrid("dgvArticles");
            Assert.Equal(1, rows.Count);
            DataGridViewRow row = rows[0];
            Assert.Equal("标题", row.Cells["article_title"].Value);
            // An empty author is displayed as 未采集 rather than left blank.
            Assert.Equal("未采集", row.Cells["article_author"].Value);
            Assert.Equal("日报", row.Cells["article_source"].Value);
            // ViewDate is the stored date formatted as M月d日 HH:mm, for example 3月5日 09:07.
            Assert.Equal(bll.GetAllArticlesBLL()[0].AddDate.ToString("M月d日 HH:mm"), row.Cells["ViewDate"].Value);
            Assert.Equal("访问网页", row.Cells["article_link"].Value);
            // The link cell shows the label 访问网页, while the real address is in the ViewLink column
            // of the bound row.
            Assert.Equal("http://127.0.0.1/a.html", ((DataRowView)row.DataBoundItem)["ViewLink"]);

            //没有符合条件的文章时，表格清空
            DataGridView dgv = row.DataGridView;
            // Rebinding with a query that matches nothing must clear the previous rows.
            bll.BindArticlesBLL(dgv, "select * from Articles where article_id=0");
            Assert.Equal(0, dgv.Rows.Count);
        }

        [Fact]
        public void SiteGridShowsWhetherEachSiteIsCaught()
        {
            CatchWebsitesSQLiteBLL bll = new CatchWebsitesSQLiteBLL();
            foreach (string strName in new[] { "一", "二" })
            {
                CatchWebsites cs = new CatchWebsites();
                cs.SiteName = strName;
                cs.SiteUrl = "http://127.0.0.1/" + strName;
                bll.InsertCatchWebsitesBLL(cs);
            }
            // is_catch defaults to 0, so only site 1 is marked as caught.
            DBSQLiteHelper.ExecuteSql("update CatchWebsites set is_catch=1 where site_id=1");

            DataGridViewRowCollection rows = ShowGrid("dgvWebsites");
            Assert.Equal(2, rows.Count);
            Assert.Equal("一", rows[0].Cells["site_name"].Value);
            // An is_catch of 1 shows as 是 and 0 shows as 否.
            Assert.Equal("是", rows[0].Cells["HasCatch"].Value);
            Assert.Equal("否", rows[1].Cells["HasCatch"].Value);
        }
    }
}
