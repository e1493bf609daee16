/*
 * Reads an .ini file once, at construction, into a two-level dictionary of section to key to value
 * and answers lookups from that dictionary. The Get methods throw ArgumentException when the
 * section, the key or an integer parse is missing, while the Try methods return false with an
 * empty or zero result. Parsing throws on a key line before any section, on a line that does not
 * split into exactly one key and one value, and on a repeated section or key. Names are matched
 * case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.DataTransfer
{
    #region 关于.ini文件的读取类
    /// <summary>
    /// 对.ini文件的内容进行二层字典分组并返回
    /// 限制：1、每个节内部的key-value对不能重复，会抛异常
    ///       2、节内部的键值不可再带有等号"="，否则会抛异常
    /// </summary>
    class IniUtil : IIniUtilReader
    {
        // [Ini] section统一用上划线分隔
        internal const string WildSectionStr = @"^\[\w+(-)*\w*\]$";
        /// <summary>
        /// A section name is word characters with at most one run of hyphens inside, so
        /// [Escape-Str] matches but [a-b-c] does not and is then parsed as a key line.
        /// </summary>
        static readonly Regex _SectionRegex = new Regex(WildSectionStr);
        static readonly char[] _EqualSplit = new[] { '=' };

        //节中包含的ident:identValue
        private readonly Dictionary<string, Dictionary<string, string>> _sectionValues;

        //获取第一级节点:.ini文件中的节
        public IList<string> GetAllSections()
        {
            // Returns a read-only copy of the section names, so later changes to the dictionary do
            // not show through it.
            return _sectionValues.Keys.ToList().AsReadOnly();
        }

        public IList<string> GetAllIdentNamesBySection(string section)
        {
            Dictionary<string, string> identNameAndValues;
            if (_sectionValues.TryGetValue(section, out identNameAndValues))
            {
                IList<string> identNames = identNameAndValues.Keys.ToList().AsReadOnly();
                return identNames;
            }
            throw new ArgumentException(string.Format("不存在section为【{0}】的值", section));
        }

        public bool TryGetAllIdentNameBySection(string section, out IList<string> identNames)
        {
            Dictionary<string, string> identNameAndValues;
            if (_sectionValues.TryGetValue(section, out identNameAndValues))
            {
                identNames = identNameAndValues.Keys.ToList().AsReadOnly();
                return true;
            }
            // A missing section still yields an empty list and never null.
            identNames = new List<string>(0);
            return false;
        }

        public bool TryGetIdentStrValue(string section, string identName, out string identValue)
        {
            Dictionary<string, string> identNameAndValues;
            if (_sectionValues.TryGetValue(section, out identNameAndValues)
                && identNameAndValues.TryGetValue(identName, out identValue))
            {
                return true;
            }
            identValue = string.Empty;
            return false;
        }

        public bool TryGetIdentIntValue(string section, string identName, out int identValue)
        {
            Dictionary<string, string> identNameAndValues;

            string iniValue;

            // A value that is present but not an integer also returns false, with identValue set
            // to 0.
            if (_sectionValues.TryGetValue(section, out identNameAndValues)
                && identNameAndValues.TryGetValue(identName, out iniValue)
                && int.TryParse(iniValue, out identValue))
            {
                return true;
            }
            identValue = 0;
            return false;

        }


        public int GetIdentIntValue(string section, string identName)
        {
            Dictionary<string, string> identNameAndValues;

            string iniValue;

            int identValue;

            if (_sectionValues.TryGetValue(section, out identNameAndValues)
                && identNameAndValues.TryGetValue(identName, out iniValue)
                && int.TryParse(iniValue, out identValue))
            {
                return identValue;
            }

            throw new ArgumentException(string.Format("ini文件中不存在有效的Section为【{0}】键为【{1}】的值", section, identName));

        }

        public string GetIdentStrValue(string section, string identName)
        {
            Dictionary<string, string> identNameAndValues;
            string identValue;
            if (_sectionValues.TryGetValue(section, out identNameAndValues)
                && identNameAndValues.TryGetValue(identName, out identValue))
            {
                return identValue;
            }
            throw new ArgumentException(string.Format("ini文件中不存在【{0}】中键为【{1}】的值", section, identName));
        }
        /// <summary>
        /// Blank lines are skipped, and each key line is assigned to the most recent section
        /// header.
        /// </summary>
        public IniUtil(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentException("传入的文件路径为空");




            if (!File.Exists(filePath))
                throw new FileNotFoundException("", filePath);

            _sectionValues = new Dictionary<string, Dictionary<string, string>>();

            using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Default))
            {
                //当前配置节内部键值对的集合
                string currSectionStr = string.Empty;
                Dictionary<string, string> currIdentAndValues = null;
                int currLineNum = 0;
                while (!sr.EndOfStream)
                {
                    currLineNum++;
                    var singleRow = sr.ReadLine();

                    if (!string.IsNullOrEmpty(singleRow))
                    {
                        // Only spaces are trimmed, so tabs around a line stay and can keep a
                        // header from matching.
                        var trimLeft=singleRow.TrimStart(new char[]{' '});

                        singleRow = trimLeft.TrimEnd(new char[]{' '});
                    
                    }
                    if (string.IsNullOrEmpty(singleRow))
                    {
                        continue;
                    }

                    //如果是配置区域则新开辟一个字典保存节内部的键值
                    if (_SectionRegex.IsMatch(singleRow))
                    {
                        // Strips bracket characters from both ends, so [Main] is stored as Main.
                        var trimLeft=singleRow.TrimStart(new char[]{'['});

                        currSectionStr = trimLeft.TrimEnd(new char[]{']'});

                        currIdentAndValues = new Dictionary<string, string>();
                        // Dictionary.Add throws ArgumentException when a section name repeats.
                        _sectionValues.Add(currSectionStr, currIdentAndValues);
                        continue;
                    }
                    // A key line before any section header is a format error.
                    if (currIdentAndValues == null)
                    {
                        throw new ArgumentException(string.Format("ini配置文件第【{0}】行格式有误",currLineNum), "filePath");
                    }
                    // "a=" gives an empty value, while "a=b=c" splits into three parts and is
                    // rejected.
                    var identAndValutStr = singleRow.Split(_EqualSplit);
                    if (identAndValutStr.Length != 2)
                    {
                        throw new ArgumentException(string.Format("ini配置文件第【{0}】行格式有误", currLineNum), "filePath");
                    }

                    // Key and value are trimmed of whitespace, and a repeated key in one section
                    // throws.
                    currIdentAndValues.Add(identAndValutStr[0].Trim(), identAndValutStr[1].Trim());
                }
            }
        }
    }
    #endregion
}
