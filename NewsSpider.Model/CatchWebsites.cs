/*
 * Describes one news site to collect from: its number, name and address, pairs of start and end
 * marker strings for the list, link, title, content, author and source, and a page charset name.
 * Every property is a plain get/set over a private field. Nothing checks that a pair is complete,
 * that a start differs from its end, or that a value is non-null. Each string reads null until
 * assigned, and SiteId reads 0.
 */
namespace NewsSpider.Model
{
    /// <summary>
    /// 新闻站点实体
    /// </summary>
    public class CatchWebsites
    {
        /// <summary>
        /// 站点编号
        /// </summary>
        private int m_SiteId;
        /// <summary>
        /// Accepts any int; nothing in this class keeps it unique across sites.
        /// </summary>
        public int SiteId
        {
            get { return m_SiteId; }
            set { m_SiteId = value; }
        }
        /// <summary>
        /// 站点名称
        /// </summary>
        private string m_SiteName;
        public string SiteName
        {
            get { return m_SiteName; }
            set { m_SiteName = value; }
        }
        /// <summary>
        /// 站点地址
        /// </summary>
        private string m_SiteUrl;
        /// <summary>
        /// Stored as given, with no check that it parses as a URL or is absolute.
        /// </summary>
        public string SiteUrl
        {
            get { return m_SiteUrl; }
            set { m_SiteUrl = value; }
        }
        /// <summary>
        /// 采集列表(开始字符)
        /// </summary>
        private string m_TagStartList;
        /// <summary>
        /// The list pair's names put Start or End before List, while the link pair below puts Link
        /// first (TagLinkStart, TagLinkEnd); match the exact name when reading or setting a pair.
        /// </summary>
        public string TagStartList
        {
            get { return m_TagStartList; }
            set { m_TagStartList = value; }
        }
        /// <summary>
        /// 采集列表(结束字符)
        /// </summary>
        private string m_TagEndList;
        public string TagEndList
        {
            get { return m_TagEndList; }
            set { m_TagEndList = value; }
        }
        /// <summary>
        /// 采集链接(开始字符)
        /// </summary>
        private string m_TagLinkStart;
        public string TagLinkStart
        {
            get { return m_TagLinkStart; }
            set { m_TagLinkStart = value; }
        }
        /// <summary>
        /// 采集链接(结束字符)
        /// </summary>
        private string m_TagLinkEnd;
        /// <summary>
        /// Setting only one half of a pair is allowed; the other half keeps its previous value,
        /// null by default.
        /// </summary>
        public string TagLinkEnd
        {
            get { return m_TagLinkEnd; }
            set { m_TagLinkEnd = value; }
        }
        /// <summary>
        /// 采集标题(开始字符)
        /// </summary>
        private string m_TagStartTitle;
        public string TagStartTitle
        {
            get { return m_TagStartTitle; }
            set { m_TagStartTitle = value; }
        }
        /// <summary>
        /// 采集标题(结束字符)
        /// </summary>
        private string m_TagEndTitle;
        public string TagEndTitle
        {
            get { return m_TagEndTitle; }
            set { m_TagEndTitle = value; }
        }
        /// <summary>
        /// 采集内容(开始字符)
        /// </summary>
        private string m_TagStartContent;
        /// <summary>
        /// Content markers are ordinary strings too, so markers containing markup or whitespace are
        /// kept character for character.
        /// </summary>
        public string TagStartContent
        {
            get { return m_TagStartContent; }
            set { m_TagStartContent = value; }
        }
        /// <summary>
        /// 采集内容(结束字符)
        /// </summary>
        private string m_TagEndContent;
        public string TagEndContent
        {
            get { return m_TagEndContent; }
            set { m_TagEndContent = value; }
        }
        /// <summary>
        /// 采集作者(开始字符)
        /// </summary>
        private string m_TagStartAuthor;
        public string TagStartAuthor
        {
            get { return m_TagStartAuthor; }
            set { m_TagStartAuthor = value; }
        }
        /// <summary>
        /// 采集作者(结束字符)
        /// </summary>
        private string m_TagEndAuthor;
        public string TagEndAuthor
        {
            get { return m_TagEndAuthor; }
            set { m_TagEndAuthor = value; }
        }
        /// <summary>
        /// 采集来源(开始字符)
        /// </summary>
        private string m_TagStartSource;
        public string TagStartSource
        {
            get { return m_TagStartSource; }
            set { m_TagStartSource = value; }
        }
        /// <summary>
        /// 采集来源(结束字符)
        /// </summary>
        private string m_TagEndSource;
        public string TagEndSource
        {
            get { return m_TagEndSource; }
            set { m_TagEndSource = value; }
        }
        /// <summary>
        /// 页面字符集("UTF-8","GB2312";)
        /// </summary>
        private string m_PageCharset;
        /// <summary>
        /// Held as a free string, such as the example names in the summary; nothing here checks
        /// that it names a real encoding or normalizes its case.
        /// </summary>
        public string PageCharset
        {
            get { return m_PageCharset; }
            set { m_PageCharset = value; }
        }
    }
}
