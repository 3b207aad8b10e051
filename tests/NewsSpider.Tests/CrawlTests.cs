/*
 * Runs the crawler end to end against pages served by an in-process HttpListener on a free
 * loopback port. The constructor points the CATCH section of config.ini at that server's
 * list.html, with OVERTIME set to 1000. Each test sets the list page and any extra pages, then
 * calls Crawl for one pass, which returns only the new progress text. The assertions check the
 * parsed statuses and the rows now stored in Articles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using NewsSpider.BLL;
using NewsSpider.Model;
using NewsSpider.Utility;
using Xunit;

namespace NewsSpider.Tests
{
    /// <summary>
    /// 采集测试：页面由本测试在127.0.0.1上提供，标签用程序目录下随程序发布的config.ini
    /// </summary>
    public class CrawlTests : DatabaseTest, IDisposable
    {
        private HttpListener m_Listener = new HttpListener();
        private Dictionary<string, string> m_Pages = new Dictionary<string, string>();
        private string m_Url;

        public CrawlTests()
        {
            // Port 0 lets the system pick a free port. The probe listener is then stopped so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            m_Url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            m_Listener.Prefixes.Add(m_Url);
            m_Listener.Start();
            // The server loop runs on its own background thread, so it cannot keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();

            IniFile ini = new IniFile(Application.StartupPath + "\\config.ini");
            ini.WriteValue("CATCH", "ListPageUrl", m_Url + "list.html");
            // The second test expects the status 读取网址超时(1秒), so 1000 here means one second, while
            // slow.html waits three.
            ini.WriteValue("CATCH", "OVERTIME", 1000);
            // The nested <b> and the &amp; check cleaning: the title must be stored as 公园开放 and
            // the content as 公园今天开放。免费 & 全天.
            m_Pages["a1.html"] = Article("<h1>公园<b>开放</b></h1>", "<cite>本地日报</cite><address>张明</address>", "<article><p>公园今天开放。</p><p>免费 &amp; 全天</p></article>");
            m_Pages["a2.html"] = Article("<h1>图书馆</h1>", "<cite>文化周刊</cite><address>李华</address>", "<article>延长开放时间</article>");
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = m_Listener.GetContext();
                    // Each request is answered on the thread pool, so the three-second wait for
                    // slow.html does not hold up other pages. Closing the listener in Dispose
                    // makes GetContext throw, which ends the loop.
                    ThreadPool.QueueUserWorkItem(delegate { Answer(ctx); });
                }
            }
            catch (Exception)
            {
                //监听关闭
            }
        }

        private void Answer(HttpListenerContext ctx)
        {
            string strPage = ctx.Request.Url.AbsolutePath.TrimStart('/');
            if (strPage == "slow.html")
            {
                Thread.Sleep(3000);
            }
            string strHtml;
            if (m_Pages.TryGetValue(strPage, out strHtml))
            {
                byte[] data = Encoding.UTF8.GetBytes(strHtml);
                ctx.Response.OutputStream.Write(data, 0, data.Length);
            }
            else
            {
                // Unknown pages such as missing.html get a 404 with an empty body, which the
                // crawler reports as 打开文章页面异常错误.
                ctx.Response.StatusCode = 404;
            }
            ctx.Response.Close();
        }

        private static string Article(string strTitle, string strInfo, string strContent)
        {
            // Every article page ends with a second <article> block. The first test's stored
            // content leaves out 相关阅读, so extraction must stop at the first closing tag.
            return "<html><head><meta charset=\"utf-8\"></head><body>" + strTitle + "<p>" + strInfo + "</p>" + strContent + "<article>相关阅读</article></body></html>";
        }

        private void ListPage(params string[] pages)
        {
            // The about.html link sits in a second <ul> outside the news list. The second test
            // gets exactly one status per listed page, so this link is not crawled.
            m_Pages["list.html"] = "<html><body><ul class=\"news\">" +
                string.Concat(pages.Select(p => "<li><a href=\"" + m_Url + p + "\">" + p + "</a></li>")) + "</ul><ul><li><a href=\"" + m_Url + "about.html\">关于</a></li></ul></body></html>";
        }

        //采集一次，返回本次新增的提示信息
        private static string Crawl()
        {
            // PublicValue keeps messages for the whole process, so the box is preloaded with them
            // and only the text past nBefore counts as this run's.
            RichTextBox rtb = new RichTextBox();
            rtb.Text = PublicValue.GetMessage();
            int nBefore = rtb.Text.Length;
            WebSites.GetListPageHtml(rtb);
            return rtb.Text.Substring(nBefore);
        }

        private static string[] Statuses(string strMessage)
        {
            // Captures the text after 状态： up to the first whitespace, so 状态：采集成功 gives 采集成功.
            return Regex.Matches(strMessage, "状态：(\\S+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void NewArticlesAreCutCleanedAndStored()
        {
            ListPage("a1.html", "a2.html");
            string strMessage = Crawl();

            Assert.Equal(new[] { "采集成功", "采集成功" }, Statuses(strMessage));
            Articles[] all = new ArticlesSQLiteBLL().GetAllArticlesBLL().ToArray();
            Assert.Equal(new[] { "公园开放", "图书馆" }, all.Select(a => a.ArticleTitle));
            Assert.Equal("公园今天开放。免费 & 全天", all[0].ArticleContent);
            Assert.Equal("本地日报", all[0].ArticleSource);
            Assert.Equal("张明", all[0].ArticleAuthor);
            Assert.Equal(m_Url + "a1.html", all[0].ArticleLink);
        }

        [Fact]
        public void AFailingArticleIsReportedAndTheRestOfTheListIsStillCaught()
        {
            m_Pages["slow.html"] = m_Pages["a2.html"];
            m_Pages["notitle.html"] = Article("", "", "<article>无标题</article>");
            m_Pages["empty.html"] = Article("<h1>空</h1>", "", "<article> </article>");
            m_Pages["noauthor.html"] = Article("<h1>无作者</h1>", "<cite>晚报</cite>", "<article>正文</article>");
            ListPage("slow.html", "notitle.html", "empty.html", "missing.html", "noauthor.html");
            string strMessage = Crawl();

            // Each broken page gets its own status and the pass goes on. slow.html times out,
            // notitle.html has no h1, empty.html has only a space as content, and missing.html is
            // a 404. Only noauthor.html is stored, with an empty author.
            Assert.Equal(new[] { "读取网址超时(1秒)，跳过！", "文章标题采集失败", "文章内容为空", "打开文章页面异常错误", "采集成功" }, Statuses(strMessage));
            Articles stored = Assert.Single(new ArticlesSQLiteBLL().GetAllArticlesBLL());
            Assert.Equal("无作者", stored.ArticleTitle);
            Assert.Equal("", stored.ArticleAuthor);
        }

        [Fact]
        public void ADuplicateStopsTheRun()
        {
            ListPage("a1.html");
            Crawl();
            ListPage("a1.html", "a2.html");
            // a1.html is already stored and listed first, so the second pass ends with the
            // no-update message, reports no page status and adds no row.
            string strMessage = Crawl();

            Assert.Contains("列表页面没有更新文章，跳过！", strMessage);
            Assert.Empty(Statuses(strMessage));
            Assert.Single(new ArticlesSQLiteBLL().GetAllArticlesBLL());
        }

        [Fact]
        public void AListPageWithoutTheListBlockStoresNothing()
        {
            m_Pages["list.html"] = "<html><body><p>维护中</p></body></html>";
            string strMessage = Crawl();

            Assert.Contains("采集列表页面所需内容块失败", strMessage);
            Assert.Empty(new ArticlesSQLiteBLL().GetAllArticlesBLL());
        }
    }
}
