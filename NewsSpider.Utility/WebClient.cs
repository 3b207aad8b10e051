/*
 * Downloads a page as raw bytes and decodes them with the chosen Encoding, which is UTF-8 unless
 * set. Any charset the server reports is not used. The decoded text is kept in RespHtml.
 */
using System.Text;

namespace NewsSpider.Utility
{
    /// <summary>
    /// 网页读取类：按指定编码取得网页文本
    /// </summary>
    public class WebClient
    {
        private Encoding m_Encoding = Encoding.UTF8;
        private string m_RespHtml = "";

        /// <summary>
        /// 网页编码
        /// </summary>
        public Encoding Encoding
        {
            get { return m_Encoding; }
            set { m_Encoding = value; }
        }

        /// <summary>
        /// 网页内容
        /// </summary>
        public string RespHtml
        {
            get { return m_RespHtml; }
        }

        /// <summary>
        /// 打开网页，读取失败时抛出异常
        /// </summary>
        public void OpenRead(string strUrl)
        {
            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                // If DownloadData throws, m_RespHtml keeps the text of the previous page.
                m_RespHtml = m_Encoding.GetString(client.DownloadData(strUrl));
            }
        }
    }
}
