/*
 * Writes section data as INI text: a "[section]" line followed by "key=value" lines. The
 * KeyValueDic overloads write to the file path given at construction, into a caller's
 * MemoryStream, or into a byte array, taking keys in GetAllKeys order. WriteAllValuesToFile takes
 * nested plain dictionaries and writes their entries in enumeration order. A key with an empty or
 * null value is written as "key=".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    public class IniWrite
    {
        private string _path;
        public IniWrite(string path)
        {
            _path = path;
        }

        /// <summary>
        /// 将所有的值写到指定文件里面
        /// </summary>
        /// <param name="values"></param>
        public void WriteAllValues(Dictionary<string, KeyValueDic> values)
        {
            // Passing false overwrites any existing file, and this StreamWriter constructor uses
            // UTF-8 without a byte order mark.
            using (var writer = new StreamWriter(this._path, false))
            {
                foreach (var pair in values)
                {
                    var section = pair.Key;
                    writer.Write("[");
                    writer.Write(section);
                    writer.WriteLine("]");
                    var keys = pair.Value.GetAllKeys();
                    foreach (var key in keys)
                    {
                        var title = key;
                        var fieldName = pair.Value.GetMappingValue(title);
                        writer.Write(title);
                        writer.Write("=");
                        writer.WriteLine(fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// 将所有的映射文件写到内存流里面
        /// </summary>
        /// <param name="values"></param>
        /// <param name="mappingDataStream"></param>
        public static void WriteAllValuesToStream(Dictionary<string, KeyValueDic> values, ref MemoryStream mappingDataStream)
        {
            // The stream must exist already; the method writes into it and does not create one.
            if (mappingDataStream == null)
            {
                throw new ArgumentNullException("mappingDataStream");
            }
            
            // The writer leaves mappingDataStream open, so the caller can read it back after
            // this call.
            using (var writer = new StreamWriter(mappingDataStream, new UTF8Encoding(false, true), 1024, true))
            {
                foreach (var pair in values)
                {
                    var section = pair.Key;
                    writer.Write("["); 
                    writer.Write(section); 
                    writer.WriteLine("]");
                    var keys = pair.Value.GetAllKeys();
                    foreach (var key in keys)
                    {
                        var title = key;
                        var fieldName = pair.Value.GetMappingValue(title);
                        writer.Write(title);
                        writer.Write("=");
                        writer.WriteLine(fieldName);
                    }
                }
            }
        }


        /// <summary>
        /// 将ini文件写到byte数组里面
        /// </summary>
        /// <param name="values"></param>
        public static byte[] GetBytes(Dictionary<string, KeyValueDic> values)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream))
                {
                    foreach (var pair in values)
                    {
                        var section = pair.Key;
                        writer.Write("[");
                        writer.Write(section);
                        writer.WriteLine("]");
                        var keys = pair.Value.GetAllKeys();
                        foreach (var key in keys)
                        {
                            var title = key;
                            var fieldName = pair.Value.GetMappingValue(title);
                            writer.Write(title);
                            writer.Write("=");
                            writer.WriteLine(fieldName);
                        }
                    }
                    // Flushing moves the writer's buffered text into the stream; without it
                    // ToArray could miss some or all of the output.
                    writer.Flush();
                    return stream.ToArray();
                }
            }
        }

        public static void WriteAllValuesToFile(Dictionary<string, Dictionary<string, string>> values, string filePath)
        {
            // A null or empty input still creates or truncates the file, leaving it empty.
            if (values == null || values.Count == 0)
            {
                File.WriteAllText(filePath, string.Empty);
                return;
            }
            using (var writer = new StreamWriter(filePath))
            {
                foreach (var pair in values)
                {
                    var section = pair.Key; // 任务名称
                    writer.Write("["); // 向文件中写入section
                    writer.Write(section);
                    writer.WriteLine("]");
                    var innerDic = pair.Value;
                    foreach (var innerPair in innerDic)
                    {
                        var title = innerPair.Key;
                        var fieldName = innerPair.Value; ;
                        writer.Write(title);
                        writer.Write("=");
                        writer.WriteLine(fieldName);
                    }
                }
            }
        }
    }
}
