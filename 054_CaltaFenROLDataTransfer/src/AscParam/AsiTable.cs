/*
 * Models the parameter sections of an ASC file that are read through an IIniUtilReader. AsiTable
 * builds one table from a section whose name contains "Table-" followed by digits, AsiField holds
 * one cell of that table, and AsiTaskConfig holds the "ASIConfig" section. AsiTable.CreateAscParam
 * reads the table header and then walks every row and column. For each cell it creates an AsiField
 * and passes it to AddChild, which indexes the field three ways and sets the field's back link to
 * the table. Row and column numbers in the ini keys are 1-based, while AsiField and every
 * row/column lookup use 0-based numbers. Both factories return null rather than throw when the
 * section name does not fit their pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.DataTransfer.AscParam
{
    #region AsiTable节点内参数

    /// <summary>
    /// 代表一个参数表。对应的asc文件中的 "Table-n" 一节(section)。
    /// </summary>
    internal class AsiTable : AscPartParamBase, IAsiTableInfo
    {
        /// <summary>
        /// Owning collection, set through SetParentTables and returned by ParentParam; null until
        /// then.
        /// </summary>
        private AsiTables _parentTables;
        private string _section;
        /// <summary>
        /// Cells keyed by FieldCode; Dictionary.Add in AddAsiField makes a repeated code throw
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<string, AsiField> _asiFields;
        /// <summary>
        /// The same cells keyed by Code, which AsiField returns as FieldCode, exposed as
        /// IAsiFieldInfo through AllFields.
        /// </summary>
        private readonly Dictionary<string, IAsiFieldInfo> _asiFieldInfos;
        /// <summary>
        /// The same cells keyed by a 0-based "row.col" string, e.g. the ini key "2.3" is stored
        /// under "1.2"; read by GetFieldByRowAndCol.
        /// </summary>
        private readonly Dictionary<string, IAsiFieldInfo> _asiFieldInfosWithRowCol;

        /// <summary>
        /// 创建者
        /// </summary>
        public readonly string Creator;

        /// <summary>
        /// 表标识
        /// </summary>
        public readonly string Flag;

        /// <summary>
        /// 是否记录表
        /// </summary>
        public readonly int IsRecTable;

        /// <summary>
        /// 计量单位
        /// </summary>
        public readonly string Meter;

        /// <summary>
        /// 表号
        /// </summary>
        public readonly string Number;

        /// <summary>
        /// 副标题
        /// </summary>
        public readonly string SubTitle;

        /// <summary>
        /// 标题
        /// </summary>
        public readonly string Title;

        private const string AsiTableSectionFormat = "Table-{0}";

        /// <summary>
        /// The lookbehind matches the digits after "Table-"; the pattern is not anchored, so
        /// IsMatch accepts any section name that contains that text anywhere, e.g. "Table-12".
        /// </summary>
        private const string AsiTableSection = @"(?<=Table-)\d+"; //这是匹配Table- 后跟一个或多个数字

        private static readonly Regex _Regex = new Regex(AsiTableSection);


        internal override string WildSectionString
        {
            get
            {
                // Throws InvalidOperationException while _section is null or empty.
                if (string.IsNullOrEmpty(_section)) throw new InvalidOperationException();
                return _section;
            }
        }

        /// <summary>
        /// Only AsiField children are accepted and indexed; anything else returns false and is not
        /// stored.
        /// </summary>
        internal override bool AddChild(AscParamBase param)
        {
            if (param is AsiField)
            {
                AddAsiField((AsiField)param);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 参数表的水平方向填报项的个数
        /// </summary>
        public int HoriCount { get; private set; }

        /// <summary>
        /// 参数表的垂直方向填报项的个数
        /// </summary>
        public int VertCount { get; private set; }


        /// <summary>
        /// 获取所有的Asi参数表中的填报项(field)信息。
        /// </summary>
        /// <returns></returns>
        internal IList<AsiField> GetAllFields()
        {
            // ToList copies the values, so the returned read-only list does not follow later
            // additions; its order is the dictionary's enumeration order.
            return _asiFields.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// 根据填报项code，获取对应的asi参数表中的信息。如果没有找到则抛出异常(ArgumentException)
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        internal AsiField GetAsiFieldByCode(string fieldCode)
        {
            AsiField asiField;
            // Unlike TryGetAsiFieldByCode, a missing code throws ArgumentException with the code
            // in its message.
            if (_asiFields.TryGetValue(fieldCode, out asiField))
                return asiField;
            throw new ArgumentException(string.Format("Asc参数中不存在code为{0}的指标", fieldCode));
        }

        /// <summary>
        /// 根据填报项code，获取对应的asi参数表中的信息。如果没有找到返回false
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <param name="asiField"></param>
        /// <returns></returns>
        public bool TryGetAsiFieldByCode(string fieldCode, out AsiField asiField)
        {
            return _asiFields.TryGetValue(fieldCode, out asiField);
        }

        private AsiTable(string creator,
        string flag, int isRecTable, string meter, string number, string subtitle, string title, int horiCount, int verCount)
        {
            // Flag and Meter are required, and an empty string is rejected the same as null.
            // Negative counts are rejected, but zero is allowed and gives a table with no cells.
            if (string.IsNullOrEmpty(flag)) throw new ArgumentNullException("flag");
            if (string.IsNullOrEmpty(meter)) throw new ArgumentNullException("meter");
            if (horiCount < 0) throw new ArgumentException("表列总数不能小于0");
            if (verCount < 0) throw new ArgumentException("表行总数不能小于0");


            Creator = creator;
            Flag = flag;
            IsRecTable = isRecTable;
            Meter = meter;
            Number = number;
            SubTitle = subtitle;
            Title = title;
            HoriCount = horiCount;
            VertCount = verCount;

            // Pre-sizes all three dictionaries for one entry per cell, e.g. 4 rows by 3 columns
            // gives 12; CreateAscParam adds exactly one field per cell.
            int capacity = verCount * horiCount;
            _asiFields = new Dictionary<string, AsiField>(capacity);
            _asiFieldInfos = new Dictionary<string, IAsiFieldInfo>(capacity);
            _asiFieldInfosWithRowCol = new Dictionary<string, IAsiFieldInfo>(capacity);
        }

        internal IAsiFieldInfo GetFieldByRowAndCol(int row, int col)
        {
            // row and col are 0-based; a pair with no field makes the dictionary indexer throw
            // KeyNotFoundException.
            return _asiFieldInfosWithRowCol[string.Format("{0}.{1}", row, col)];
        }

        #region IAscParamInfo

        #region override
        internal override AscParamBase ParentParam
        {
            get { return _parentTables; }
        }

        internal void SetParentTables(AsiTables asiTables)
        {
            if (asiTables == null) throw new ArgumentNullException("asiTables");
            _parentTables = asiTables;
        }
        #endregion



        private void AddAsiField(AsiField field)
        {
            if (field == null) throw new ArgumentNullException("field");
            // Field numbers are 0-based, so HoriCount-1 is the last allowed column; e.g. with
            // HoriCount 3, ColNumber 3 (ini column 4) throws. Negative numbers are not checked.
            if (field.ColNumber > HoriCount - 1)
                throw new ArgumentException(string.Format("添加的field的列号{0}大于表的总列数{1}", field.ColNumber, HoriCount), "field");
            if (field.RowNumber > VertCount - 1)
                throw new ArgumentException(string.Format("添加的field的行号{0}大于表的总行数{1}", field.RowNumber, VertCount), "field");
            // The code index is written first, so a duplicate FieldCode throws before either of
            // the other dictionaries or the parent link changes. A repeated row/column pair throws
            // on the third Add, after the first two dictionaries already hold the field.
            _asiFields.Add(field.FieldCode, field);
            _asiFieldInfos.Add(field.Code, field);
            _asiFieldInfosWithRowCol.Add(string.Format("{0}.{1}", field.RowNumber, field.ColNumber), field);

            // The back link is set only after all three indexes succeed; AsiField.TableCode
            // depends on it.
            field.SetParentTable(this);
        }

        internal static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            // Both arguments are checked before the pattern test, so an empty name throws instead
            // of returning null.
            if (string.IsNullOrEmpty(section)) throw new ArgumentException("传入的section为空串", "section");
            if (iniReader == null) throw new ArgumentNullException("iniReader");

            if (_Regex.IsMatch(section))
            {
                // The two counts read here set both the loop bounds below and the range checks in
                // AddAsiField.
                string creator = iniReader.GetIdentStrValue(section, "Creator");
                string flag = iniReader.GetIdentStrValue(section, "Flag");
                int horiCount = iniReader.GetIdentIntValue(section, "HoriCount");
                int isRecTable = iniReader.GetIdentIntValue(section, "IsRecTable");
                string meter = iniReader.GetIdentStrValue(section, "Meter");
                string number = iniReader.GetIdentStrValue(section, "Number");
                string subtitle = iniReader.GetIdentStrValue(section, "SubTitle");
                string title = iniReader.GetIdentStrValue(section, "Title");
                int verCount = iniReader.GetIdentIntValue(section, "VertCount");

                var asiTable = new AsiTable(creator, flag, isRecTable, meter, number, subtitle, title, horiCount, verCount);

                // Walks row by row over 1-based ini numbers. Each cell reads the keys "r.c" (its
                // code), "r.c.Attrib", "r.c.Comment" and "r.c.DecLen"; e.g. row 2, column 3 reads
                // "2.3" and "2.3.Attrib".
                for (int rowIndex = 1; rowIndex <= verCount; rowIndex++)
                    for (int colIndex = 1; colIndex <= horiCount; colIndex++)
                    {
                        string fieldCode = string.Format("{0}.{1}", rowIndex, colIndex);
                        string fieldAttr = string.Format("{0}.{1}.Attrib", rowIndex, colIndex);
                        string fieldComment = string.Format("{0}.{1}.Comment", rowIndex, colIndex);
                        string fieldDec = string.Format("{0}.{1}.DecLen", rowIndex, colIndex);

                        string fieldCodeStr = iniReader.GetIdentStrValue(section, fieldCode);
                        string fieldAttrStr = iniReader.GetIdentStrValue(section, fieldAttr);

                        string fieldCommentStr = string.Empty;
                        // The comment is read with TryGetIdentStrValue and its boolean result is
                        // ignored, so the field takes whatever the reader leaves in the out value.
                        iniReader.TryGetIdentStrValue(section, fieldComment, out fieldCommentStr);
                        int fieldLen = iniReader.GetIdentIntValue(section, fieldDec);

                        // Passes 1-based indexes; the AsiField constructor turns them into 0-based
                        // RowNumber and ColNumber.
                        var field = new AsiField(fieldCodeStr, fieldAttrStr, fieldCommentStr, fieldLen, rowIndex, colIndex);
                        //表内唯一的索引是code和行列
                        asiTable.AddChild(field);
                    }
                return asiTable;
            }
            // A section name that lacks the pattern yields null rather than an exception.
            return null;
        }
        #endregion

        #region implement IAsiTableInfo

        public int FieldCount
        {
            get { return this._asiFields.Count; }
        }

        public string TableCode
        {
            get { return Flag; }
        }

        public int TotalRowCount
        {
            get { return this.VertCount; }
        }

        public int TotalColCount
        {
            get { return this.HoriCount; }
        }

        /// <summary>
        /// Enumerates in dictionary order, not row/column order; GetAllFieldsWithOrder gives the
        /// ordered sequence.
        /// </summary>
        public IEnumerable<IAsiFieldInfo> AllFields
        {
            get { return this._asiFieldInfos.Values; }
        }


        /// <summary>
        /// Builds a row-major list over 0-based indexes, e.g. a 2x2 table gives 0.0, 0.1, 1.0, 1.1.
        /// Any position without a field makes GetFieldByRowAndCol throw.
        /// </summary>
        public IEnumerable<IAsiFieldInfo> GetAllFieldsWithOrder()
        {
            IList<IAsiFieldInfo> all = new List<IAsiFieldInfo>(this.FieldCount);
            int rowCount = this.TotalRowCount;
            int colCount = this.TotalColCount;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < colCount; colIndex++)
                {
                    all.Add(this.GetFieldByRowAndCol(rowIndex, colIndex));
                }
            }
            return all;
        }


        #endregion
    }

    /// <summary>
    /// One cell of an AsiTable: its code from the "r.c" key, its attribute, comment and DecLen
    /// value, and its 0-based position.
    /// </summary>
    internal class AsiField : AscPartParamBase, IAsiFieldInfo
    {
        internal const string SectionFormat = "{0}.{1}";

        private const string FieldWildStr = ".";

        public readonly string FieldCode;
        public readonly string FieldAttribute;
        public readonly string FieldComment;
        public readonly int Len;
        public readonly int RowNumber;
        public readonly int ColNumber;


        internal override string WildSectionString
        {
            get { return FieldWildStr; }
        }

        #region IAscParamInfo

        /// <summary>
        /// Fields are leaves, so every child is refused with false.
        /// </summary>
        internal override bool AddChild(AscParamBase param)
        {
            return false;
        }

        public AsiTable ParentTable { get; private set; }
        internal AsiField(string fieldCode, string fieldAttr, string fieldComment, int len, int rowNumber, int colNumber)
        {
            FieldCode = fieldCode;
            FieldAttribute = fieldAttr;
            FieldComment = fieldComment;
            Len = len;
            // Stored 0-based, so ini row 1, column 1 becomes RowNumber 0, ColNumber 0.
            RowNumber = rowNumber - 1;
            ColNumber = colNumber - 1;
        }

        internal void SetParentTable(AsiTable parentTable)
        {
            if (parentTable == null) throw new ArgumentNullException("parentTable");
            ParentTable = parentTable;
        }

        internal override AscParamBase ParentParam
        {
            get { return ParentTable; }
        }


        public string Code
        {
            get { return this.FieldCode; }
        }

        /// <summary>
        /// Reads through ParentTable, so this throws NullReferenceException until SetParentTable
        /// has run; AsiTable.AddAsiField calls it when the field is added.
        /// </summary>
        public string TableCode
        {
            get { return this.ParentTable.Flag; }
        }

        #endregion



    }

    #endregion

    #region 任务配置
    /// <summary>
    /// The task-wide "ASIConfig" section; every setting is an optional string that falls back to
    /// empty.
    /// </summary>
    internal class AsiTaskConfig : AscPartParamBase
    {
        private AscParam _ascParam;

        private const string TaskConfigSectioin = "ASIConfig";

        internal override string WildSectionString
        {
            get { return TaskConfigSectioin; }
        }

        internal override bool AddChild(AscParamBase param)
        {
            return false;
        }

        /// <summary>
        /// 代码项是否用双引号：N否，Y是
        /// </summary>
        public readonly string CodeUseQuotation;

        /// <summary>
        /// 分隔符
        /// </summary>
        public readonly string Separator;

        /// <summary>
        /// 任务标识
        /// </summary>
        public readonly string TaskFlag;

        /// <summary>
        /// 任务名称
        /// </summary>
        public readonly string TaskName;

        /// <summary>
        /// 当前期
        /// </summary>
        public readonly string TaskPeriod;

        /// <summary>
        /// 当前轮次
        /// </summary>
        public readonly string TaskTerm;

        /// <summary>
        /// 当前年度
        /// </summary>
        public readonly string TaskYear;

        private AsiTaskConfig(string codeUseQuotation, string separator, string taskFlag, string taskName, string taskPeriod, string taskTerm, string taskYear)
        {
            CodeUseQuotation = codeUseQuotation;
            Separator = separator;
            TaskFlag = taskFlag;
            TaskName = taskName;
            TaskPeriod = taskPeriod;
            TaskTerm = taskTerm;
            TaskYear = taskYear;
        }

        /// <summary>
        /// Null is rejected; until this is called, ParentParam returns null.
        /// </summary>
        internal void SetParentParam(AscParam param)
        {
            if (param == null) throw new ArgumentNullException("param");
            _ascParam = param;
        }

        internal override AscParamBase ParentParam
        {
            get { return _ascParam; }
        }

        public static AscParamBase CreateAscParam(string section, IIniUtilReader iniReader)
        {
            if (string.IsNullOrEmpty(section)) throw new ArgumentException("传入的section为空串");
            if (iniReader == null) throw new ArgumentNullException("iniReader");

            // Exact, case-sensitive ordinal match on "ASIConfig"; any other name returns null.
            if (TaskConfigSectioin.Equals(section))
            {
                string strvalue = null;
                // Every key reuses strvalue as the out target, and a key the reader reports as
                // absent yields string.Empty rather than the out value.
                string codeUseQuotation = iniReader.TryGetIdentStrValue(section, "CodeUseQuotation", out strvalue) ? strvalue : string.Empty;
                string separator = iniReader.TryGetIdentStrValue(section, "Separator", out strvalue) ? strvalue : string.Empty;
                string taskFlag = iniReader.TryGetIdentStrValue(section, "TaskFlag", out strvalue) ? strvalue : string.Empty;
                string taskName = iniReader.TryGetIdentStrValue(section, "TaskName", out strvalue) ? strvalue : string.Empty;
                string taskPeriod = iniReader.TryGetIdentStrValue(section, "TaskPeriod", out strvalue) ? strvalue : string.Empty;
                string taskTerm = iniReader.TryGetIdentStrValue(section, "TaskTerm", out strvalue) ? strvalue : string.Empty;
                string taskYear = iniReader.TryGetIdentStrValue(section, "TaskYear", out strvalue) ? strvalue : string.Empty;
                return new AsiTaskConfig(codeUseQuotation, separator, taskFlag, taskName, taskPeriod, taskTerm, taskYear);
            }
            return null;
        }

    }

    #endregion
}
