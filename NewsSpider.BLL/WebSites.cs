/*
 * Collects articles from one news site described in the CATCH section of config.ini.
 * GetListPageHtml downloads the list page and cuts out the block between the configured tags. It
 * passes that block to GetListPageLinks, which pulls out each article link. For every link, the
 * link is written to the CATCH/LINK key and GetArticlePageContent is run under a time limit. That
 * method takes no arguments and returns nothing, so config.ini carries data both ways: it reads
 * LINK and writes a numeric STATUSCODE. GetListPageLinks reads that code back to choose the log
 * category and the progress line shown in the RichTextBox.
 */
using System;
using System.Text;
using NewsSpider.Utility;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using NewsSpider.Model;
using NewsSpider.DAL;

namespace NewsSpider.BLL
{
    /// <summary>
    /// Holds no state; every method is static and reopens config.ini on each call, so edits to the
    /// file take effect on the next call.
    /// </summary>
    public class WebSites
    {
        /// <summary>
        /// 采集列表页面
        /// </summary>
        public static void GetListPageHtml(RichTextBox rtb)
        {

            // These two are declared outside the try so the catch can name the site and address;
            // they are still empty if reading config.ini fails.
            string strSiteName = "";               //网站名称
            string strListUrl = "";                     //列表地址
            try
            {
                // The file is looked up next to the executable. Every key is read with an
                // empty-string default.
                IniFile ini = new IniFile(Application.StartupPath + "\\config.ini");
                string strListStartTag = ini.GetString("CATCH", "ListStartTag", "");           //列表开始标签
                string strListEndTag = ini.GetString("CATCH", "ListEndTag", "");               //列表结束标签
                strListUrl = ini.GetString("CATCH", "ListPageUrl", "");                 //列表地址
                strSiteName = ini.GetString("CATCH", "SiteName", "");                   //网站名称
                // The charset is passed to Encoding.GetEncoding, which throws on an unknown or
                // empty name; the catch below then logs the failure and collects no links.
                string strCharset = ini.GetString("CATCH", "Charset", "");              //网站编码

                NewsSpider.Utility.WebClient _client = new NewsSpider.Utility.WebClient();        //取得文件内容
                _client.Encoding = System.Text.Encoding.GetEncoding(strCharset);                  //设置文章编码
                _client.OpenRead(strListUrl);         //打开列表页面

                string strAllHtml = _client.RespHtml;  //列表页面内容
                //通过获取正则表达式找到指定的内容块 
                Regex reg = new Regex(strListStartTag + @"(?<content>[\s\S]*?)" + strListEndTag, RegexOptions.Singleline);
                // If the start and end tags are not found, the match fails and Result throws, so
                // no links are processed and only the error is logged. The group is lazy, so it
                // stops at the first end tag after the start tag.
                string strGetListContentHtml = reg.Match(strAllHtml).Result("${content}");
                // Only the text between the list tags, without the tags themselves, is searched
                // for article links.
                GetListPageLinks(rtb, strGetListContentHtml);
            }
            catch (Exception ex)
            {
                // The full exception text goes only to the error log. The progress box gets a
                // short timestamped line and is refreshed from PublicValue.GetMessage().
                string strErrorMessage = "采集列表页面所需内容块失败：" + strSiteName + ",地址：" + strListUrl + "\r\n" + ex.Message;
                Log.SaveErrorLog("采集列表页面所需内容块 -> " + strErrorMessage);
                PublicValue.SaveMessage(System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 【" + strSiteName + "】采集列表页面所需内容块失败！");
                rtb.Text = PublicValue.GetMessage();
            }
        }



        /// <summary>
        /// 获取文章链接
        /// </summary>
        /// <param name="strGetListContentHtml"></param>
        /// <returns></returns>
        public static void GetListPageLinks(RichTextBox rtb, string strGetListContentHtml)
        {
            try
            {
                // The tags are spliced into the pattern as raw regex text, so any regex
                // metacharacters in config.ini act as pattern syntax.
                IniFile ini = new IniFile(Application.StartupPath + "\\config.ini");
                string strLinkStartTag = ini.GetString("CATCH", "LinkStartTag", "");
                string strLinkEndTag = ini.GetString("CATCH", "LinkEndTag", "");
                string strSiteName = ini.GetString("CATCH", "SiteName", "");
                //通过获取正则表达式获取匹配的结果集合
                Regex reg = new Regex(strLinkStartTag + "(.+?)" + strLinkEndTag, RegexOptions.Compiled | RegexOptions.IgnoreCase);//采用非贪婪方式
                // Without Singleline, "." does not match a newline, so a link split across lines
                // is not captured. Matches are processed one at a time in page order, and each one
                // is fetched before the next match is looked up.
                Match m = null;
                for (m = reg.Match(strGetListContentHtml); m.Success; m = m.NextMatch())            //如果检索到
                {
                    //取得链接
                    string strArticleLink = m.Groups[1].ToString().Trim();
                    // All double quotes are removed, so a captured value such as "/news/1.html"
                    // with its quotes becomes a bare address. The value is used exactly as
                    // captured, with no joining to the site address.
                    strArticleLink = strArticleLink.Replace("\"", "");
                    //m.Groups[0]表示匹配到的第一个内容 
                    //m.Groups[1]表示第一个子匹配项见meta表达式 
                    PublicValue.SaveMessage(System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 正在采集链接对应的文章 -> " + strArticleLink);
                    rtb.Text = PublicValue.GetMessage();

                    // GetArticlePageContent has no parameters, so this write is how it learns
                    // which page to open; it must happen before the call below.
                    ini.WriteValue("CATCH", "LINK", strArticleLink);

                    string strCatchStatus = "";

                    // OVERTIME is in milliseconds. int.Parse throws on an empty or non-numeric
                    // value, and that ends the whole loop in the outer catch. Example: 30000 gives
                    // a 30-second limit and the message shows 30000/1000 = 30; integer division
                    // turns 1500 into 1.
                    int overtime = int.Parse(ini.GetString("CATCH", "OVERTIME", ""));    //超时时间
                    //执行文章采集，并判断超时时间
                    bool IsSuccess = OverTimeCntrol.CallFuncThread(new OverTimeCntrol.Delegate(GetArticlePageContent), TimeSpan.FromMilliseconds(overtime), null);
                    // A false result means the call did not finish within the limit. STATUSCODE is
                    // not read in that case, because the article method writes it only as its last
                    // step.
                    if (!IsSuccess)
                    {
                        strCatchStatus = "读取网址超时(" + (overtime / 1000).ToString() + "秒)，跳过！";
                    }
                    else
                    {
                        // Codes 0 to 8 each map to a status text and a log category. Any other
                        // value leaves the status text empty and writes no HTML log entry.
                        int nStatusCode = int.Parse(ini.GetString("CATCH", "STATUSCODE", ""));
                        if (nStatusCode == 0)
                        {
                            strCatchStatus = "采集成功";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "catch_success");
                        }
                        if (nStatusCode == 1)
                        {
                            strCatchStatus = "文章标题采集失败";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "fail_title");
                        }
                        if (nStatusCode == 2)
                        {
                            strCatchStatus = "文章内容采集失败";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "fail_content");
                        }
                        if (nStatusCode == 3)
                        {
                            strCatchStatus = "文章来源采集失败";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "fail_source");
                        }
                        if (nStatusCode == 4)
                        {
                            strCatchStatus = "文章作者采集失败";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "fail_author");
                        }
                        if (nStatusCode == 5)
                        {
                            strCatchStatus = "文章内容为空";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "content_null");
                        }

