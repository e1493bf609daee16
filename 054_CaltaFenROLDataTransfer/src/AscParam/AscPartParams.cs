/*
 * Models the cover-code and table-list parts of an ASC parameter file. Each class has a static
 * CreateAscParam that recognises its own section names and builds the object from that section's
 * keys. The recognised names are exactly "Codes" or "Tables", or names containing "Code-" or
 * "Enum-" followed by digits. When the name does not match, the method returns null or hands the
 * section on. Containers take children through AddChild, which sets the child's parent: AsiCodes
 * accepts AsiCode and AsiEnum, and AsiTables accepts AsiTable. AsiCodes also acts as the FMDM
 * table for field enumeration, with each cover code as one field.
 */
namespace CaltaFen.ROL.DataTransfer.AscParam
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The parent stays null until SetParentParam, SetParentCodes or SetParent has been called on
    /// the part.
    /// </summary>
    public abstract class AscPartParamBase : AscParamBase
    {
        internal abstract AscParamBase ParentParam { get; }
    }

    internal class AsiCodes : AscPartParamBase, IAsiTableInfo
    {
        /// <summary>
        /// Set through SetParentParam; null before that.
        /// </summary>
        private AscParam _ascParam;
        /// <summary>保存所有的Code指标</summary>
        private readonly Dictionary<string, AsiCode> _asiCodes;
        /// <summary>
        /// Holds the same AsiCode objects as _asiCodes, keyed by Flag, but typed as fields for
        /// AllFields.
        /// </summary>
        private readonly Dictionary<string, IAsiFieldInfo> _asiFields;
        /// <summary>保存所有的枚举字典；Key表示[Enum-0]中的0</summary>
        private readonly Dictionary<string, AsiEnum> _asiEnums;
        /// <summary>保存封面代码的枚举字典对应，Key是封面代码的FLAG，值为枚举字典的名称</summary>
        private readonly Dictionary<string, string> _codeToEnumSection;

        /// <summary>
        /// Compared exactly, and with case, against the section name in CreateAscParam.
        /// </summary>
        private const string CodesSection = "Codes";

        internal override string WildSectionString
        {
            get { return CodesSection; }
        }

        /// <summary>封面代码指标个数</summary>
        public readonly int Count;

        //Codes
        //{
        //  Count = 15 //封面代码固定字段个数
        //}

        // ReSharper restore InconsistentNaming

        internal override bool AddChild(AscParamBase param)
        {
            // Returns false for parts other than codes and enums. A null part throws, and a
            // repeated Flag or enum section name throws from the Add helpers.
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            if (param is AsiCode)
            {
                AddAsiCode((AsiCode)param);
                return true;
            }
            else if (param is AsiEnum)
            {
                this.AddAsiEnum((AsiEnum)param);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Count comes from the Codes section and must not be negative. It serves only as the
        /// dictionaries' initial capacity and as the reported field and row count; nothing checks
        /// it against how many codes are actually added.
        /// </summary>
        private AsiCodes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentException("count值不能为负数");
            }
            // ReSharper disable InconsistentNaming  
            this.Count = count;
            // ReSharper restore InconsistentNaming

            _asiCodes = new Dictionary<string, AsiCode>(count);
            _asiEnums = new Dictionary<string, AsiEnum>(count);
            _asiFields = new Dictionary<string, IAsiFieldInfo>(count);
            _codeToEnumSection = new Dictionary<string, string>(count);
        }

        #region Internal member

        /// <summary>
        /// Each read copies the values into a new read-only list, so codes added later do not
        /// appear in a result taken earlier.
        /// </summary>
        internal IList<AsiCode> AllAsiCode
        {
            get { return _asiCodes.Values.ToList().AsReadOnly(); }
        }

        internal IList<AsiEnum> AllAsiEnum
        {
            get { return _asiEnums.Values.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Looks up in two steps: code Flag to enum section name, then section name to AsiEnum. It
        /// returns false when the code has no link, or when it names a section that was never
        /// added. Example: a code with EnumSection=Enum-701 and EnumWidth=5 resolves once an
        /// Enum-701 section has been added; with EnumWidth=0 it never resolves.
        /// </summary>
        internal bool TryGetEnumByAsiCode(string codeFlag, out AsiEnum asiEnum)
        {
            string enumSection;
            if (_codeToEnumSection.TryGetValue(codeFlag, out enumSection))
            {
                return _asiEnums.TryGetValue(enumSection, out asiEnum);
            }

            asiEnum = null;
            return false;
        }

        #endregion

        internal void SetParentParam(AscParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            _ascParam = param;
        }

        internal override AscParamBase ParentParam
        {
            get { return _ascParam; }
        }

        /// <summary>
        /// The Flag must be unique across codes, and the same object is stored both as a code and
        /// as a field. A link is recorded only when EnumSection is non-empty and EnumWidth is
        /// non-zero. The enum need not exist yet, since lookups resolve the name later.
        /// </summary>
        private void AddAsiCode(AsiCode code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }

            if (_asiCodes.ContainsKey(code.Flag))
            {
                throw new ArgumentException(string.Format("已经存在标识为{0}的封面代码指标", code.Flag), "code");
            }

            code.SetParentCodes(this);
            _asiCodes.Add(code.Flag, code);
            _asiFields.Add(code.Flag, code);

            if (!string.IsNullOrEmpty(code.EnumSection) && code.EnumWidth != 0)
            {
                _codeToEnumSection.Add(code.Flag, code.EnumSection);
            }
        }

        /// <summary>
        /// Keyed by the full section name, for instance Enum-701, which matches the EnumSection
        /// values that codes store.
        /// </summary>
        private void AddAsiEnum(AsiEnum asiEnum)
        {
            if (asiEnum == null)
            {
                throw new ArgumentNullException("asiEnum");
            }

            if (_asiEnums.ContainsKey(asiEnum.EnumSectionName))
            {
                throw new ArgumentException(string.Format("已经存在标识为{0}的枚举字典", asiEnum.EnumSectionName), "asiEnum");
            }

            asiEnum.SetParent(this);
            this._asiEnums.Add(asiEnum.EnumSectionName, asiEnum);
        }

        /// <summary>
        /// Only the exact section "Codes" builds an AsiCodes, and its Count must read as an
        /// integer. Any other name is tried as a cover code, then as an enum, and null comes back
        /// when neither pattern matches.
        /// </summary>
        public static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("传入的section为空串", "section");
            }

            if (iniReader == null)
            {
                throw new ArgumentNullException("iniReader");
            }

            int count;

            if (CodesSection.Equals(section))
            {
                if (!iniReader.TryGetIdentIntValue(section, "Count", out count))
                {
                    throw new ArgumentException("Codes的Count值对应的不是有效的数字");
                }

                return new AsiCodes(count);
            }

            return AsiCode.CreateAscParam(section, iniReader) ?? AsiEnum.CreateAscParam(section, iniReader);
        }


        #region implements IAsiTableInfo
        /// <summary>
        /// FieldCount and TotalRowCount both report the declared Count rather than the number of
        /// codes added; TotalColCount is fixed at 1.
        /// </summary>
        public int FieldCount
        {
            get { return Count; }
        }

        /// <summary>
        /// This fixed code is the key under which AscParamAdapter indexes this table.
        /// </summary>
        public string TableCode { get { return "FMDM"; } }

        public int TotalRowCount { get { return Count; } }

        public int TotalColCount
        {
            get
            {
                return 1;
            }
        }

        public IEnumerable<IAsiFieldInfo> AllFields
        {
            get { return _asiFields.Values; }
        }

        #endregion implements IAsiTableInfo

        /// <summary>
        /// Returns the same values as AllFields, in the dictionary's enumeration order; no separate
        /// ordering is applied.
        /// </summary>
        public IEnumerable<IAsiFieldInfo> GetAllFieldsWithOrder()
        {
            return AllFields;
        }
    }

    internal class AsiCode : AscPartParamBase, IAsiFieldInfo
    {
        private AsiCodes _parentCode;

        //封面代码标识基本结构，类似 [Code-0]
        private const string CodeSection = @"(?<=Code-)\d+";
        /// <summary>
        /// The pattern uses an unanchored lookbehind, so it matches any section name containing
        /// "Code-" followed by at least one digit. "Code-0" and "Code-15" match, while "Code-" and
        /// "Codes" do not.
        /// </summary>
        private static readonly Regex _Regex = new Regex(CodeSection);

        //Code-0
        //{
        //    EnumSection=Enum-701
        //    EnumWidth=0
        //    Flag=LJZBZ
        //    Name=军警账别

        //    Width=5
        //}

        public readonly string EnumSection;
        public readonly int EnumWidth;
        public readonly string Flag;
        public readonly string Name;    // not use now

        // ReSharper restore InconsistentNaming
        /// <summary>封面代码指标宽度</summary>
        public readonly int Width;

        internal override string WildSectionString
        {
            get { return CodeSection; }
        }

        internal override bool AddChild(AscParamBase param)
        {
            // 封面代码指标没有子节点
            return false;
        }

        /// <summary>
        /// AsiCodes.AddAsiCode calls this before storing the code. TableCode reads this parent, so
        /// it throws NullReferenceException on a code that was never added.
        /// </summary>
        internal void SetParentCodes(AsiCodes codes)
        {
            if (codes == null)
            {
                throw new ArgumentNullException("codes");
            }

            _parentCode = codes;
        }

        internal override AscParamBase ParentParam
        {
            get { return _parentCode; }
        }

        /// <summary>
        /// An empty Flag is rejected here, so a Code section without a Flag key fails to parse.
        /// </summary>
        private AsiCode(string flag, string name, int width, string enumSection, int enumWidth)
        {
            if (string.IsNullOrEmpty(flag))
            {
                throw new ArgumentException("封面指标代码不能为空");
            }

            // ReSharper disable InconsistentNaming
            this.Flag = flag;
            this.Name = name;
            this.Width = width;
            this.EnumSection = enumSection;
            this.EnumWidth = enumWidth;
            // ReSharper restore InconsistentNaming
        }

        /// <summary>根据指定的section字符串，创建ASC参数信息</summary>
        /// <param name="section"></param>
        /// <param name="iniReader"></param>
        /// <returns>如果当前section字符串无对应的参数解析，则返回空</returns>
        public static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("传入的section为空串", "section");
            }

            if (iniReader == null)
            {
                throw new ArgumentNullException("iniReader");
            }

            // EnumSection, Flag and Name default to empty strings when absent. EnumWidth and Width
            // must read as integers, or an ArgumentException names the section. A non-matching
            // section returns null, letting AsiCodes.CreateAscParam try the enum kind next.
            if (_Regex.IsMatch(section))
            {
                string enumSection;
                string tempStr = string.Empty;
                enumSection = iniReader.TryGetIdentStrValue(section, "EnumSection", out tempStr)
                                  ? tempStr
                                  : string.Empty;

                int enumWidth;
                if (!iniReader.TryGetIdentIntValue(section, "EnumWidth", out enumWidth))
                {
                    throw new ArgumentException(string.Format("【{0}】中的EnumWidth的值不是有效的数字", section));
                }

                string flag = iniReader.TryGetIdentStrValue(section, "Flag", out tempStr) ? tempStr : string.Empty;
                string name = iniReader.TryGetIdentStrValue(section, "Name", out tempStr) ? tempStr : string.Empty;
                int width;
                if (!iniReader.TryGetIdentIntValue(section, "Width", out width))
                {
                    throw new ArgumentException(string.Format("【{0}】中的Width的值不是有效的数字", section));
                }

                return new AsiCode(flag, name, width, enumSection, enumWidth);
            }

            return null;
        }
        #region implementes IAsiFieldInfo
        public string Code
        {
            get { return Flag; }
        }

        public string TableCode
        {
            get { return _parentCode.TableCode; }
        }


        #endregion implementes IAsiFieldInfo

    }

    internal class AsiEnum : AscPartParamBase
    {
        //Enum-701
        //{
        //    00="正常"
        //    01="军警冻账"
        //}

        private const string EnumSection = @"(?<=Enum-)\d+";
        /// <summary>
        /// Same unanchored form as the code pattern, matching names that contain "Enum-" followed
        /// by digits.
        /// </summary>
        private static readonly Regex _Regex = new Regex(EnumSection);

        public readonly string EnumSectionName;
        /// <summary>
        /// Maps an enum code to its display text; filled from the section's keys at parse time and
        /// extendable through AddEnumKeyValue.
        /// </summary>
        private Dictionary<string, string> _enumKeyValues;

        private AsiCodes _parentCodes;

        internal override string WildSectionString
        {
            get { return EnumSection; }
        }

        internal override bool AddChild(AscParamBase param)
        {
            return false;
        }

        private AsiEnum(string enumSectionName, Dictionary<string, string> enumKeyValues)
        {
            this.EnumSectionName = enumSectionName;
            this._enumKeyValues = enumKeyValues;
        }

        /// <summary>
        /// Both the code and the text must be non-empty, and the code must be new; a repeated code
        /// throws instead of overwriting.
        /// </summary>
        public void AddEnumKeyValue(string enumCode, string enumValue)
        {
            if (string.IsNullOrEmpty(enumCode))
            {
                throw new ArgumentException("不允许传入的enumCode编码为空字符串");
            }

            if (string.IsNullOrEmpty(enumValue))
            {
                throw new ArgumentException("不允许传入的enumValue为空字符串");
            }

            if (this._enumKeyValues.ContainsKey(enumCode))
            {
                throw new ArgumentException(string.Format("传入的编码{0}已存在", enumCode), "enumCode");
            }

            this._enumKeyValues.Add(enumCode, enumValue);
        }


        internal void SetParent(AsiCodes codes)
        {
            if (codes == null)
            {
                throw new ArgumentNullException("codes");
            }

            _parentCodes = codes;
        }

        internal override AscParamBase ParentParam
        {
            get { return _parentCodes; }
        }

        /// <summary>根据指定的section字符串，创建Asc参数信息</summary>
        /// <param name="section"></param>
        /// <param name="iniReader"></param>
        /// <returns>如果当前section字符串无对应的参数解析，则返回空</returns>
        internal static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("传入的section为空串", "section");
            }

            if (iniReader == null)
            {
                throw new ArgumentNullException("iniReader");
            }

            // Reads every key in the section with its string value, and the whole section name
            // becomes EnumSectionName; a key returned twice by the reader makes Dictionary.Add
            // throw.
            if (_Regex.IsMatch(section))
            {
                IList<string> allKeys = iniReader.GetAllIdentNamesBySection(section);
                var keyValues = new Dictionary<string, string>(allKeys.Count);

                foreach (var key in allKeys)
                {
                    keyValues.Add(key, iniReader.GetIdentStrValue(section, key));
                }

                return new AsiEnum(section, keyValues);
            }

            return null;
        }

        /// <summary>
        /// Returns the section name, the same value AsiCodes uses as the key for its enums.
        /// </summary>
        public string Code
        {
            get { return EnumSectionName; }
        }
    }

    internal class AsiTables : AscPartParamBase
    {
        private AscParam _ascParam;

        private const string AsiTablesSection = "Tables";
        /// <summary>
        /// Declared count from the Tables section, used only as the dictionary's initial capacity;
        /// a negative value makes the Dictionary constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public readonly int TableCount;
        /// <summary>
        /// Tables keyed by Flag; AllAsiTables, and through it the adapter's column order, follows
        /// this dictionary's enumeration.
        /// </summary>
        private readonly Dictionary<string, AsiTable> _tables;

        private AsiTables(int tableCount)
        {
            this.TableCount = tableCount;
            this._tables = new Dictionary<string, AsiTable>(this.TableCount);
        }

        internal IList<AsiTable> AllAsiTables
        {
            get { return this._tables.Values.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Throws ArgumentException for an unknown code; TryGetAsiTableByCode is the form for
        /// lookups where a miss is expected.
        /// </summary>
        internal AsiTable GetAsiTableByCode(string tableCode)
        {
            AsiTable table;
            if (this._tables.TryGetValue(tableCode, out table))
            {
                return table;
            }

            throw new ArgumentException(string.Format("Asc参数中不存在code为{0}的表单", tableCode));
        }

        internal bool TryGetAsiTableByCode(string tableCode, out AsiTable table)
        {
            return this._tables.TryGetValue(tableCode, out table);
        }

        internal override string WildSectionString
        {
            get { return AsiTablesSection; }
        }

        /// <summary>
        /// Accepts only AsiTable children and returns false for anything else.
        /// </summary>
        internal override bool AddChild(AscParamBase param)
        {
            if (param == null)
            {
                throw new NullReferenceException("param");
            }

            //增加AsiTable节点
            if (param is AsiTable)
            {
                this.AddAsiTable((AsiTable)param);
                return true;
            }

            return false;
        }

        internal void SetParentParam(AscParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            _ascParam = param;
        }

        internal override AscParamBase ParentParam
        {
            get { return _ascParam; }
        }

        /// <summary>
        /// Rejects null and any Flag already present, then sets the table's parent before storing
        /// it.
        /// </summary>
        private void AddAsiTable(AsiTable table)
        {
            // check valid
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            if (this._tables.ContainsKey(table.Flag))
            {
                throw new ArgumentException(string.Format("表单{0}已经存在", table.Flag));
            }

            table.SetParentTables(this);

            this._tables.Add(table.Flag, table);
        }

        internal static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section))
            {
                throw new ArgumentException("传入的section为空串", "section");
            }

            if (iniReader == null)
            {
                throw new ArgumentNullException("iniReader");
            }

            // Matches "Tables" exactly and with case, and requires an integer Count; every other
            // section name is passed unchanged to AsiTable.CreateAscParam.
            if (AsiTablesSection.Equals(section)) //表示封面表
            {
                int count;

                if (!iniReader.TryGetIdentIntValue(section, "Count", out count))
                {
                    throw new ArgumentException("Tables的Count值对应的不是有效的数字");
                }

                return new AsiTables(count);
            }

            return AsiTable.CreateAscParam(section, iniReader);
        }
    }

}
