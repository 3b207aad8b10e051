/*
 * Appends text lines to .log files in the program directory. Both log kinds share one lock, so
 * appends from several threads in this process do not interleave.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NewsSpider.Utility
{
    /// <summary>
    /// 日志类：日志文件在程序目录下
    /// </summary>
    public class Log
    {
        private static object m_Lock = new object();

        //写错误日志，每行带时间
        public static void SaveErrorLog(string strMessage)
        {
            SaveLog(Application.StartupPath + "\\error.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strMessage);
        }

        //写采集状态日志，strKind为日志名称，如catch_success
        public static void SaveHTMLLog(string strLine, string strKind)
        {
            // strKind picks the file name, so catch_success gives catch_success.log. These lines
            // carry no timestamp.
            SaveLog(Application.StartupPath + "\\" + strKind + ".log", strLine);
        }

        private static void SaveLog(string strFileName, string strLine)
        {
            lock (m_Lock)
            {
                File.AppendAllText(strFileName, strLine + "\r\n", Encoding.UTF8);
            }
        }
    }
}