                        if (nStatusCode == 6)
                        {
                            // Code 6 means the link is already stored. The loop stops at the first
                            // such link and treats the rest of the list as already collected, so
                            // later links on the page are not visited.
                            strCatchStatus = "文章抓取重复";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "title_repeat");
                            PublicValue.SaveMessage(System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 列表页面没有更新文章，跳过！");
                            rtb.Text = PublicValue.GetMessage();
                            break;
                        }

                        if (nStatusCode == 7)
                        {
                            strCatchStatus = "添加文章至数据库时异常错误";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "exception_insert");
                        }
                        if (nStatusCode == 8)
                        {
                            strCatchStatus = "打开文章页面异常错误";
                            Log.SaveHTMLLog(System.DateTime.Now.ToString() + "," + strSiteName + "," + strArticleLink, "exception_page");
                        }
                    }

                    // One status line is added for each link handled; it is not reached after the
                    // break for code 6.
                    PublicValue.SaveMessage("\r\n" + System.DateTime.Now.ToString("MM-dd HH:mm:ss") + " 状态：" + strCatchStatus);
                    rtb.Text = PublicValue.GetMessage();

                }
            }
            catch (Exception ex)
            {
                //如果找到错误
                Log.SaveErrorLog("获取网页地址列表 ->" + ex.Message);
            }
        }

        /// <summary>
        /// 获取文章对应的文章内容 并 添加到数据库中
        /// </summary>
        public static void GetArticlePageContent()
        {

            // Settings are read again here because this method runs on its own and gets no values
            // from its caller.
            IniFile ini = new IniFile(Application.StartupPath + "\\config.ini");
            // The code starts at 1, so a title that is empty after cleaning, with no exception
            // thrown, is still reported as a title failure.
            int nStatusCode = 1;            //状态码

            try
            {
                //表达式配置初始化            
                string strLink = ini.GetString("CATCH", "LINK", "");                            //超链接地址
                string strTitleStartTag = ini.GetString("CATCH", "TitleStartTag", "");          //标题开始标签
                string strTitleEndTag = ini.GetString("CATCH", "TitleEndTag", "");              //标题结束标签
                string strContentStartTag = ini.GetString("CATCH", "ContentStartTag", "");      //内容开始标签
                string strContentEndTag = ini.GetString("CATCH", "ContentEndTag", "");          //内容结束标签
                string strAuthorStartTag = ini.GetString("CATCH", "AuthorStartTag", "");        //作者开始标签
                string strAuthorEndTag = ini.GetString("CATCH", "AuthorEndTag", "");            //作者结束标签
                string strSourceStartTag = ini.GetString("CATCH", "SourceStartTag", "");        //来源开始标签
                string strSourceEndTag = ini.GetString("CATCH", "strSourceEndTag", "");         //来源结束标签
                string strSiteName = ini.GetString("CATCH", "SiteName", "");                    //网站名称
                string strCharset = ini.GetString("CATCH", "Charset", "");                      //网站编码

                NewsSpider.Utility.WebClient _client = new NewsSpider.Utility.WebClient();      //new采集类
                _client.Encoding = System.Text.Encoding.GetEncoding(strCharset);                //设置文章编码
                // A failed download or an encoding error falls through to the outer catch and ends
                // with code 8.
                _client.OpenRead(strLink);                                                      //打开超链接地址
                string strAllHtml = _client.RespHtml;                                           //获取超链接地址的所有内容

                //定义内容变量
                string strTitle = "";                               //文章标题
                string strContent = "";                             //文章内容
                string strSource = "";                              //文章来源
                string strAuthor = "";                              //文章作者



                // Each field is extracted in its own try, so one missing tag only sets its own
                // code and does not abort the rest. A failed match makes Result throw, and the
                // field keeps its empty value.
                try
                {
                    //通过获取正则表达式找到文章标题的内容块  
                    Regex regtitle = new Regex(strTitleStartTag + @"(?<content>[\s\S]*?)" + strTitleEndTag, RegexOptions.Singleline);
                    //执行正则表达式，获取文章标题
                    strTitle = regtitle.Match(strAllHtml).Result("${content}");
                    strTitle = StringHelper.CleanHtml(strTitle);
                    strTitle = strTitle.Trim();
                }
                catch (Exception ex)
                {
                    //如果找到错误
                    Log.SaveErrorLog("文章标题采集失败：" + "\r\n" + ex.Message + "," + strLink);
                    nStatusCode = 1;
                }

                //如果文章标题部位空
                if (strTitle != "")
                {
                    try
                    {
                        //再通过获取正则表达式找到指定的内容块              
                        Regex regcontent = new Regex(strContentStartTag + @"(?<content>[\s\S]*?)" + strContentEndTag, RegexOptions.Singleline);
                        //最后通过正则表达式获取结果
                        strContent = regcontent.Match(strAllHtml).Result("${content}");
                        strContent = StringHelper.CleanHtml(strContent);
                        strContent = strContent.Trim();

                    }
                    catch (Exception ex)
                    {
                        //如果找到错误
                        Log.SaveErrorLog("文章内容采集失败：" + "\r\n" + ex.Message + "," + strLink);
                        nStatusCode = 2;
                    }

                    // Source is optional: it is extracted only when a start tag is configured, and
                    // otherwise stays empty and is stored as such.
                    if (!string.IsNullOrEmpty(strSourceStartTag))
                    {
                        try
                        {
                            //再通过获取正则表达式找到指定的内容块              
                            Regex regfrom = new Regex(strSourceStartTag + @"(?<content>[\s\S]*?)" + strSourceEndTag, RegexOptions.Singleline);
                            //最后通过正则表达式获取结果
                            strSource = regfrom.Match(strAllHtml).Result("${content}");
                            strSource = StringHelper.CleanHtml(strSource);
                            strSource = strSource.Trim();
                        }
                        catch (Exception ex)
                        {
                            //如果找到错误
                            Log.SaveErrorLog("文章来源采集失败：" + "\r\n" + ex.Message + "," + strLink);
                            nStatusCode = 3;
                        }
                    }

                    // Author works like source: it is skipped when no start tag is configured.
                    if (!string.IsNullOrEmpty(strAuthorStartTag))
                    {
                        try
                        {
                            //再通过获取正则表达式找到指定的内容块              
                            Regex regauthor = new Regex(strAuthorStartTag + @"(?<content>[\s\S]*?)" + strAuthorEndTag, RegexOptions.Singleline);
                            //最后通过正则表达式获取结果
                            strAuthor = regauthor.Match(strAllHtml).Result("${content}");
                            strAuthor = StringHelper.CleanHtml(strAuthor);
                            strAuthor = strAuthor.Trim();
                        }
                        catch (Exception ex)
                        {
                            //如果找到错误
                            Log.SaveErrorLog("文章作者采集失败：" + "\r\n" + ex.Message + "," + strLink);
                            nStatusCode = 4;
                        }
                    }


                    // This step always assigns its own code (0, 5, 6 or 7) after the field steps
                    // above. Whenever a title was found, that code is the one STATUSCODE reports.
                    try
                    {
                        //把采集到的数据存储到数据库
                        ArticlesSQLiteDAL asDAL = new ArticlesSQLiteDAL();
                        // Duplicates are detected by link, and this check comes before the content
                        // check, so a stored link gives 6 even when its content is empty.
                        if (!asDAL.CheckArticleIsExist(strLink))          //检查文章是否存在
                        {
                            // Empty content gives code 5 and nothing is stored. A content regex
                            // that threw also leaves strContent empty, so it ends here too.
                            if (!string.IsNullOrEmpty(strContent))
                            {
                                Articles an = new Articles();
                                an.ArticleTitle = strTitle;
                                an.ArticleContent = strContent;
                                an.ArticleAuthor = strAuthor;
                                an.ArticleSource = strSource;
                                an.ArticleLink = strLink;
                                // The row count returned by the insert is ignored; code 0 is set
                                // as soon as the insert returns without throwing.
                                ArticlesSQLiteBLL asnewblls = new ArticlesSQLiteBLL();
                                asnewblls.InsertArticlesBLL(an);
                                nStatusCode = 0;
                            }
                            else
                            {
                                nStatusCode = 5;
                            }
                        }
                        else
                        {
                            nStatusCode = 6;
                        }
                    }
                    catch (Exception ex)
                    {
                        //如果出确
                        Log.SaveErrorLog("添加数据失败：" + "\r\n" + ex.Message + "," + strLink);
                        nStatusCode = 7;
                    }
                }
            }
            catch (Exception ex)
            {
                //如果出确
                Log.SaveErrorLog("根据文章链接获取文章对应的内容，并添加到数据库中 -> " + ex.Message);
                nStatusCode = 8;
            }
            // The write sits after both try blocks, so every run that completes records a code,
            // including 8. GetListPageLinks reads it only when this call finished within the time
            // limit.
            ini.WriteValue("CATCH", "STATUSCODE", nStatusCode);
        }
    }
}
