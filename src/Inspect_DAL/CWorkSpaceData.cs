/*
 * Bundles the datums, program groups, CAD views and coordinate-system data of a workspace, and
 * offers a static helper that updates one key in an INI-style text file by rewriting the whole
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CoordSystem;
using Inspect_Model;

namespace Inspect_DAL
{
    /// <summary>
    /// 工作空间数据
    /// </summary>
    public class CWorkSpaceData
    {
        /// <summary>
        /// 基准
        /// </summary>
        public CDatamList cBaseEles { get; set; }

        /// <summary>
        /// 程序组
        /// </summary>
        public CProGroupList cProGroupList { get; set; }

        /// <summary>
        /// CAD 数据
        /// </summary>
        public CCadData cCadData { get; set; }

        /// <summary>
        /// 坐标系数据
        /// </summary>
        public CPcsManageData cPcsManageData { get; set; }

        /// <summary>
        /// 在 INI 文件的 [section] 下写 key=value，文件、节或键没有时新建，其余保持不变。
        /// 路径中的 '\' 换成本机的分隔符；文件夹不存在时返回 false。
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string file)
        {
            file = file.Replace('\\', Path.DirectorySeparatorChar);
            // Only the folder is checked; a missing file is created by the write below.
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(file))))
            {
                return false;
            }
            List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file)) : new List<string>();
            // Headers are compared after trimming, and only the first matching section is edited.
            int nSection = lines.FindIndex(line => line.Trim() == "[" + section + "]");
            if (nSection < 0)
            {
                lines.Add("[" + section + "]");
                nSection = lines.Count - 1;
            }
            // Any later line starting with "[" ends the section; if there is none, the section
            // runs to the end of the file.
            int nEnd = lines.FindIndex(nSection + 1, line => line.Trim().StartsWith("["));
            if (nEnd < 0)
            {
                nEnd = lines.Count;
            }
            // The search covers only the lines between the header and the section end, so the
            // count is 0 for an empty section. Keys are compared using the trimmed text before the
            // first "=".
            int nKey = lines.FindIndex(nSection + 1, nEnd - nSection - 1, line => line.Split('=')[0].Trim() == key);
            if (nKey < 0)
            {
                // A new key goes at the end of its section: ["[A]","x=1","[B]"] with key y becomes
                // ["[A]","x=1","y=v","[B]"].
                lines.Insert(nEnd, key + "=" + value);
            }
            else
            {
                lines[nKey] = key + "=" + value;
            }
            // Overwrites the whole file with the edited lines.
            File.WriteAllLines(file, lines);
            return true;
        }
    }
}
