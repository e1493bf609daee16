/*
 * Reads an INI mapping file and builds, for every Asc table the adapter reports, a two-way lookup
 * between Asc field codes and stored field IDs. For each field, the constructor takes the mapping
 * from a section named after the Asc table, or falls back to the expression Table[Field]. It
 * resolves that expression to a FieldDefine through the data-access layer for the given task and
 * leaves out fields that fail to resolve. The same pass picks out the fields named by the DWMC and
 * AscDwzdm settings and throws if either is never found. The TryGet methods then translate in
 * either direction per Asc form code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.miletra.expression.common;
using com.miletra.expression.eval;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using NPOI.SS.Util;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataTransfer.AscParamMap
{
    internal class AscTransferConfig
    {
        private const string FormulaSection = "Formula";
        private const string FormulaIdent = "Formula";

        private const string DateTimeSection = "DateTimeFormat";
        private const string DateTimeIdent = "DateTimeFormat";
        private const string DateIdent = "DateFormat";

        private const string DwSection = "DW";
        private const string DwmcIdent = "DWMC";
        private const string AscDwzdmIdent = "AscDwzdm";
        private const string EntityUpdateModeIdent = "EntityUpdateMode";

        private const string CheckParentIdent = "CheckParent";

        /// <summary>
        /// Bidirectional map for one Asc table. The forward map is kept as given; the reverse map
        /// is built here.
        /// </summary>
        private class FieldMapInForm
        {

            private readonly Dictionary<int, string> _jqrnFieldStrToAscField;

            private readonly Dictionary<string, int> _ascFieldToJqrnFieldStr;

            public string AscFormCode { get; private set; }

            public FieldMapInForm(string ascFormCode, Dictionary<string, int> ascFieldToJqrnFieldStr)
            {
                if (string.IsNullOrEmpty(ascFormCode))
                {
                    throw new ArgumentException("AscFormCode为空串");
                }

                if (ascFieldToJqrnFieldStr == null)
                {
                    throw new ArgumentNullException("ascFieldToJqrnFieldStr");
                }
                AscFormCode = ascFormCode;

                // Entries with ID 0 are left out of the reverse map, so any number of Asc fields
                // may carry 0. A nonzero ID may belong to one Asc field only: A01=17 followed by
                // A02=17 throws.
                _jqrnFieldStrToAscField = new Dictionary<int, string>(ascFieldToJqrnFieldStr.Count);
                foreach (var pair in ascFieldToJqrnFieldStr)
                {
                    if (pair.Value != 0)
                    {
                        if (_jqrnFieldStrToAscField.ContainsKey(pair.Value))
                        {
                            throw new ArgumentException(string.Format("指标映射只支持一一对应，表{0},已有的指标对为：{1}={2},重复的为{3}={4}。",
                                ascFormCode, pair.Value, _jqrnFieldStrToAscField[pair.Value], pair.Value, pair.Key));
                        }
                        _jqrnFieldStrToAscField.Add(pair.Value, pair.Key);
                    }
                }
                // The caller's dictionary is held by reference, so later changes to it reach
                // forward lookups but not the reverse map.
                _ascFieldToJqrnFieldStr = ascFieldToJqrnFieldStr;
            }

            internal bool TryGetJqrnFieldByAscField(string ascField, out int fieldId)
            {
                if (string.IsNullOrEmpty(ascField))
                {
                    throw new ArgumentException("传入的指标代码为空串", "ascField");
                }
                return _ascFieldToJqrnFieldStr.TryGetValue(ascField, out fieldId);
            }

            internal bool TryGetAscFieldByJqrnField(int fieldId, out string ascField)
            {
                return _jqrnFieldStrToAscField.TryGetValue(fieldId, out ascField);
            }
        }

        /// <summary>
        /// Keyed by Asc table code, with one entry per table returned by the adapter.
        /// </summary>
        private readonly Dictionary<string, FieldMapInForm> _fieldMappings;

        /// <summary>
        /// Empty when the INI has no Formula entry in the Formula section.
        /// </summary>
        public readonly string EntityMapFormula;

        public readonly IAsiFieldInfo DwmcFieldInfo;
        public readonly FieldDefine DwmcFieldDefine;

        public readonly IAsiFieldInfo AscDwdzdmFieldInfo;

        /// <summary>
        /// Initial value before resolution; a field whose resolution throws is skipped before any
        /// ID is stored.
        /// </summary>
        private const int FieldIsNotExist = 0;
        /// <summary>
        /// Defaults to 4 when the DW section has no EntityUpdateMode entry; a value that is present
        /// is validated by CheckEntityUpdateMode.
        /// </summary>
        public readonly int EntityUpdateMode;

        /// <summary>
        /// True only when the CheckParent entry reads exactly 1; any other value, or no entry,
        /// gives false.
        /// </summary>
        public readonly bool CheckParent;

        /// <summary>
        /// Kept when the DateTimeFormat section does not override it; the same applies to
        /// DateFormat.
        /// </summary>
        public readonly string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public readonly string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Separator between the stored-table code and the field code in an explicit mapping value.
        /// </summary>
        private readonly char[] _splitAt = "@".ToCharArray();

        private readonly IDataDefinitionsRuntimeController _controller =
            DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Checks run in this order: path non-empty, file exists, extension .INI, then context. The
        /// DW section must supply both DWMC and AscDwzdm entries, or the constructor throws before
        /// any field is resolved.
        /// </summary>
        internal AscTransferConfig(IContext context, int taskId, string iniFilePath, AscParamAdapter ascParamAdapter)
        {
            if (string.IsNullOrEmpty(iniFilePath))
            {
                throw new ArgumentException("传入的配置文件路径为空");
            }
            if (!File.Exists(iniFilePath))
            {
                throw new FileNotFoundException("文件不存在", iniFilePath);
            }
            var extensionName = Path.GetExtension(iniFilePath);
            // ToUpper makes the comparison case-insensitive, so both "a.ini" and "a.Ini" pass.
            if (extensionName.ToUpper() != ".INI")
            {
                throw new ArgumentException(string.Format("传入的文件{0}类型不正确", iniFilePath), "iniFilePath");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            IIniUtilReader reader = new IniUtil(iniFilePath);
            string tempStr;

            if (!reader.TryGetIdentStrValue(FormulaSection, FormulaIdent, out tempStr))
            {
                EntityMapFormula = string.Empty;
            }
            else
            {
                EntityMapFormula = tempStr;
            }


            if (reader.TryGetIdentStrValue(DateTimeSection, DateTimeIdent, out tempStr))
            {
                DateTimeFormat = tempStr;
            }
            if (reader.TryGetIdentStrValue(DateTimeSection, DateIdent, out tempStr))
            {
                DateFormat = tempStr;
            }

            string dwmc;
            if (!reader.TryGetIdentStrValue(DwSection, DwmcIdent, out dwmc))
            {
                throw new ArgumentException("请在配置文件中配置单位表单位名称的映射。");
            }

            // 2015-05-12 更新实体模式，决定当年度没有数据的情形下的实体更新策略
            if (!reader.TryGetIdentIntValue(DwSection, EntityUpdateModeIdent, out EntityUpdateMode))
            {
                EntityUpdateMode = 4;
            }
            else
            {
                // 2015-05-21 同EntityUpdateModeAction，检查取得是否符合要求。
                CaltaFen.ROL.BLL.EntityUpdateMode.CheckEntityUpdateMode(EntityUpdateMode);
            }

            // 2015-06-03 单位检查是否要检查其父单位
            int iCheckParent;
            if (reader.TryGetIdentIntValue(DwSection, CheckParentIdent, out iCheckParent))
            {
                CheckParent = iCheckParent == 1;
            }
            else
            {
                CheckParent = false;
            }

            // 2015-06-22 支持转返后的区分单位新旧(省平台总库三级传报)
            string ascDwzdm = string.Empty;
            if (!reader.TryGetIdentStrValue(DwSection, AscDwzdmIdent, out ascDwzdm))
            {
                throw new ArgumentException("请检查配置文件，标识出Asc中的单位主代码。");
            }

            var tableInfos = ascParamAdapter.GetAllTableInfos();

            _fieldMappings = new Dictionary<string, FieldMapInForm>(tableInfos.Count());
            var ds = DefaultDataAccessProvider.NewDataAssist(context);

            foreach (var tableInfo in tableInfos)
            {
                string ascTableCode = tableInfo.TableCode;

                var fieldInfos = ascParamAdapter.GetFieldInfosByTable(ascTableCode);

                var fieldIdByFieldCode = new Dictionary<string, int>(fieldInfos.Count());
                foreach (var asiFieldInfo in fieldInfos)
                {
                    // The DWMC and AscDwzdm settings are compared against this default expression
                    // rather than the mapped one. Those settings must therefore name the Asc table
                    // and field as Table[Field], not in the @ form.
                    string defaultExpression = GetJqrnFieldExpression(ascTableCode, asiFieldInfo.Code);

                    string strValue;
                    // An explicit entry under the Asc table's section overrides the default. It
                    // must be in Table@Field form and is rewritten to Table[Field].
                    if (reader.TryGetIdentStrValue(ascTableCode, asiFieldInfo.Code, out strValue))
                    {
                        if (string.IsNullOrEmpty(strValue))
                        {
                            throw new ArgumentException(string.Format("参数文件【{0}】中，表【{1}】下的指标【{2}】对应的映射为空。", iniFilePath, tableInfo,
                                asiFieldInfo.Code));
                        }
                        strValue = GetMapValue(strValue);
                    }
                    else
                    {
                        strValue = defaultExpression;
                    }

                    int fieldId = FieldIsNotExist;
                    try
                    {
                        // Resolution uses the mapped expression, which may name a stored table
                        // different from the Asc one.
                        FieldDefine fieldDefine = ds.ExtractFieldDefine(strValue, taskId);
                        fieldId = fieldDefine.ID;
                        if (dwmc == defaultExpression)
                        {
                            DwmcFieldInfo = asiFieldInfo;
                            DwmcFieldDefine = fieldDefine;
                        }

                        if (ascDwzdm == defaultExpression)
                        {
                            AscDwdzdmFieldInfo = asiFieldInfo;
                        }
                    }
                    catch (Exception)
                    {
                        // A field that fails to resolve is dropped, so lookups for it return
                        // false. If it was the DWMC or AscDwzdm field, the checks after the loop
                        // throw.
                        continue;
                    }
                    // Add throws if the adapter reports the same field code twice in one table;
                    // the Add below throws on a repeated table code.
                    fieldIdByFieldCode.Add(asiFieldInfo.Code, fieldId);
                }

                _fieldMappings.Add(ascTableCode, new FieldMapInForm(ascTableCode, fieldIdByFieldCode));
            }

            // Checked only after all tables are processed, since the DWMC field may be in any of
            // them.
            if (DwmcFieldDefine == null)
            {
                throw new ArgumentException("单位表中的单位名称指标没有其值来源指标。");
            }

            if (AscDwdzdmFieldInfo == null)
            {
                throw new ArgumentException("请检查配置文件中，Asc单位主代码配置是否正确。");
            }
        }

        /// <summary>
        /// 得到计全日年中的取值指标表达式
        /// </summary>
        private string GetJqrnFieldExpression(string ascTableCode, string fieldCode)
        {
            // For example, table "A" with field "A01" gives "A[A01]".
            return string.Format("{0}[{1}]", ascTableCode, fieldCode);
        }

        /// <summary>
        /// 取出值，并检查格式
        /// </summary>
        private string GetMapValue(string mapValue)
        {
            // Empty pieces are dropped. So "A@A01" and "A@@A01" both give "A[A01]", while "A@",
            // "@A01" and "A@B@C" throw.
            string[] strs = mapValue.Split(_splitAt, StringSplitOptions.RemoveEmptyEntries);
            if (strs.Length != 2)
            {
                throw new ArgumentException(string.Format("映射【{0}】配置错误，格式应为 存储表Code@指标Code 例如 A@A01。", mapValue));
            }
            return string.Format("{0}[{1}]", strs[0], strs[1]);
        }

        private FieldDefine QueryFieldDefineById(int fieldId)
        {
            return _controller.QueryFieldDefine(fieldId);
        }

        /// <summary>
        /// Returns false when the form or the field is not mapped. Throws when a mapped ID has no
        /// definition in the runtime controller.
        /// </summary>
        internal bool TryGetJqrnFieldDefineByAscField(string fieldCode, string formCode, out FieldDefine fieldDefine)
        {
            if (string.IsNullOrEmpty(fieldCode))
            {
                throw new ArgumentException(string.Format("传入的fieldCode为空串"));
            }

            if (string.IsNullOrEmpty(formCode))
            {
                throw new ArgumentException(string.Format("传入的formCode为空串"));
            }

            FieldMapInForm orderMap;
            if (!_fieldMappings.TryGetValue(formCode, out orderMap))
            {
                fieldDefine = null;
                return false;
            }

            fieldDefine = null;
            int fieldId;
            if (!orderMap.TryGetJqrnFieldByAscField(fieldCode, out fieldId))
            {
                return false;
            }

            // The definition is queried afresh by ID instead of reusing the one resolved at load
            // time.
            fieldDefine = QueryFieldDefineById(fieldId);

            if (fieldDefine == null)
            {
                throw new ArgumentException(string.Format("表单【{0}】的指标【{1}】对应的映射指标【{2}】不存在", formCode, fieldCode, fieldId));
            }

            return true;
        }

        /// <summary>
        /// 根据计全日年的指标，查询出Asc的指标
        /// </summary>
        internal bool TryGetAscFieldByJqrnField(FieldDefine field, string ascFormCode, out string ascFieldCode)
        {
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }
            if (string.IsNullOrEmpty(ascFormCode))
            {
                throw new ArgumentException("传入的参数为空串", "ascFormCode");
            }

            FieldMapInForm orderMap;
            // Matching is by field ID only, inside the given Asc form's reverse map, so a field
            // whose ID was mapped as 0 is never found.
            if (_fieldMappings.TryGetValue(ascFormCode, out orderMap))
            {
                if (!orderMap.TryGetAscFieldByJqrnField(field.ID, out ascFieldCode))
                {
                    return false;
                }
                return true;
            }

            ascFieldCode = String.Empty;
            return false;
        }
    }
}
