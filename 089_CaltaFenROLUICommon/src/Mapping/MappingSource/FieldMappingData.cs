/*
 * Loads, validates, edits and saves field mapping data: an INI-style map in which each section is
 * a form code and each entry maps a 'table|field' key to an online-report field.
 * CheckFieldMappingFile validates a file against the task's form, table and field definitions.
 * IniReader then turns the file into a section dictionary, and IniWrite writes it back out. The
 * constructor adds a flag section that marks the data as a field mapping file and builds lookup
 * dictionaries, which SetMappingFieldCode uses to refuse a report field that is already mapped.
 * TableFieldCode converts between the 'table|field' key and the bracketed 'table[field]' spelling,
 * querying data definitions for table ids and codes.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.MappingSource
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
    using CaltaFen.ROL.UI.Common.Mapping.Tool;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// One field reference held as table id, table code and field code, plus its key. Example:
    /// table code T1 with field C1 gives the key 'T1|C1' and the bracket form 'T1[C1]'.
    /// </summary>
    internal class TableFieldCode
    {
        private const string Split = "|";

        private const string LeftBracket = "[";

        private const string RightBracket = "]";

        private int _tableId;

        private string _fieldCode;

        private string _tableFieldCode = string.Empty;

        private string _tableCode = string.Empty;

        private static char[] SplitChars = Split.ToCharArray();

        /// <summary>
        /// The table code is not passed in. Reading TableCode while building the key triggers the
        /// lookup by table id, so this constructor queries the runtime data definitions.
        /// </summary>
        public TableFieldCode(int tableId, string fieldCode, int taskId)
        {
            this._tableId = tableId;
            this._fieldCode = fieldCode;
            StringBuilder sb = new StringBuilder(20);
            sb.Append(TableCode).Append(Split).Append(fieldCode);
            this._tableFieldCode = sb.ToString();
        }

        /// <summary>
        /// Validates a key without building an instance. The key must split into exactly two
        /// non-empty parts, the table code must exist in the task and the field code must exist in
        /// that table. On failure errorMsg names the failed check. Example: 'T1||C1' passes as
        /// ['T1','C1'] because empty entries are dropped, while 'T1|C1|X' fails with three parts.
        /// </summary>
        public static bool CheckTableFieldCode(string tableFieldCode, TaskDefine taskDefine, IDataDefinitionsRuntimeController dataController, out FieldDefine fieldDefine, out string errorMsg)
        {
            string[] formCodeAndFieldCode = tableFieldCode.Split(SplitChars, StringSplitOptions.RemoveEmptyEntries);
            fieldDefine = null;
            errorMsg = string.Empty;
            if (formCodeAndFieldCode.Length != 2)
            {
                errorMsg = "格式有误：" + tableFieldCode;
                return false;
            }

            string tableCode = formCodeAndFieldCode[0];
            string fieldCode = formCodeAndFieldCode[1];

            TableDefine tableDefine = dataController.QueryTableDefineByCodeInTask(taskDefine.ID, tableCode);
            if (tableDefine == null)
            {
                errorMsg = string.Format("存储表{0}在任务{1}中不存在", tableCode, taskDefine.Title);
                return false;
            }

            fieldDefine = dataController.QueryFieldByCodeInTable(fieldCode, tableDefine.ID);
            if (fieldDefine == null)
            {
                errorMsg = string.Format("指标{0}在存储表{1}中不存在", fieldCode, tableDefine.Code);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Precondition: the key must split into at least two parts and its table code must exist
        /// in the task. Otherwise the indexing or the .ID access throws, because this constructor
        /// does no format check of its own.
        /// </summary>
        public TableFieldCode(string tableFieldCode, int taskId)
        {
            string[] formCodeAndFieldCode = tableFieldCode.Split(SplitChars, StringSplitOptions.RemoveEmptyEntries);
            this._tableCode = formCodeAndFieldCode[0];
            this._fieldCode = formCodeAndFieldCode[1];
            this._tableId = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCodeInTask(taskId, this._tableCode).ID;
            this._tableFieldCode = tableFieldCode;
        }

        public int TableId
        {
            get
            {
                return this._tableId;
            }
        }

        public string FieldCode
        {
            get
            {
                return this._fieldCode;
            }
        }

        /// <summary>
        /// Lazy: while the code is unknown, the first read looks the table up by id and caches its
        /// code.
        /// </summary>
        public string TableCode
        {
            get
            {
                if (string.IsNullOrEmpty(this._tableCode))
                {
                    this._tableCode = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(this.TableId).Code;
                }

                return this._tableCode;
            }
        }

        public string GetTableFieldCode()
        {
            return this._tableFieldCode;
        }

        /// <summary>
        /// Always built from the table code and field code rather than from the stored key, e.g.
        /// 'T1[C1]'.
        /// </summary>
        public string GetTableFieldCodeWithBracket()
        {
            return string.Format("{0}{1}{2}{3}", this.TableCode, LeftBracket, this.FieldCode, RightBracket);
        }
    }

    public class FieldMappingData
    {
        /// <summary>
        /// Name of the section that marks data as a field mapping file; every loop over the
        /// sections skips it.
        /// </summary>
        private const string FieldMappingFlagSection = "FieldMappingFlag";

        private const string FieldMappingFlagIdle = "FieldMappingIdle";

        private Dictionary<string, string> _roToNb;

        /// <summary>
        /// Keyed by the form-qualified report field. SetMappingFieldCode adds and removes entries
        /// here so that one report field cannot be mapped to two fields.
        /// </summary>
        private Dictionary<string, string> _nbToRo;
        
        private Dictionary<string, KeyValueDic> _formMappingData;
  
        /// <summary>
        /// Builds the inverse map, from form-qualified report field to bracketed table field.
        /// Example: in form F01, the entry 'T1|C1' = 'A1' becomes 'F01[A1]' -&gt; 'T1[C1]'. Null
        /// input gives an empty map. A later entry with the same report field overwrites an earlier
        /// one, and each key costs a table lookup through the parsing TableFieldCode constructor.
        /// </summary>
        internal static Dictionary<string, string> Reverse(FieldMappingData fieldMappingData, int taskId)
        {
            Dictionary<string, string> reverseMappingData = new Dictionary<string, string>();
            if (fieldMappingData == null)
            {
                return reverseMappingData;
            }

            foreach (var formKeyValue in fieldMappingData._formMappingData)
            {
                if (formKeyValue.Key == FieldMappingFlagSection)
                {
                    continue;
                }

                string formCode = formKeyValue.Key;
                KeyValueDic formMappingValues = formKeyValue.Value;
                IList<string> theKeys = formMappingValues.GetAllKeys();
                foreach (var key in theKeys)
                {
                    TableFieldCode tfCode = new TableFieldCode(key, taskId);
                    string field = tfCode.GetTableFieldCodeWithBracket();
                    string mappingVal = formMappingValues.GetMappingValue(key);
                    string nbField = GetFieldWithFormCode(formCode, mappingVal);
                    reverseMappingData[nbField] = field;
                }
            }

            return reverseMappingData;
        }

        /// <summary>
        /// Prefixes the form code only when the value has no bracket at all. Example: ('F01', 'A1')
        /// gives 'F01[A1]', while 'F02[A1]' or even 'A1]' come back unchanged, so applying it to an
        /// already qualified value changes nothing.
        /// </summary>
        public static string GetFieldWithFormCode(string formCode, string fieldKey)
        {
            int index = fieldKey.IndexOf("[");
            int rightIndex = fieldKey.IndexOf("]");

            if (index == -1 && rightIndex == -1)
            {
                return string.Format("{0}[{1}]", formCode, fieldKey);
            }
            else
            {
                return fieldKey;
            }
        }

        // 获得指标映射标志信息
        public static KeyValuePair<string, KeyValueDic> GetFieldMappingFlagInfo()
        {
            // Builds a new flag section pair with the same key and value that AddFieldMappingFlag
            // inserts, except that the third SetMappingValue argument is false here and true
            // there.
            KeyValueDic mappingFlagKeyValeu = new KeyValueDic();
            mappingFlagKeyValeu.SetMappingValue(FieldMappingFlagIdle, "1", false);
            return new KeyValuePair<string, KeyValueDic>(FieldMappingFlagSection, mappingFlagKeyValeu);
        }

        /// <summary>
        /// isFieldMapping is false when the file is missing or fails the check, and true otherwise;
        /// errorMsg carries the reason. With isCheck false, the file is parsed with no validation
        /// against the task.
        /// </summary>
        public static FieldMappingData CreateFieldMappingDataByPath(string path, int taskId, out string errorMsg, out bool isFieldMapping, bool isCheck)
        {
            errorMsg = string.Empty;
            isFieldMapping = true;
            if (!File.Exists(path))
            {
                isFieldMapping = false;
                errorMsg = "指标映射文件" + path + "不存在";
                return null;
            }

            if (isCheck)
            {
                if (CheckFieldMappingFile(path, taskId, out errorMsg))
                {
                    return new FieldMappingData(new IniReader(path).ReturnAllValues());
                }
                else
                {
                    isFieldMapping = false;
                    return null;
                }
            }
            else
            {
                return new FieldMappingData(new IniReader(path).ReturnAllValues());
            }
        }

        /// <summary>
        /// Reader variant: there is no existence check, but otherwise the same isFieldMapping and
        /// errorMsg rules as the path overload apply.
        /// </summary>
        public static FieldMappingData CreateFieldMappingDataByPath(StreamReader streamReader, int taskId, bool isCheck, out string errorMsg, out bool isFieldMapping)
        {
            errorMsg = string.Empty;
            isFieldMapping = true;

            if (isCheck)
            {
                if (CheckFieldMappingFile(streamReader, taskId, out errorMsg))
                {
                    return new FieldMappingData(new IniReader(streamReader).ReturnAllValues());
                }
                else
                {
                    isFieldMapping = false;
                    return null;
                }
            }
            else
            {
                return new FieldMappingData(new IniReader(streamReader).ReturnAllValues());
            }
        }

        // 检查数据的正确性
        private static bool CheckFieldMappingFile(string fieldMappingFile, int taskId, out string errorMsg)
        {
            if (!File.Exists(fieldMappingFile))
            {
                errorMsg = "文件不存在";
                return false;
            }

            using (StreamReader reader = new StreamReader(fieldMappingFile))
            {
                return CheckFieldMappingFile(reader, taskId, out errorMsg);
            }
        }

        /// <summary>
        /// Two problems return at once: an INI parse failure, which returns IniReader's message,
        /// and a first section other than the flag section. Every other problem is appended to
        /// errorMsg, one line each, and checking continues, so one call lists all the errors it
        /// finds. An unknown task id throws ArgumentException.
        /// </summary>
        private static bool CheckFieldMappingFile(StreamReader reader, int taskId, out string errorMsg)
        {
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new ArgumentException("参数有误，无法查找到任务" + taskId, "taskId");
            }

            StringBuilder errorMsgBuilder = new StringBuilder();
            string parseErrorMsg = string.Empty;
            List<object> mappingValues = null;
            bool isFirstSection = true;

            if (IniReader.CheckIniFileRight(reader, out parseErrorMsg, out mappingValues))
            {
                // 用于检查重复数据
                Dictionary<string, string> leftToRightDic = new Dictionary<string, string>(mappingValues.Count);
                // Both maps cover the whole file rather than one section. The same left key, or
                // the same raw right value, in two different forms is reported as a duplicate.
                Dictionary<string, string> rightToLeftDic = new Dictionary<string, string>(mappingValues.Count);
                HashSet<string> formSet = new HashSet<string>();

                //检查解析
                int hasReadCount = 0;
                // hasReadCount is the 1-based position in mappingValues, counting skipped IniNull
                // items too, and it is the number the messages report.
                foreach (var mappingValue in mappingValues)
                {
                    ++hasReadCount;
                    if (mappingValue.Equals(IniNull.iniNull))
                    {
                        continue;
                    }

                    if (mappingValue is IniSections)
                    {
                        string formCode = ((IniSections)mappingValue).Section;
                        // Only the very first section is compared with the flag section name; any
                        // later section is treated as a form code.
                        if (isFirstSection)
                        {
                            isFirstSection = false;
                            if (formCode != FieldMappingFlagSection)
                            {
                                errorMsgBuilder.Append("文件不是指标映射文件").AppendLine();
                                errorMsg = errorMsgBuilder.ToString();
                                return false;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        
                        if (formSet.Contains(formCode))
                        {
                            errorMsgBuilder.Append("第").Append(hasReadCount).Append("行有误，")
                                .Append("值").Append(formCode).Append("与前面的section值有重复").AppendLine();
                        }
                        else
                        {
                            // A form code missing from the task is reported and not added to
                            // formSet, so a repeat of it is reported as missing again rather than
                            // as a duplicate.
                            FormDefine form = viewController.QueryFormByCodeInTask(taskId, formCode);
                            if (form == null)
                            {
                                errorMsgBuilder.Append("表单").Append(formCode).Append("在任务")
                                    .Append(taskDefine.Title).Append("中不存在。").AppendLine();
                                continue;
                            }

                            formSet.Add(formCode);
                        }
                    }
                    else if (mappingValue is IniIdles)
                    {
                        IniIdles idles = (IniIdles)mappingValue;
                        if (leftToRightDic.ContainsKey(idles.Key))
                        {
                            errorMsgBuilder.Append("第").Append(hasReadCount).Append("行有误：")
                                .Append("左值").Append(idles.Key).Append("已存在").AppendLine();
                            continue;
                        }

                        if (rightToLeftDic.ContainsKey(idles.Value))
                        {
                            errorMsgBuilder.Append("第").Append(hasReadCount).Append("行有误：")
                                .Append("右值").Append(idles.Value).Append("已存在").AppendLine();
                            continue;
                        }

                        // The flag entry still goes through the duplicate checks above, but it is
                        // never checked against table definitions and is not recorded in the
                        // duplicate maps.
                        if (idles.Key == FieldMappingFlagIdle)
                        {
                            continue;
                        }

                        FieldDefine field = null;
                        string checkErrorMsg = string.Empty;
                        // Only keys that pass CheckTableFieldCode are recorded, so a bad key
                        // cannot cause a later duplicate report.
                        if (TableFieldCode.CheckTableFieldCode(idles.Key, taskDefine, dataController, out field, out checkErrorMsg))
                        {
                            leftToRightDic.Add(idles.Key, idles.Value);
                            rightToLeftDic.Add(idles.Value, idles.Key);
                        }
                        else
                        {
                            errorMsgBuilder.Append("第").Append(hasReadCount).Append("行有误：").Append(checkErrorMsg).AppendLine();
                        }
                    }
                }

                // Success means no message was appended anywhere in the loop.
                if (errorMsgBuilder.Length == 0)
                {
                    errorMsg = string.Empty;
                    return true;
                }
                else
                {
                    errorMsg = errorMsgBuilder.ToString();
                    return false;
                }

            }
            else
            {
                errorMsg = parseErrorMsg;
                return false;
            }
        }

        /// <summary>
        /// Rewinds the stream before reading. Disposing the StreamReader at the end of the using
        /// block also closes the stream by default.
        /// </summary>
        private static bool CheckFieldMappingFile(Stream fieldMappingStream, int taskId, out string errorMsg)
        {
            fieldMappingStream.Seek(0, SeekOrigin.Begin);
            using (StreamReader reader = new StreamReader(fieldMappingStream))
            {
                return CheckFieldMappingFile(reader, taskId, out errorMsg);
            }
        }

        /// <summary>
        /// Writes every section, including the flag section added by the constructor; that section
        /// is what marks the written file as a field mapping file when it is checked again.
        /// </summary>
        public static void SaveFieldMappingDataToFile(FieldMappingData fieldMappingData, string path)
        {
            if (fieldMappingData == null)
            {
                throw new ArgumentNullException("fieldMappingData");
            }

            IniWrite writer = new IniWrite(path);
            writer.WriteAllValues(fieldMappingData._formMappingData);
        }

        /// <summary>
        /// Same as the file variant but writes into a MemoryStream. Because it is passed by ref,
        /// the callee can assign a different stream to the caller's variable.
        /// </summary>
        public static void SaveFieldMappingDataToStream(FieldMappingData fieldMappingData, ref MemoryStream mappingDataStream)
        {
            IniWrite.WriteAllValuesToStream(fieldMappingData._formMappingData, ref mappingDataStream);
        }

        /// <summary>
        /// Returns the stored right value for the field in the given form, or an empty string when
        /// the form has no section. The key is rebuilt as 'tablecode|field' from the table id,
        /// which queries the table definition.
        /// </summary>
        public string GetMappingFieldCode(string fieldCode, string formCode, int tableId, int taskId)
        {
            KeyValueDic mappingValue = null;
            if (this._formMappingData.TryGetValue(formCode, out mappingValue))
            {
                TableFieldCode key = new TableFieldCode(tableId, fieldCode, taskId); 
                return mappingValue.GetMappingValue(key.GetTableFieldCode());
            }

            return string.Empty;
        }
        
        // newMappingValue 为空时，将删除对应的元素
        public void SetMappingFieldCode(string fieldCode, string formCode, int tableId, string newMappingValue, int taskId)
        {
            // Throws ApplicationException when a non-empty new value fails nbFieldRegex, or when
            // its form-qualified spelling is already in _nbToRo for another entry.
            KeyValueDic mappingValue = null;

            // 表单不存在的情况
            if (!this._formMappingData.TryGetValue(formCode, out mappingValue))
            {
                TableFieldCode key;
                // 添加表单
                if (string.IsNullOrEmpty(newMappingValue))
                {
                    return;
                }
                else
                {
                    mappingValue = new KeyValueDic();
                    this._formMappingData[formCode] = mappingValue;

                    // 添加这个表单的对应
                    key = new TableFieldCode(tableId, fieldCode, taskId);
                    if (!FieldMappingModel.NbMapping.nbFieldRegex.IsMatch(newMappingValue))
                    {
                        throw new ApplicationException(
                            string.Format("无法保存表单{0}下的指标{1}对应的映射{2}，此映射值{2}格式不正确", formCode, fieldCode, newMappingValue));
                    }

                    string leftValue = key.GetTableFieldCode();
                    // Stored right values are form-qualified. Example: 'A1' in form F01 is saved
                    // as 'F01[A1]'.
                    string rightValue = GetFieldWithFormCode(formCode, newMappingValue);
                    if (this._nbToRo.ContainsKey(rightValue))
                    {
                        throw new ApplicationException(
                            string.Format("无法保存表单{0}下的指标{1}对应的映射，因为此映射{2}已经进行过配置，此映射{2}对应的网报指标为{3}"
                            , formCode, fieldCode, newMappingValue, this._nbToRo[rightValue]));
                    }

                    _nbToRo.Add(rightValue, leftValue);
                    mappingValue.SetMappingValue(leftValue, rightValue, true);
                }
            }
            else // 设置表单的已有映射
            {
                // newMappingValue 为空是删除指定的映射
                TableFieldCode key = new TableFieldCode(tableId, fieldCode, taskId);
                bool isNewMappingValueEmpty = string.IsNullOrEmpty(newMappingValue);
                if (!isNewMappingValueEmpty && !FieldMappingModel.NbMapping.nbFieldRegex.IsMatch(newMappingValue))
                {
                    throw new ApplicationException(string.Format("无法保存表单{0}下的指标{1}对应的映射{2}，此映射值{2}格式不正确", formCode, fieldCode, newMappingValue));
                }

                string leftValue = key.GetTableFieldCode();
                string rightValue = mappingValue.GetMappingValue(leftValue);
                // Releases the field's current report value before the duplicate check, so saving
                // the same value again for the same field is not treated as a clash. Example:
                // T1|C1 mapped to 'F01[A1]' and set again to 'A1' gives checkNbVal 'F01[A1]',
                // which is no longer in _nbToRo, so it is added back.
                if (!string.IsNullOrEmpty(rightValue) && this._nbToRo.ContainsKey(GetFieldWithFormCode(formCode, rightValue)))
                {
                    this._nbToRo.Remove(GetFieldWithFormCode(formCode, rightValue));
                }

                // With an empty new value, checkNbVal stays empty. It is then passed to
                // SetMappingValue as the new value and is not added to _nbToRo.
                string checkNbVal = string.Empty;
                if (!isNewMappingValueEmpty)
                {
                    checkNbVal = GetFieldWithFormCode(formCode, newMappingValue);
                }
                
                if (this._nbToRo.ContainsKey(checkNbVal))
                {
                    throw new ApplicationException(
                            string.Format("无法保存表单{0}下的指标{1}对应的映射，因为此映射{2}已经进行过配置，此映射{2}对应的网报指标为{3}"
                            , formCode, fieldCode, newMappingValue, this._nbToRo[checkNbVal]));
                }

                if (!isNewMappingValueEmpty)
                {
                    _nbToRo.Add(checkNbVal, leftValue);
                }
                mappingValue.SetMappingValue(leftValue, checkNbVal, true);
            }
        }

        /// <summary>
        /// Checks that every mapped value of the data has the online-report field format; the
        /// bad ones are listed in errorMsg, one line each. Returns the data that was checked.
        /// </summary>
        public static FieldMappingData CheckFieldMappingData(FieldMappingData fieldMappingData, out string errorMsg, out bool hasError)
        {
            // A null argument returns null with hasError true. Empty mapped values are not
            // flagged, and the flag section is never checked.
            if (fieldMappingData == null)
            {
                errorMsg = "没有指标映射数据";
                hasError = true;
                return null;
            }

            StringBuilder errorMsgBuilder = new StringBuilder();
            foreach (var formKeyValue in fieldMappingData._formMappingData)
            {
                if (formKeyValue.Key == FieldMappingFlagSection)
                {
                    continue;
                }

                foreach (var key in formKeyValue.Value.GetAllKeys())
                {
                    string mappingVal = formKeyValue.Value.GetMappingValue(key);
                    if (!string.IsNullOrEmpty(mappingVal) && !FieldMappingModel.NbMapping.nbFieldRegex.IsMatch(mappingVal))
                    {
                        errorMsgBuilder.Append("表单").Append(formKeyValue.Key).Append("中指标").Append(key)
                            .Append("对应的映射值").Append(mappingVal).Append("格式不正确").AppendLine();
                    }
                }
            }

            errorMsg = errorMsgBuilder.ToString();
            hasError = errorMsgBuilder.Length > 0;
            return fieldMappingData;
        }

        // 构造函数
        public FieldMappingData(Dictionary<string, KeyValueDic> formMappingData)
        {
            // AddFieldMappingFlag inserts the flag section into the caller's dictionary and keeps
            // that same instance, so later edits made through this object also show in the
            // caller's dictionary.
            this._formMappingData = AddFieldMappingFlag(formMappingData);
            this.InitCheckDic();
        }

        /// <summary>
        /// Rebuilds both lookup maps from the sections, skipping the flag section. Dictionary.Add
        /// throws on a repeated key, so the same left key in two sections, or two entries that
        /// resolve to the same form-qualified report field, make construction fail.
        /// </summary>
        private void InitCheckDic()
        {
            this._roToNb = new Dictionary<string, string>();
            this._nbToRo = new Dictionary<string, string>();
            foreach (var formKeyValue in _formMappingData)
            {
                if (formKeyValue.Key == FieldMappingFlagSection)
                {
                    continue;
                }

                string formCode = formKeyValue.Key;
                KeyValueDic formMappingValues = formKeyValue.Value;
                IList<string> theKeys = formMappingValues.GetAllKeys();
                foreach (var key in theKeys)
                {
                    string mappingVal = formMappingValues.GetMappingValue(key);
                    string nbField = GetFieldWithFormCode(formCode, mappingVal);
                    this._roToNb.Add(key, formMappingValues.GetMappingValue(key));
                    this._nbToRo.Add(nbField, mappingVal);
                }
            }
        }

        private static Dictionary<string, KeyValueDic> AddFieldMappingFlag(Dictionary<string, KeyValueDic> values)
        {
            KeyValueDic mappingFlagKeyValeu = new KeyValueDic();
            mappingFlagKeyValeu.SetMappingValue(FieldMappingFlagIdle, "1", true);
            // The indexer replaces any flag section read from the file instead of adding a second
            // one.
            values[FieldMappingFlagSection] = mappingFlagKeyValeu;
            return values;
        }
    }
}
