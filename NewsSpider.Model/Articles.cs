/*
 * Holds one collected article as plain properties. Each property reads and writes straight through
 * a private backing field with no checks, so every value, null or empty included, is kept exactly
 * as assigned.
 */
using System;

namespace NewsSpider.Model
{
    /// <summary>
    /// 文章实体
    /// </summary>
    public class Articles
    {
        /// <summary>
        /// 文章编号
        /// </summary>
        private int m_ArticleId;
        /// <summary>
        /// Reads 0 until something assigns it; the setter takes any int, negative or zero alike.
        /// </summary>
        public int ArticleId
        {
            get { return m_ArticleId; }
            set { m_ArticleId = value; }
        }
        /// <summary>
        /// 文章标题
        /// </summary>
        private string m_ArticleTitle;
        /// <summary>
        /// Like the other string properties here, this reads null until it is set.
        /// </summary>
        public string ArticleTitle
        {
            get { return m_ArticleTitle; }
            set { m_ArticleTitle = value; }
        }
        /// <summary>
        /// 文章链接
        /// </summary>
        private string m_ArticleLink;
        public string ArticleLink
        {
            get { return m_ArticleLink; }
            set { m_ArticleLink = value; }
        }
        /// <summary>
        /// 文章内容
        /// </summary>
        private string m_ArticleContent;
        /// <summary>
        /// No length limit or trimming is applied, so content of any size is held as one string.
        /// </summary>
        public string ArticleContent
        {
            get { return m_ArticleContent; }
            set { m_ArticleContent = value; }
        }
        /// <summary>
        /// 文章来源
        /// </summary>
        private string m_ArticleSource;
        public string ArticleSource
        {
            get { return m_ArticleSource; }
            set { m_ArticleSource = value; }
        }
        /// <summary>
        /// 文章作者
        /// </summary>
        private string m_ArticleAuthor;
        public string ArticleAuthor
        {
            get { return m_ArticleAuthor; }
            set { m_ArticleAuthor = value; }
        }
        /// <summary>
        /// 入库时间
        /// </summary>
        private DateTime m_AddDate;
        /// <summary>
        /// Unassigned, this reads DateTime.MinValue, the struct default, and whatever Kind the
        /// assigned value carries is kept.
        /// </summary>
        public DateTime AddDate
        {
            get { return m_AddDate; }
            set { m_AddDate = value; }
        }
    }
}
