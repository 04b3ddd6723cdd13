/*
 * Keeps report header entries as name-to-value pairs and stores them as a text file with one
 * "name=value" line per entry. ToLines produces the lines for both save paths, and Read parses
 * them back into a new instance. The folder-and-name methods and the full-path backup methods
 * share the same format and differ only in how the path is built. Every path passes through
 * ToLocalPath first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ReportOperate.DataClass
{
    /// <summary>
    /// 报告抬头数据，文件每行一个 name=value
    /// </summary>
    public class CReport_Data
    {
        /// <summary>
        /// 抬头项：名 → 值
        /// </summary>
        public Dictionary<string, string> cTitleItems { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 清空抬头项
        /// </summary>
        public void Init()
        {
            this.cTitleItems.Clear();
        }

        /// <summary>
        /// 拷贝到另一个报告
        /// </summary>
        public void CopyTo(CReport_Data other)
        {
            // The copy constructor gives the other report its own dictionary, so adding or
            // removing entries on either side afterwards leaves the other untouched.
            other.cTitleItems = new Dictionary<string, string>(this.cTitleItems);
        }

        /// <summary>
        /// 保存为 sFolder\sName_Report.rep
        /// </summary>
        public void SaveFile(string sFolder, string sName)
        {
            // Unlike SaveBackUpFile, this does not create the folder, so the folder must already
            // exist; an existing file is overwritten.
            File.WriteAllLines(ToLocalPath(sFolder + "\\" + sName + "_Report.rep"), this.ToLines());
        }

        /// <summary>
        /// 打开 sFolder\sName_Report.rep，失败返回 null 和信息
        /// </summary>
        public CReport_Data OpenFile(string sFolder, string sName, ref string sInfo)
        {
            // The result is a fresh object built by Read; this instance's entries are neither used
            // nor changed, so the caller must keep the returned value.
            return Read(sFolder + "\\" + sName + "_Report.rep", ref sInfo);
        }

        /// <summary>
        /// 保存备份，文件夹不存在时创建
        /// </summary>
        public void SaveBackUpFile(string sPath)
        {
            sPath = ToLocalPath(sPath);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllLines(sPath, this.ToLines());
        }

        /// <summary>
        /// 打开备份，失败返回 null 和信息
        /// </summary>
        public CReport_Data OpenBackUpFile(string sPath, ref string sInfo)
        {
            return Read(sPath, ref sInfo);
        }

        private List<string> ToLines()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> item in this.cTitleItems)
            {
                // Read splits at the first '=', so a value may itself contain '=': "a=b=c" reads
                // back as key "a" with value "b=c".
                lines.Add(item.Key + "=" + item.Value);
            }
            return lines;
        }

        private static CReport_Data Read(string sPath, ref string sInfo)
        {
            sPath = ToLocalPath(sPath);
            if (!File.Exists(sPath))
            {
                sInfo = "报告文件不存在: " + sPath;
                return null;
            }
            CReport_Data data = new CReport_Data();
            foreach (string sLine in File.ReadAllLines(sPath))
            {
                int nPos = sLine.IndexOf('=');
                // IndexOf gives -1 for a line with no '=' and 0 for a line that starts with '=';
                // both are skipped, so blank lines and empty keys are dropped. A repeated key
                // keeps its last value.
                if (nPos > 0)
                {
                    data.cTitleItems[sLine.Substring(0, nPos)] = sLine.Substring(nPos + 1);
                }
            }
            return data;
        }

        /// <summary>
        /// 调用者以 '\' 拼接路径，换成本机的分隔符
        /// </summary>
        private static string ToLocalPath(string sPath)
        {
            // On Windows the separator is already '\', so nothing changes; elsewhere
            // "dir\\x_Report.rep" becomes "dir/x_Report.rep".
            return sPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
