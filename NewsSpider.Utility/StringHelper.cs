/*
 * Strips every <...> tag and then decodes entities, so "<p>a &amp; b</p>" becomes "a & b". Because
 * decoding comes after stripping, an encoded "&lt;b&gt;" stays as text.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace NewsSpider.Utility
{
    /// <summary>
    /// 字符串处理类
    /// </summary>
    public class StringHelper
    {
        //去掉HTML标记，只留文本
        public static string CleanHtml(string strHtml)
        {
            return WebUtility.HtmlDecode(Regex.Replace(strHtml, "<[^>]*>", ""));
        }
    }
}
