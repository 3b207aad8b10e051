/*
 * Reads and writes key=value lines grouped under [section] headers. Every call loads the whole
 * file into a list, and a write saves the whole list back. FindSection and FindKey return line
 * indexes, which GetString and WriteValue then read or replace. A section runs from its header to
 * the next line that begins with "[" after trimming.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NewsSpider.Utility
{
    /// <summary>
    /// INI配置文件读写类：与Windows的配置文件函数一样，每次调用都直接读写文件
    /// </summary>
    public class IniFile
    {
        private string m_FileName;      //配置文件路径

        public IniFile(string strFileName)
        {
            m_FileName = strFileName;
        }

        /// <summary>
        /// 读取字符串，找不到节或键时返回默认值
        /// </summary>
        public string GetString(string strSection, string strKey, string strDefault)
        {
            List<string> ltLines = ReadLines();
            int nIndex = FindKey(ltLines, strSection, strKey);
            if (nIndex < 0)
            {
                return strDefault;
            }
            string strLine = ltLines[nIndex];
            return strLine.Substring(strLine.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// 写入字符串，没有节或键时添加
        /// </summary>
        public void WriteValue(string strSection, string strKey, string strValue)
        {
            List<string> ltLines = ReadLines();
            int nIndex = FindKey(ltLines, strSection, strKey);
            if (nIndex >= 0)
            {
                // The whole line is rewritten, so any spacing around '=' and the key's old letter
                // case are replaced by strKey.
                ltLines[nIndex] = strKey + "=" + strValue;
            }
            else
            {
                int nSection = FindSection(ltLines, strSection);
                if (nSection < 0)
                {
                    ltLines.Add("[" + strSection + "]");
                    nSection = ltLines.Count - 1;
                }
                //插在本节最后一行之后
                int nEnd = nSection + 1;
                // The loop walks past every line of the section, blank ones included. With the
                // lines [A], x=1, [B], writing A.y stops at index 2 and inserts y just before [B].
                while (nEnd < ltLines.Count && !ltLines[nEnd].Trim().StartsWith("["))
                {
                    nEnd++;
                }
                ltLines.Insert(nEnd, strKey + "=" + strValue);
            }
            // The file is saved as UTF-8 without a byte order mark; ReadLines also reads a file
            // that has one.
            File.WriteAllLines(m_FileName, ltLines.ToArray(), new UTF8Encoding(false));
        }

        /// <summary>
        /// 写入整数
        /// </summary>
        public void WriteValue(string strSection, string strKey, int nValue)
        {
            WriteValue(strSection, strKey, nValue.ToString());
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(m_FileName))
            {
                // A missing file reads as empty, so GetString returns the default and the first
                // WriteValue creates the file.
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(m_FileName, Encoding.UTF8));
        }

        private static int FindSection(List<string> ltLines, string strSection)
        {
            for (int i = 0; i < ltLines.Count; i++)
            {
                // Headers are matched after trimming and ignoring case. If a header is repeated,
                // only the first one counts.
                if (string.Equals(ltLines[i].Trim(), "[" + strSection + "]", StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> ltLines, string strSection, string strKey)
        {
            int nSection = FindSection(ltLines, strSection);
            if (nSection < 0)
            {
                return -1;
            }
            for (int i = nSection + 1; i < ltLines.Count && !ltLines[i].Trim().StartsWith("["); i++)
            {
                int nEqual = ltLines[i].IndexOf('=');
                // The test nEqual > 0 skips lines that have no '=' or that start with it.
                if (nEqual > 0 && string.Equals(ltLines[i].Substring(0, nEqual).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
