/*
 * Static helpers for the data-exchange module: a check for two upload domain ids, a recursive
 * directory copy, lookup of an execution log file under the folder configured in
 * TaltalixDownConst, and builders for the option page's script path and URL. None of them keeps
 * state, so they can be called in any order.
 */
using System;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Exceptions;
using System.IO;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixConst
    {
        public static string GetTaltalixSysOptionJs = "~/Modules/DataExchange/TallaVo/Js/TaltalixSysOption.js";

        public const string UrlRequestDomain = "Domain";

        /// <summary>
        /// True only for these two exact ids. The comparison is ordinal and case-sensitive, and
        /// null gives false.
        /// </summary>
        public static bool IsTaltalixDownModule(string domainId)
        {
            return (domainId == "Client_TaltalixUpLoad" || domainId == "Client_TaltalixPopUpLoad");
        }

        /// <summary>
        /// Copies every file and subfolder of srcDir into tgtDir, overwriting files that already
        /// exist, and recurses once per subfolder.
        /// </summary>
        public static void CopyDirectory(string srcDir, string tgtDir)
        {
            DirectoryInfo srcInfo = new DirectoryInfo(srcDir);
            DirectoryInfo tgtInfo = new DirectoryInfo(tgtDir);

            // A trailing backslash is added before the prefix test, so "C:\ab\" does not count as
            // inside "C:\a\". Equal paths still match and throw.
            string srcPath = srcInfo.FullName.TrimEnd('\\') + @"\";
            string tgtPath = tgtInfo.FullName.TrimEnd('\\') + @"\";
            // This runs before the existence checks, so a nested target throws even when the
            // source is missing.
            if (tgtPath.StartsWith(srcPath, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception("父目录不能拷贝到子目录！");
            }

            // A missing source is a silent no-op, and the target is not created.
            if (!srcInfo.Exists)
            {
                return;
            }

            if (!tgtInfo.Exists)
            {
                tgtInfo.Create();
            }

            FileInfo[] fileInfoArr = srcInfo.GetFiles();
            for (int i = 0; i < fileInfoArr.Length; i++)
            {
                File.Copy(fileInfoArr[i].FullName, tgtInfo.FullName + @"\" + fileInfoArr[i].Name, true);
            }

            DirectoryInfo[] subDirInfoArr = srcInfo.GetDirectories();
            for (int j = 0; j < subDirInfoArr.Length; j++)
            {
                CopyDirectory(subDirInfoArr[j].FullName, tgtInfo.FullName + @"\" + subDirInfoArr[j].Name);
            }
        }

        /// <summary>
        /// Returns the full path of the log file named by order only if both the folder and the
        /// file exist; otherwise it returns an empty string, which callers must test for.
        /// </summary>
        public static string GetNbExeLog(string order)
        {
            if (Directory.Exists(TaltalixDownConst.TaltalixNbExeLogFolder))
            {
                string log = Path.Combine(TaltalixDownConst.TaltalixNbExeLogFolder, order);
                if (File.Exists(log))
                {
                    return log;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// For example, domainName "X" yields
        /// "~/Modules/DataExchange/TallaVo/TaltalixSysOption.ascx&amp;Domain=X".
        /// </summary>
        public static string GetTaltalixSysOptionUrl(string domainName)
        {
            return string.Format("~/Modules/DataExchange/TallaVo/TaltalixSysOption.ascx&{0}={1}", UrlRequestDomain, domainName);
        }
    }


}
