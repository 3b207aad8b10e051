/*
 * Exercises the BLL and DAL record operations on the emptied tables: inserting, reading back,
 * updating and deleting articles and crawl sites, and recreating the database from nothing. The
 * expected ids rely on SQLite giving a new integer primary key one more than the largest current
 * id. That makes the first id 1 again once a table is empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NewsSpider.BLL;
using NewsSpider.DAL;
using NewsSpider.Model;
using Xunit;

namespace NewsSpider.Tests
{
    public class RecordsTests : DatabaseTest
    {
        private static Articles NewArticle(string strTitle, string strLink)
        {
            Articles an = new Articles();
            an.ArticleTitle = strTitle;
            an.ArticleContent = "内容";
            an.ArticleAuthor = "作者";
            an.ArticleSource = "来源";
            an.ArticleLink = strLink;
            return an;
        }

        private static CatchWebsites NewSite(string strName, string strUrl)
        {
            CatchWebsites cs = new CatchWebsites();
            cs.SiteName = strName;
            cs.SiteUrl = strUrl;
            cs.TagStartList = "<ul class='news'>";
            cs.PageCharset = "utf-8";
            return cs;
        }

        [Fact]
        public void ArticlesAreInsertedReadUpdatedAndDeleted()
        {
            ArticlesSQLiteBLL bll = new ArticlesSQLiteBLL();
            // The apostrophe in the title checks that a quote survives the insert and the
            // read-back.
            Assert.Equal(1, bll.InsertArticlesBLL(NewArticle("it's one", "http://127.0.0.1/1.html")));
            Assert.Equal(1, bll.InsertArticlesBLL(NewArticle("two", "http://127.0.0.1/2.html")));

            Articles[] all = bll.GetAllArticlesBLL().ToArray();
            Assert.Equal(new[] { 1, 2 }, all.Select(a => a.ArticleId));
            Assert.Equal("it's one", all[0].ArticleTitle);
            // AddDate is never set here, yet it comes back within two minutes of now, so the
            // insert supplies it.
            Assert.InRange(all[0].AddDate, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(2));

            Articles two = Assert.Single(bll.GetArticlesByWhereBLL("select * from Articles where article_id=2"));
            Assert.Equal("http://127.0.0.1/2.html", two.ArticleLink);
            two.ArticleTitle = "second";
            Assert.Equal(1, bll.UpdateArticlesBLL(two));

            Assert.Equal(1, bll.DeleteArticlesBLL("delete from Articles where article_id=1"));
            Articles left = Assert.Single(bll.GetAllArticlesBLL());
            Assert.Equal("second", left.ArticleTitle);
            // The update must leave add_date as it was stored at insert.
            Assert.Equal(all[1].AddDate, left.AddDate);
        }

        [Fact]
        public void SitesTakeTheNextFreeIdAndAreFoundByAddress()
        {
            CatchWebsitesSQLiteBLL bll = new CatchWebsitesSQLiteBLL();
            bll.InsertCatchWebsitesBLL(NewSite("一", "http://127.0.0.1/one/"));
            bll.InsertCatchWebsitesBLL(NewSite("二", "http://127.0.0.1/two/"));
            Assert.Equal(new[] { 1, 2 }, bll.GetAllCatchWebsitesBLL().Select(c => c.SiteId));

            Assert.Equal(1, bll.DeleteCatchWebsitesBLL("delete from CatchWebsites where site_id=1"));
            bll.InsertCatchWebsitesBLL(NewSite("三", "http://127.0.0.1/three/"));
            // With ids 1 and 2, deleting 1 and inserting gives 3, one past the largest remaining
            // id, rather than the freed 1.
            Assert.Equal(new[] { 2, 3 }, bll.GetAllCatchWebsitesBLL().Select(c => c.SiteId));

            CatchWebsites two = Assert.Single(bll.GetCatchWebsitesByWhereBLL("select * from CatchWebsites where site_id=2"));
            // TagStartList holds single quotes, which must be stored and read back unchanged.
            Assert.Equal("<ul class='news'>", two.TagStartList);
            two.SiteName = "改名";
            two.PageCharset = "gb2312";
            Assert.Equal(1, bll.UpdateCatchWebsitesBLL(two));
            CatchWebsites changed = bll.GetCatchWebsitesByWhereBLL("select * from CatchWebsites where site_id=2")[0];
            Assert.Equal("改名", changed.SiteName);
            Assert.Equal("gb2312", changed.PageCharset);

            CatchWebsitesSQLiteDAL dal = new CatchWebsitesSQLiteDAL();
            // CheckWebsiteIsExist looks sites up by site_url, so the deleted first site's address
            // is no longer found.
            Assert.True(dal.CheckWebsiteIsExist("http://127.0.0.1/two/"));
            Assert.False(dal.CheckWebsiteIsExist("http://127.0.0.1/one/"));
        }

        [Fact]
        public void AFreshInstallCreatesTheTablesBeforeTheFirstQuery()
        {
            // Removing the file makes the next BLL call go through the create path in
            // ConnectionSQLite. The first query therefore already finds both tables, and ids start
            // at 1.
            File.Delete(Path.Combine(Application.StartupPath, "NewsSpider.db"));
            ArticlesSQLiteBLL bll = new ArticlesSQLiteBLL();
            Assert.Empty(bll.GetAllArticlesBLL());
            Assert.Equal(1, bll.InsertArticlesBLL(NewArticle("new", "http://127.0.0.1/new.html")));
            Assert.Equal(1, Assert.Single(bll.GetAllArticlesBLL()).ArticleId);
            Assert.Empty(new CatchWebsitesSQLiteBLL().GetAllCatchWebsitesBLL());
        }
    }
}
