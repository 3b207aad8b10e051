/*
 * Keeps every progress message in one static buffer for the life of the process, each message
 * ending in CRLF. GetMessage returns all of it, since nothing here clears it.
 */
using System.Text;

namespace NewsSpider.Utility
{
    /// <summary>
    /// 公共变量：保存采集过程中的提示信息
    /// </summary>
    public class PublicValue
    {
        private static StringBuilder m_Message = new StringBuilder();

        //添加一行提示信息
        public static void SaveMessage(string strMessage)
        {
            m_Message.Append(strMessage + "\r\n");
        }

        //取得全部提示信息
        public static string GetMessage()
        {
            return m_Message.ToString();
        }
    }
}
