/*
 * Writes temporary text and byte files in the system default encoding and supplies the TMP1_
 * table-name prefix. Three SaveToFile overloads replace a file's content, SaveToFileEnd appends,
 * and ChangeFileEnd cuts the tail before writing a new one. Each method opens and closes its own
 * FileStream, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.ParamIO.Common
{
    public class StringUtil
    {
        /// <summary>
        /// ProcessTalbeName prepends this prefix, and the TMP1_ file names in ColNameClass share
        /// it.
        /// </summary>
        public const string TableFix = "TMP1_";
        /// <summary>
        /// Line feed followed by carriage return, the reverse of CR-LF; WriteLine in SaveToFile
        /// ends lines with Environment.NewLine, not this value.
        /// </summary>
        public const string SplictStr = "\n\r";

        /// <summary>
        ///  写入fileName文件
        /// </summary>
        public static void SaveToFile(List<string> list, string fileName)
        {
            // Create replaces the content of an existing file.
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
               
                // Encoding.Default is the ANSI code page on .NET Framework and UTF-8 on .NET Core,
                // so readers must use the same encoding; a null list throws at foreach after the
                // file has already been emptied.
                using (System.IO.StreamWriter swpk = new System.IO.StreamWriter(fs, System.Text.Encoding.Default))
                {
                    foreach (string str in list)
                    {
                        swpk.WriteLine(str);
                    }
                }
                
                
            }
        }

        /// <summary>
        ///  写入fileName文件
        /// </summary>
        public static void SaveToFile(string value, string fileName)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {

                using (System.IO.StreamWriter swpk = new System.IO.StreamWriter(fs, System.Text.Encoding.Default))
                {
                    string str = "";
                    // A null or empty value still leaves the file created and emptied, with
                    // nothing written.
                    if (!string.IsNullOrEmpty(value))
                    {
                        str = value;
                    }
                    Char[] chr = str.ToCharArray(); 
                    
                    swpk.Write(chr,0, chr.Length );
                }


            }
        }

        /// <summary>
        ///  写入fileName文件
        /// </summary>
        public static void SaveToFile(byte[] value, string fileName)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                // A null array gives an empty file rather than an exception.
                if (value != null)
                {
                    fs.Write(value, 0, value.Length);
                }
            }
        }

        /// <summary>
        ///  追加在文件最后
        /// </summary>
        public static void SaveToFileEnd(string value, string fileName)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps existing bytes and starts at position 0, so this seek is what
                // makes the writes append instead of overwriting the start.
                fs.Seek(0, System.IO.SeekOrigin.End);
                using (System.IO.StreamWriter swpk = new System.IO.StreamWriter(fs, System.Text.Encoding.Default))
                {
                    string str = "";
                    if (!string.IsNullOrEmpty(value))
                    {
                        str = value;
                    }
                    Char[] chr = str.ToCharArray();

                    swpk.Write(chr, 0, chr.Length);
                }


            }
        }


        /// <summary>
        /// Shortens the file by oldValue.Length, then writes value. The writer starts at the
        /// new end of the file.
        /// </summary>
        public static void ChangeFileEnd(string value,string oldValue, string fileName)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
            {
                // Counts characters as bytes: with oldValue "\n\r" a 10-byte file drops to 8
                // before value is added; oldValue longer than the file throws, and multi-byte
                // characters cut too little.
                fs.SetLength(fs.Length - (oldValue == null ? "" : oldValue).Length);
                // SetLength leaves the position at 0, so without this seek the new text would
                // overwrite the file's start.
                fs.Seek(0, System.IO.SeekOrigin.End);
                using (System.IO.StreamWriter swpk = new System.IO.StreamWriter(fs, System.Text.Encoding.Default))
                {
                    string str = "";
                    if (!string.IsNullOrEmpty(value))
                    {
                        str = value;
                    }
                    Char[] chr = str.ToCharArray();

                    swpk.Write(chr, 0, chr.Length);
                }


            }
        }

        /// <summary>
        /// 加载的临时表增加前缀
        /// </summary>
        public string ProcessTalbeName(string tableName)
        {
            // Instance method, unlike the rest, so it needs a StringUtil object; "TASK" becomes
            // "TMP1_TASK".
            return TableFix + tableName;
        }
    }
}
