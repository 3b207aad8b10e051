/*
 * Builds the main window in code. When the form loads, it fills its two grids from the Articles
 * and CatchWebsites tables through the BLL classes. The button runs a crawl that writes progress
 * into the message box, then reloads the article grid so newly stored rows appear.
 */
using System;
using System.Windows.Forms;
using NewsSpider.BLL;

namespace NewsSpider
{
    /// <summary>
    /// 主窗口：采集信息、开始采集按钮、文章列表和采集网站列表
    /// </summary>
    public class FrmMain : Form
    {
        private RichTextBox rtbMessage = new RichTextBox();
        private Button btnCatch = new Button();
        private DataGridView dgvArticles = new DataGridView();
        private DataGridView dgvWebsites = new DataGridView();

        public FrmMain()
        {
            Text = "NewsSpider";
            Width = 1000;
            Height = 700;

            btnCatch.Name = "btnCatch";
            btnCatch.Text = "开始采集";
            btnCatch.Dock = DockStyle.Top;
            btnCatch.Click += new EventHandler(btnCatch_Click);

            rtbMessage.Name = "rtbMessage";
            rtbMessage.ReadOnly = true;
            rtbMessage.Dock = DockStyle.Top;
            rtbMessage.Height = 180;

            dgvWebsites.Name = "dgvWebsites";
            dgvWebsites.Dock = DockStyle.Bottom;
            dgvWebsites.Height = 150;
            // With no empty new-row line, Rows.Count equals the number of bound rows.
            dgvWebsites.AllowUserToAddRows = false;
            AddColumn(dgvWebsites, "site_name", "网站名称");
            AddColumn(dgvWebsites, "site_url", "网站地址");
            // HasCatch, like ViewDate below, is not a column of either table, so the bound source
            // must supply it for the cell to show a value.
            AddColumn(dgvWebsites, "HasCatch", "是否采集");

            dgvArticles.Name = "dgvArticles";
            dgvArticles.Dock = DockStyle.Fill;
            dgvArticles.AllowUserToAddRows = false;
            AddColumn(dgvArticles, "article_title", "文章标题");
            AddColumn(dgvArticles, "article_author", "作者");
            AddColumn(dgvArticles, "article_source", "来源");
            AddColumn(dgvArticles, "ViewDate", "采集时间");
            AddColumn(dgvArticles, "article_link", "链接");

            //Fill的控件要先加入，才能占据其余的空间
            Controls.Add(dgvArticles);
            Controls.Add(dgvWebsites);
            Controls.Add(rtbMessage);
            // Docking is laid out starting from the last-added control, so btnCatch takes the top
            // edge first and rtbMessage sits right under it.
            Controls.Add(btnCatch);

            Load += new EventHandler(FrmMain_Load);
        }

        //添加一个按DataPropertyName绑定的只读列
        private static void AddColumn(DataGridView dgv, string strProperty, string strHeader)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            // The column Name equals the data property, so cells can be looked up by that name, as
            // in row.Cells["article_title"].
            col.Name = strProperty;
            col.DataPropertyName = strProperty;
            col.HeaderText = strHeader;
            col.ReadOnly = true;
            dgv.Columns.Add(col);
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Binding waits for Load, so both grids fill when the form is first shown.
            new ArticlesSQLiteBLL().BindArticlesBLL(dgvArticles, "select * from Articles");
            new CatchWebsitesSQLiteBLL().BindCatchWebsitesBLL(dgvWebsites, "select * from CatchWebsites");
        }

        //开始采集
        private void btnCatch_Click(object sender, EventArgs e)
        {
            WebSites.GetListPageHtml(rtbMessage);
            // Only the article grid is rebound after a crawl; the website grid keeps what it
            // showed at load.
            new ArticlesSQLiteBLL().BindArticlesBLL(dgvArticles, "select * from Articles");
        }
    }
}
