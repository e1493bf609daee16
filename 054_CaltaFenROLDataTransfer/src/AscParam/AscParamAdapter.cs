/*
 * Reads a sectioned parameter file with the .ASC extension into a model of tables and fields, then
 * maps those fields onto the runtime's field definitions for one transfer. The nested AscParser
 * checks the path, turns every section into a parameter object and exposes the codes table and the
 * data tables. The constructor indexes the codes table first and each data table after it.
 * InitAdapter must run before FieldInfos, AllTableInfos, the Dwmc/Dwzdm members or
 * DwzdmFieldColumnIndexHashes are used. It walks every field in that same order, gives each one a
 * column index, a runtime field (or none) and a table alias, and reports unmapped fields through
 * RecordLog.
 */
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.DataTransfer.AscParam
{
    using System.IO;
    using System.Linq;
    using CaltaFen.Nep;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.DataTransfer.AscParamMap;
    using CaltaFen.ROL.DataTransfer.AsiTransferBusiness;

    using FormDefine = CaltaFen.ROL.Definitions.FormDefine;
    public class AscParamAdapter
    {
        /// <summary>
        /// Parser for the file; every table and field lookup in the adapter goes through it.
        /// </summary>
        private readonly IAscParam _ascParam;
        /// <summary>
        /// Maps a table code to its table, with the codes table stored under its own TableCode; a
        /// repeated code makes the constructor throw from Dictionary.Add.
        /// </summary>
        private readonly Dictionary<string, IAsiTableInfo> _allTableInfoDics;
        /// <summary>
        /// Holds the same tables as the dictionary, in insertion order: the codes table first, then
        /// the data tables in GetAllTables order. GetAllFieldInfo, and so every column index,
        /// depends on this order.
        /// </summary>
        private readonly IList<IAsiTableInfo> _allTableInfos;
        /// <summary>
        /// Decides whether a runtime field belongs to one of the forms chosen for the transfer.
        /// </summary>
        private class FieldFormDefineInfo
        {
            private readonly TableDefine _fmdmTableDefine;
            /// <summary>
            /// Maps a runtime field ID to the ID of the first form in the given list whose regions
            /// link that field; lookups only test whether the key is present.
            /// </summary>
            private readonly Dictionary<int, int> fieldToFormDic = new Dictionary<int, int>();
            public FieldFormDefineInfo(List<FormDefine> formDefines, TableDefine fmdmTableDefine)
            {
                _fmdmTableDefine = fmdmTableDefine;
                IRunTimeViewController rtController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                // Walks each form, then its regions, then the fields linked in each region. A
                // field reachable from several forms keeps the first form only, and the
                // ContainsKey check stops Add from throwing on the repeat.
                foreach (var formDefine in formDefines)
                {
                    IList<DataRegionDefine> dataRegionList = rtController.GetAllRegionsInForm(formDefine.ID);
                    foreach (DataRegionDefine dataRegion in dataRegionList)
                    {
                        IList<FieldDefine> fieldList = rtController.GetAllFieldsByLinksInRegion(dataRegion.ID);
                        foreach (FieldDefine field in fieldList)
                        {
                            if (!fieldToFormDic.ContainsKey(field.ID))
                            {
                                fieldToFormDic.Add(field.ID, formDefine.ID);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Fields owned by the FMDM table passed in always count as selected, even when no form
            /// links them; any other field must have been collected above. Example: with an FMDM
            /// table ID of 5, a field of table 5 returns true, while a field of table 9 returns
            /// true only if some selected form links it.
            /// </summary>
            public bool IsFieldInSelectedForm(int fieldId, int tableId)
            {
                if (tableId == _fmdmTableDefine.ID)
                {
                    return true;
                }
                return fieldToFormDic.ContainsKey(fieldId);
            }
        }


        /// <summary>解析Asc参数</summary>
        private class AscParser : IAscParam
        {
            private readonly AscParam _ascParam;

            #region constructor
            /// <summary>
            /// Rejects an empty path, a missing file and any extension other than .ASC before
            /// reading anything. The extension check ignores case, so x.asc passes, while x.txt or
            /// a name with no extension throws.
            /// </summary>
            internal AscParser(string filePath)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ArgumentException("传入的文件路径为空");
                }

                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException("", filePath); // FileNotFoundException 最常用的构造
                }


                string fileExtension = Path.GetExtension(filePath);
                if (string.IsNullOrEmpty(fileExtension)
                    || fileExtension.ToUpper() != ".ASC")
                {
                    throw new ArgumentException(string.Format("文件{0}不是ASC文件", filePath));
                }

                IIniUtilReader iniReader = new IniUtil(filePath);
                IList<string> allSecitons = iniReader.GetAllSections();

                Dictionary<string, List<AscParamBase>> allParams = new Dictionary<string, List<AscParamBase>>();

                // Each section becomes one parameter object through AscParam.CreateAscParam. The
                // objects are grouped by the full name of their runtime type, so all sections of
                // one kind share a list, in section order, before AscParam.AddAllParams receives
                // them.
                foreach (string section in allSecitons)
                {
                    AscParamBase param = AscParam.CreateAscParam(section, iniReader);
                    string pramType = param.GetType().FullName;
                    List<AscParamBase> paramBases;

                    if (!allParams.TryGetValue(pramType, out paramBases))  // 类型参数
                    {
                        paramBases = new List<AscParamBase>();
                        allParams.Add(pramType, paramBases);
                    }

                    paramBases.Add(param);
                }

                _ascParam = new AscParam();
                _ascParam.AddAllParams(allParams);
            }
            #endregion

            public AsiTaskConfig GetTaskConfig()
            {
                return _ascParam.AsiTaskConfig;
            }

            public IEnumerable<AsiTable> GetAllTables()
            {
                return _ascParam.AsiTables.AllAsiTables;
            }

            public string GetFmdmCode()
            {
                return "FMDM";
            }

            /// <summary>
            /// Puts "FMDM" in slot 0 and each table's Flag after it, in AllAsiTables order; with
            /// tables A and B the result is ["FMDM", "A", "B"], one longer than the table count.
            /// </summary>
            public string[] GetAllTablesNameWithFmdm()
            {
                string[] allNames = new string[1 + _ascParam.AsiTables.AllAsiTables.Count];
                allNames[0] = GetFmdmCode();
                int startIndex = 1;
                foreach (AsiTable table in _ascParam.AsiTables.AllAsiTables)
                {
                    allNames[startIndex++] = table.Flag;
                }

                return allNames;
            }

            public AsiCodes GetCodes()
            {
                return _ascParam.AsiCodes;
            }

            public IEnumerable<AsiCode> GetAllFmdmCodes()
            {
                return _ascParam.AsiCodes.AllAsiCode;
            }

            /// <summary>
            /// Resolves the enum linked to a cover code Flag; throws ArgumentException when the
            /// code has no linked enum, which includes every code whose EnumWidth is 0.
            /// </summary>
            public AsiEnum GetEnumByCode(string code)
            {
                AsiEnum currentEnum;
                if (_ascParam.AsiCodes.TryGetEnumByAsiCode(code, out currentEnum))
                {
                    return currentEnum;
                }

                throw new ArgumentException(string.Format("Asc参数中不存在Code为{0}的枚举字典", code));
            }

            /// <summary>
            /// An unknown tableCode throws from GetAsiTableByCode.
            /// </summary>
            public IEnumerable<AsiField> GetAllFieldByTable(string tableCode)
            {
                return _ascParam.AsiTables.GetAsiTableByCode(tableCode).GetAllFields();
            }

            /// <summary>
            /// Succeeds only when both the table and the field inside it are found; on any miss,
            /// asiField is set to null and false is returned.
            /// </summary>
            public bool TryGetAscFieldByTable(string tableCode, string fieldCode, out AsiField asiField)
            {
                AsiTable table;
                if (_ascParam.AsiTables.TryGetAsiTableByCode(tableCode, out table)
                    && table.TryGetAsiFieldByCode(fieldCode, out asiField))
                {
                    return true;
                }

                asiField = null;
                return false;
            }
        }

        /// <summary>
        /// Parses the file here, so every AscParser exception surfaces from this constructor. The
        /// codes table is indexed ahead of the data tables, so field enumeration later starts with
        /// the cover code fields.
        /// </summary>
        public AscParamAdapter(string filePath)
        {
            _ascParam = new AscParser(filePath);
            _allTableInfos = new List<IAsiTableInfo>();
            _allTableInfoDics = new Dictionary<string, IAsiTableInfo>();

            AsiCodes codes = _ascParam.GetCodes();
            _allTableInfoDics.Add(codes.TableCode, codes);
            _allTableInfos.Add(codes);

            foreach (var table in _ascParam.GetAllTables())
            {
                _allTableInfos.Add(table);
                _allTableInfoDics.Add(table.TableCode, table);
            }
        }

        /// <summary>
        /// Copied from the transfer config by InitAdapter; it stays 0 until then.
        /// </summary>
        internal int EntityUpdateMode;
        // ReSharper disable InconsistentNaming, FieldCanBeMadeReadOnly.Local
        internal void InitAdapter(AscTransferConfig transfer, List<FormDefine> formDefines, TableDefine fmdmTableDefine)

        // ReSharper restore InconsistentNaming, FieldCanBeMadeReadOnly.Local
        {
            // Builds one FieldInfos entry per ASC field, groups the mapped runtime fields by
            // owning table and finds the Dwzdm columns. The form filter is built first; its
            // constructor queries the view controller once per selected form and once per region,
            // so its cost grows with the number of forms.
            FieldFormDefineInfo formInfo = new FieldFormDefineInfo(formDefines, fmdmTableDefine);
            EntityUpdateMode = transfer.EntityUpdateMode;
            DwmcFieldInfo = transfer.DwmcFieldInfo;
            DwmcValueSourceFieldDefine = transfer.DwmcFieldDefine;
            AscDwzdmFieldInfo = transfer.AscDwdzdmFieldInfo;


            // Yields the codes table's fields first, then each data table's fields in their own
            // order; a field's position in this sequence becomes its column index.
            IEnumerable<IAsiFieldInfo> allJqrnAsiFields = GetAllFieldInfo();
            AllTableInfos = new Dictionary<int, TableInfos>();

            int count = allJqrnAsiFields.Count();
            FieldInfos = new List<AsiFieldInfoWithTableInfo>(count);

            // ReSharper disable InconsistentNaming
            int index = 0;

            // Each field adds exactly one entry carrying the current index, so FieldInfos[i] holds
            // column index i. There are three outcomes: unmapped (logged, no runtime field),
            // mapped but outside the selected forms (logged, no runtime field), or mapped with an
            // accepted type (runtime field and table info attached).
            foreach (IAsiFieldInfo fieldInfo in allJqrnAsiFields)
            {
                FieldDefine fieldDefine;
                if (transfer.TryGetJqrnFieldDefineByAscField(fieldInfo.Code, fieldInfo.TableCode, out fieldDefine))
                {
                    if (!formInfo.IsFieldInSelectedForm(fieldDefine.ID, fieldDefine.OwnerTableID))
                    {
                        LogFieldIsFilterForNotInSelectedForm(fieldInfo, fieldDefine);
                        FieldInfos.Add(new AsiFieldInfoWithTableInfo(fieldInfo, null, null, index));
                    }
                    else
                    {
                        // Only these field types are accepted. Any other mapped type aborts
                        // initialisation with an ArgumentException naming both fields, and
                        // FieldInfos is left partly filled.
                        if (fieldDefine.Type == FieldType.Float ||
                            fieldDefine.Type == FieldType.Integer ||
                            fieldDefine.Type == FieldType.DateTime ||
                            fieldDefine.Type == FieldType.Date ||
                            fieldDefine.Type == FieldType.Chars ||
                            fieldDefine.Type == FieldType.NChars ||
                            fieldDefine.Type == FieldType.Text ||
                            fieldDefine.Type == FieldType.ENum)
                        {
                            TableInfos tableInfo;
                            // Creates one TableInfos per owning runtime table, with aliases given
                            // in order of first appearance: the first table seen is t0, the second
                            // t1. Later fields of a table already seen reuse its entry.
                            if (!AllTableInfos.TryGetValue(fieldDefine.OwnerTableID, out tableInfo))
                            {
                                string tableName = "t" + AllTableInfos.Count;
                                tableInfo = new TableInfos(fieldDefine.OwnerTableID, tableName);
                                AllTableInfos.Add(fieldDefine.OwnerTableID, tableInfo);
                            }
                            FieldInfos.Add(new AsiFieldInfoWithTableInfo(fieldInfo, fieldDefine, tableInfo, index));
                        }
                        else
                        {
                            throw new ArgumentException(string.Format(
                                "指标{0}【{1}】对应的网报指标{2}【{3}】（{4}）的类型不正确，请检查映射配置。", fieldInfo.TableCode,
                                fieldInfo.Code, fieldDefine.TableName, fieldDefine.Code, fieldDefine.ID));
                        }
                    }
                }
                else
                {
                    LogFieldNotFind(fieldInfo);
                    FieldInfos.Add(new AsiFieldInfoWithTableInfo(fieldInfo, null, null, index));
                }

                index++;
            }

            // Collects each involved table's DwzdmField ID, then records the column indexes whose
            // runtime field is one of those IDs.
            var bizTableFields = GetBizFieldsHash(AllTableInfos.Values);
            DwzdmFieldColumnIndexHashes = GetDwzdmHash(bizTableFields, FieldInfos);
        }

        internal IEnumerable<IAsiTableInfo> GetAllTableInfos()
        {
            return _allTableInfos;
        }

        /// <summary>
        /// Throws ArgumentException for a table code that is not indexed; "FMDM" resolves to the
        /// codes table.
        /// </summary>
        internal IEnumerable<IAsiFieldInfo> GetFieldInfosByTable(string tableCode)
        {
            if (_allTableInfoDics.ContainsKey(tableCode))
            {
                return _allTableInfoDics[tableCode].GetAllFieldsWithOrder();
            }
            else
            {
                throw new ArgumentException(string.Format("Asc参数中存储表【{0}】不存在。", tableCode));
            }
        }

        /// <summary>
        /// Concatenates every table's ordered fields into a new list, codes table first;
        /// InitAdapter relies on this order for its column indexes.
        /// </summary>
        internal IEnumerable<IAsiFieldInfo> GetAllFieldInfo()
        {
            List<IAsiFieldInfo> fields = new List<IAsiFieldInfo>();
            var tables = this.GetAllTableInfos();
            foreach (var table in tables)
            {
                fields.AddRange(table.GetAllFieldsWithOrder());
            }

            return fields;
        }

        private void LogFieldNotFind(IAsiFieldInfo fieldInfo)
        {
                    LogInfoForShow logInfo = new LogInfoForShow(LogKind.DataFormatError,
                                                                ResAsiTransfer.ParamParser,
                                                                    string.Format(ResAsiTransfer.AscParamNotFind, fieldInfo.TableCode, fieldInfo.Code));
                    Log(logInfo);
        }

        internal event RecordLogInfo RecordLog;

        /// <summary>
        /// Raises RecordLog only when a handler is subscribed; with no handler the message is
        /// dropped.
        /// </summary>
        private void Log(LogInfoForShow logInfo)
        {
            if (RecordLog != null)
            {
                RecordLog(this, logInfo);
            }
        }

        private void LogFieldIsFilterForNotInSelectedForm(IAsiFieldInfo fieldInfo, FieldDefine fieldDefine)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.DataFormatError,
                                                        ResAsiTransfer.ParamParser,
                                                        string.Format(ResAsiTransfer.AscParamNotFindInSelectForm,
                                                                      fieldInfo.TableCode, fieldInfo.Code));
            Log(logInfo);
        }

        /// <summary>
        /// Returns column indexes, not field IDs. Entries without a runtime field fail
        /// HasFindRoField and are skipped before FieldDefine is read. Example: if column 3 maps to
        /// field 42 and 42 is some table's DwzdmField, the result contains 3.
        /// </summary>
        private HashSet<int> GetDwzdmHash(HashSet<int> allDwzdmFields, IEnumerable<AsiFieldInfoWithTableInfo> fieldToColumnIndex)
        {
            HashSet<int> dwzdmHash = new HashSet<int>();

            foreach (AsiFieldInfoWithTableInfo map in fieldToColumnIndex)
            {
                if (map.HasFindRoField && allDwzdmFields.Contains(map.FieldDefine.ID))
                {
                    dwzdmHash.Add(map.ColumnIndex);
                }
            }

            return dwzdmHash;
        }

        /// <summary>
        /// Adds one ID per involved table; repeats collapse in the HashSet, so two tables sharing a
        /// Dwzdm field give a single entry.
        /// </summary>
        private HashSet<int> GetBizFieldsHash(IEnumerable<TableInfos> allTables)
        {
            List<int> bizFields = new List<int>(allTables.Count() * 2);
            foreach (var table in allTables)
            {
                bizFields.Add(table.DwzdmField.ID);
            }

            return new HashSet<int>(bizFields);
        }

        /// <summary>
        /// Filled by InitAdapter; null until it runs.
        /// </summary>
        internal List<AsiFieldInfoWithTableInfo> FieldInfos;
        internal Dictionary<int, TableInfos> AllTableInfos;
        internal IAsiFieldInfo DwmcFieldInfo;
        internal FieldDefine DwmcValueSourceFieldDefine;
        internal IAsiFieldInfo AscDwzdmFieldInfo;
        /// <summary>
        /// Holds the positions in FieldInfos whose runtime field is a table's Dwzdm field; null
        /// until InitAdapter runs.
        /// </summary>
        public HashSet<int> DwzdmFieldColumnIndexHashes;
    }
}
