/*
 * Classifies paths by their extension or content and builds new file names for the document
 * converters. Every Is* extension check takes the extension from Path.GetExtension, lower-cases it
 * and compares it with the constants at the top, so changing a constant changes every check that
 * uses it. IsOfficeFile chains IsWord, IsExcel and IsPpt. GenerateFileName and ReplaceExtension
 * keep the directory and replace only the file name. The extension checks and the three regex
 * checks throw ArgumentNullException for a null or empty argument instead of returning false.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.UI.Common.OpenOffice
{
    public static class FileHelper
    {
        /// <summary>
        /// These are compared with an already lower-cased extension, so they must stay lower case
        /// and keep the leading dot; IsHtml accepts both the .htm and the .html form.
        /// </summary>
        public const string xlsExtension = ".xls";
        public const string xlsExtension2 = ".xlsx";
        public const string wordExtension = ".doc";
        public const string wordExtension2 = ".docx";
        public const string pptExtension = ".ppt";
        public const string pptExtension2 = ".pptx";
        public const string pdfExtension = ".pdf";
        public const string htmlExtension = ".html";
        public const string htmExtension = ".htm";

        private static readonly Random sharedRandom = new Random();

        /// <summary>
        /// 生成新文件名称
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static string GenerateFileName(string filepath)
        {
            // One shared Random serves every call, so calls in the same tick still draw different
            // numbers alongside the seconds-resolution timestamp.
            Random r = sharedRandom;
            int next;
            // System.Random is not safe for concurrent use, so draws from the shared instance are
            // serialised; only the draw itself is held under the lock.
            lock (r)
            {
                next = r.Next();
            }
            string extension = Path.GetExtension(filepath);
            // For a bare file name this is an empty string, and Path.Combine then returns the new
            // name on its own.
            string path = Path.GetDirectoryName(filepath); //返回地址
            // The new name is 14 timestamp digits, then the non-negative random int, then the
            // original extension. For draw 12345 and input C:\a\报告.pdf the result is C:\a\
            // followed by the 14 digits, 12345 and .pdf, so none of the original base-name
            // characters remain.
            string filename = string.Format("{0}{1}{2}", DateTime.Now.ToString("yyyyMMddhhmmss"), next.ToString(), extension);
            return Path.Combine(path, filename);
        }

        /// <summary>
        /// 是否包含中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsChinaString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                throw new ArgumentNullException("str");
            }

            // Matches one character in the CJK Unified Ideographs range U+4E00 to U+9FA5, so a
            // single such character anywhere in the string gives true.
            Regex regex = new Regex("[\u4e00-\u9fa5]");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否文件路径
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsFilePath(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                throw new ArgumentNullException("str");
            }

            // The pattern is anchored only at the start. It needs a drive letter and a backslash,
            // then optional folders made of whitespace, dots, hyphens and word characters, each
            // ending in a backslash, then a name with word characters on either side of one more
            // character. Text after that match is not checked, and relative, UNC or forward-slash
            // paths do not match.
            Regex regex = new Regex(@"^(?<fpath>([a-zA-Z]:\\)([\s\.\-\w]+\\)*)(?<fname>[\w]+.[\w]+)");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否url
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsUrl(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                throw new ArgumentNullException("str");
            }

            Regex regex = new Regex("http(s)?://([\\w-]+\\.)+[\\w-]+(/[\\./?%&amp;=\\w-]*)?");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// 是否exlce
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsExcel(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            // Path.GetExtension keeps the dot and returns an empty string for a name without one,
            // so such a path gives false; ToLower lets .XLS or .Xlsx match as well.
            string _extension = Path.GetExtension(filePath).ToLower();
            if (_extension == xlsExtension || _extension == xlsExtension2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否word
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsWord(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            string _extension = Path.GetExtension(filePath).ToLower();
            if (_extension == wordExtension || _extension == wordExtension2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否powerPoint
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsPpt(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            string _extension = Path.GetExtension(filePath).ToLower();
            if (_extension == pptExtension || _extension == pptExtension2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否office文件
        /// </summary>
        /// <param name="filePath"></param>
        public static bool IsOfficeFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            // Each helper repeats the argument check and the extension lookup, so the result is
            // true exactly for .doc, .docx, .xls, .xlsx, .ppt and .pptx in any letter case.
            if (IsWord(filePath))
            {
                return true;
            }

            if (IsExcel(filePath))
            {
                return true;
            }

            if (IsPpt(filePath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否pdf文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsPdf(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            string _extension = Path.GetExtension(filePath).ToLower();
            if (_extension == pdfExtension)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否html
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsHtml(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }

            string _extension = Path.GetExtension(filePath).ToLower();
            if (_extension == htmExtension || _extension == htmlExtension)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 替换扩展名称
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string ReplaceExtension(string filePath, string extension)
        {
            // The extension must begin with a dot, and anything after it, including nothing, is
            // accepted, so "." alone passes and gives a name ending in a dot.
            Regex regex = new Regex("^[\\.]{1}.*$");
            if (!regex.IsMatch(extension))
            {
                throw new System.Exception("文件扩展名前少“.”");
            }
            string path = Path.GetDirectoryName(filePath); //返回地址
            // Only the last extension is swapped: a.b.doc with ".pdf" becomes a.b.pdf in the same
            // directory.
            string filename = string.Format("{0}{1}", Path.GetFileNameWithoutExtension(filePath), extension);
            return Path.Combine(path, filename);
        }

    }
}
