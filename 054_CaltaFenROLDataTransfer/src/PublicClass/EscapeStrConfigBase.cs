/*
 * Loads character substitution rules from an INI file and applies them to strings in both
 * directions. ReOpenIniFile finds the file through GetConfigFilePath and reparses it only when its
 * write time has changed. On a reparse, GenerateDic fills three dictionaries, and then one
 * alternation regex is compiled from each dictionary. ReturnEscapeStr turns configured replace
 * strings into single characters. The restore methods turn those characters back into their
 * replace strings: one variant leaves tabs untouched, and another deletes the characters. Until
 * ReOpenIniFile has loaded rules, the escape and restore methods return their input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.JavaLib.text;
using System.IO;
using PM.Definitions.Provider;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class EscapeStrConfigBase: IEscapeStrConfig
    {
        /// <summary>
        /// INI section and key names. Rule i is read from the keys oldstr{i} and replacestr{i}, for
        /// i from 0 to count-1. CCSM is read as an integer flag.
        /// </summary>
        const string Section = "stringreplacesec";
        const string Count = "count";
        const string OldStr = "oldstr";
        const string ReplaceStr = "replacestr";
        const string Ccsm = "CCSM";
        /// <summary>
        /// Cached config path: null means it has not been resolved yet, and empty means the file
        /// was missing at the last check.
        /// </summary>
        private string _iniFilePath = null;
        private IniFiles _iniFile = null;
        /// <summary>
        /// Escape rules, keyed by replace string. Each value is the one-character string built from
        /// that rule's oldstr code.
        /// </summary>
        protected Dictionary<string, string> _replaceDic = new Dictionary<string, string>();
        /// <summary>
        /// Reverse rules, mapping character to replace string. The WithoutTab copy leaves out any
        /// rule whose character is a tab.
        /// </summary>
        protected Dictionary<string, string> _replaceDicExWithTab = new Dictionary<string, string>();
        protected Dictionary<string, string> _replaceDicExWithoutTab = new Dictionary<string, string>();
        /// <summary>
        /// Write time of the file last parsed. ReOpenIniFile compares against it so an unchanged
        /// file is not parsed again.
        /// </summary>
        private DateTime _lastModifyTime;
        /// <summary>
        /// Each pattern string also acts as a flag. When it is empty there are no rules, and the
        /// matching Regex is not used even if an older instance is still held.
        /// </summary>
        private string _regexStr = string.Empty;
        private Regex _regexEscape = null;
        private string _reRegexStrWithTab = string.Empty;
        private Regex _reRegexEscapeWithTab = null;

        private string _reRegexStrWithoutTab = string.Empty;
        private Regex _reRegexEscapeWithoutTab = null;
        /// <summary>
        /// True when the CCSM key holds a nonzero integer. It is set each time GenerateDic parses
        /// the file.
        /// </summary>
        public bool IsReplaceCcsm { get; private set; }

        public EscapeStrConfigBase()
        {
            
        }
        //获取配置文件路径
        protected string GetConfigFilePath()
        {
            // The path is resolved once. A web request's physical application path is preferred,
            // and the AppDomain base directory is the fallback.
            if (this._iniFilePath == null)
            {
                string phyPath = string.Empty;
                if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null)
                {
                    phyPath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath;
                }
                else if(System.AppDomain.CurrentDomain.BaseDirectory!=null)
                {
                    phyPath = System.AppDomain.CurrentDomain.BaseDirectory;

                }else
                {
                    throw new DataUpDownLoadException("HttpContextRequest为空");
                }
                // Resolves to <root>\Data\TmpFile\TaltalixDownLoad\NbExe\strReplace.Ini.
                string dataPath = Path.Combine(phyPath, "Data");
                string tmpFilePath = Path.Combine(dataPath, "TmpFile");
                string jopDownloadPath = Path.Combine(tmpFilePath, "TaltalixDownLoad");
                string nbExePath = Path.Combine(jopDownloadPath, "NbExe");
                this._iniFilePath = Path.Combine(nbExePath, "strReplace.Ini");
                
            }
            // A missing file sets the cached path to empty. Because empty is not null, the block
            // above does not resolve the path again, so later calls keep returning empty.
            if (!File.Exists(this._iniFilePath))
            {
                this._iniFilePath = string.Empty;
                return this._iniFilePath;
            }
            return this._iniFilePath;
        }
        /// <summary>
        /// 重新获取转义配置文件
        /// </summary>
        public void ReOpenIniFile()
        {
            this.GetConfigFilePath();
            // Without a config file, all rules and pattern strings are cleared, so every escape
            // and restore call passes strings through unchanged.
            if (string.IsNullOrEmpty(this._iniFilePath))
            {
                this._iniFile = null;
                _replaceDic.Clear();
                _replaceDicExWithTab.Clear();
                _replaceDicExWithoutTab.Clear();
                _regexStr = string.Empty;
                this._reRegexStrWithoutTab = string.Empty;
                this._reRegexStrWithTab = string.Empty;
                return;
            }
            DateTime tempTime = File.GetLastWriteTime(this._iniFilePath);
            // Reparse only when the file's write time has moved or nothing is loaded yet. A repeat
            // call on an unchanged file keeps the current dictionaries and regexes.
            if (tempTime != this._lastModifyTime || this._iniFile == null)
            {
                this._lastModifyTime = tempTime;
                this._iniFile = new IniFiles(this._iniFilePath);
                _replaceDic.Clear();
                _replaceDicExWithTab.Clear();
                _replaceDicExWithoutTab.Clear();
                // GenerateDic must run first, because the three pattern builders read the
                // dictionaries it fills.
                this.GenerateDic();
                this.ReturnRegexStr();
                this.ReturnReRegexStrWithTab();
                this.ReturnReRegexStrWithoutTab();

            }
        }
        //取替换串的字典
        protected void GenerateDic()
        {
            if (this._iniFile == null)
            {
                return;
            }
            // A missing count reads as 0, which gives no rules.
            int count = _iniFile.ReadInteger(Section, Count, 0);
            IsReplaceCcsm = Convert.ToBoolean(_iniFile.ReadInteger(Section, Ccsm, 0));
            this._replaceDic.Clear();
            this._replaceDicExWithTab.Clear();
            this._replaceDicExWithoutTab.Clear();
            int oldIntStr = 0;
            string tempReplaceStr = string.Empty;
            string tempReplaceKey = string.Empty;
            string tempKey = string.Empty;
            string tempValue = string.Empty;
            for (int i = 0; i < count; i++)
            {
                tempReplaceKey = OldStr + i.ToString();
                tempKey = ReplaceStr + i.ToString();
                // oldstr holds a character code. A missing key reads as 0 and yields U+0000, and
                // Convert.ToChar throws OverflowException for codes outside 0 to 65535.
                oldIntStr = _iniFile.ReadInteger(Section, tempReplaceKey, 0);
                tempReplaceStr = _iniFile.ReadString(Section, tempKey, string.Empty);
                // Example: oldstr0=65 and replacestr0=xy give _replaceDic["xy"]="A", and "A" maps
                // back to "xy" in both reverse maps.
                tempValue = Convert.ToChar(oldIntStr).ToString();
                // An empty replace string gets no escape rule. It still gets a reverse rule
                // mapping its character to empty, so restoring deletes that character.
                if (!string.IsNullOrEmpty(tempReplaceStr))
                {
                    // Dictionary.Add throws ArgumentException when two rules share a replace
                    // string; the adds below do the same when two rules share a character code.
                    this._replaceDic.Add(tempReplaceStr, tempValue);
                }
                if (!string.IsNullOrEmpty(tempValue))
                {
                    this._replaceDicExWithTab.Add(tempValue, tempReplaceStr);
                    // Tab rules stay out of the WithoutTab map, so ReturnReEscapeStrWithoutTab
                    // leaves tab characters as they are.
                    if (tempValue != "\t")
                    {
                        this._replaceDicExWithoutTab.Add(tempValue, tempReplaceStr);
                    }
                }
                
            }
        }
        protected void ReturnRegexStr()
        {
            // With no rules the pattern is cleared, so escaping returns the input as is.
            if (this._replaceDic.Count == 0)
            {
                this._regexStr = string.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            string tempValue = string.Empty;
            foreach (KeyValuePair<string, string> item in this._replaceDic)
            {
                // Keys are escaped so that regex metacharacters match literally. Keys are joined
                // with |, and then the trailing | is cut off. For example, the keys xy and a.b
                // give the pattern xy|a\.b.
                tempValue = Regex.Escape(item.Key);
                sb.Append(tempValue).Append("|");
            }
            sb.Length = sb.Length - 1;
            this._regexStr = sb.ToString();
            if (!string.IsNullOrEmpty(this._regexStr))
            {
                this._regexEscape = new Regex(this._regexStr);
            }
        }
        #region 正式转义
        /// <param name="oldStr">需要替换成转换串的源字符串</param>
        public string ReturnEscapeStr(string oldStr)
        {
            if (string.IsNullOrEmpty(this._regexStr))
            {
                return oldStr;
            }
            // Replace makes one left-to-right pass, so inserted characters are never rescanned.
            // Example: with the rule xy→A, "axyb" becomes "aAb". When one key is a prefix of
            // another, the alternative listed first in the dictionary's enumeration order wins at
            // that position.
            string result = this._regexEscape.Replace(oldStr, new MatchEvaluator(ReplaceFun));
            return result;
        }
        private string ReplaceFun(Match match)
        {
            // Each match text is exactly one of the keys the pattern was built from, so this
            // lookup finds a value.
            return _replaceDic[match.Value];
        }
        #endregion
        #region 还原
        /// <param name="oldStr">需要替换成转换原始的源字符串</param>
        public string ReturnReEscapeStrWithoutTab(string oldStr)
        {
            if (string.IsNullOrEmpty(this._reRegexStrWithoutTab))
            {
                return oldStr;
            }
            
            // Every mapped character except tab is replaced by its replace string, so "aAb" goes
            // back to "axyb". The keys are single characters, so matches cannot overlap.
            string result = this._reRegexEscapeWithoutTab.Replace(oldStr, new MatchEvaluator(ReReplaceFunWithoutTab));
            return result;
        }
        public string ReturnReEscapeStrUseEmpty(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            // Deletes every mapped character, tab included. The keys are single characters, so the
            // order of the Replace calls does not change the result.
            foreach (KeyValuePair<string, string> item in this._replaceDicExWithTab)
            {
                oldStr = oldStr.Replace(item.Key, string.Empty);
            }
            return oldStr;
        }
        public string ReturnReEscapeStrWithTab(string oldStr)
        {
            if (string.IsNullOrEmpty(this._reRegexStrWithTab))
            {
                return oldStr;
            }
            
            // Same as the WithoutTab version, except that tab characters are restored too when a
            // tab rule exists.
            string result = this._reRegexEscapeWithTab.Replace(oldStr, new MatchEvaluator(ReReplaceFunWithTab));
            return result;
        }
        //为了处理客户要求将\t转换成/\t有些忧虑，所以用这个方法进行去用转换转回的 
        private string ReturnReTabEscapeStr(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            string tempStr = string.Empty;
            // Without a tab rule, the input comes back unchanged.
            if (this._replaceDicExWithTab.TryGetValue("\t", out tempStr))
            {
                return oldStr.Replace("\t", tempStr);
            }
            return oldStr;

        }
        //得到转化为\t的串
        private string ReturnReTabStr()
        {
            string tempStr = string.Empty;
            // Returns the replace string configured for the tab character, or empty when there is
            // none.
            if (this._replaceDicExWithTab.TryGetValue("\t", out tempStr))
            {
                return tempStr;
            }
            return string.Empty;
        }
        private void ReturnReRegexStrWithoutTab()
        {
            // Built the same way as the escape pattern, but from the reverse map's
            // single-character keys, so the result is an alternation of escaped characters.
            if (this._replaceDicExWithoutTab.Count == 0)
            {
                this._reRegexStrWithoutTab = string.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            string tempValue = string.Empty;
            foreach (KeyValuePair<string, string> item in this._replaceDicExWithoutTab)
            {
                tempValue = Regex.Escape(item.Key);
                sb.Append(tempValue).Append("|");
            }
            sb.Length = sb.Length - 1;
            this._reRegexStrWithoutTab = sb.ToString();
            if (!string.IsNullOrEmpty(this._reRegexStrWithoutTab))
            {
                this._reRegexEscapeWithoutTab = new Regex(this._reRegexStrWithoutTab);
            }
        }
        private void ReturnReRegexStrWithTab()
        {
            if (this._replaceDicExWithTab.Count == 0)
            {
                this._reRegexStrWithTab = string.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            string tempValue = string.Empty;
            foreach (KeyValuePair<string, string> item in this._replaceDicExWithTab)
            {
                tempValue = Regex.Escape(item.Key);
                sb.Append(tempValue).Append("|");
            }
            sb.Length = sb.Length - 1;
            this._reRegexStrWithTab = sb.ToString();
            if (!string.IsNullOrEmpty(this._reRegexStrWithTab))
            {
                this._reRegexEscapeWithTab = new Regex(this._reRegexStrWithTab);
            }
        }

        private string ReReplaceFunWithTab(Match match)
        {
            // Each match is one of the single-character keys this pattern was built from, so the
            // lookup finds a value.
            return _replaceDicExWithTab[match.Value];
        }
        private string ReReplaceFunWithoutTab(Match match)
        {
            return _replaceDicExWithoutTab[match.Value];
        }
        #endregion
    }
}
