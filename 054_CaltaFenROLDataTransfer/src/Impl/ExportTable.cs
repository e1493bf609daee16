/*
 * Exports one server table's data for a task, period and data area into files under a data folder.
 * Ordinary cell values become tab-separated text lines, while text-info and attachment cells
 * become one zip archive per row and field. GenerateDataFile runs the query through the nested
 * ReturnDataTableObjImpl and keeps its field-to-column map in _dataTableKeyColumnNum. It then
 * routes by table type to the text writer, the Fmdm writer (when IsFmdm is set) or the attachment
 * writer. Before writing, entity code values can be swapped through EntityMap and AsiReplaceDwzdm,
 * and progress, empty tables and per-row failures are reported through the RecordLog event.
 * Callers set IsFmdm, EntityMap, EnumConfig, AsiReplaceDwzdm and the module name before calling
 * GenerateDataFile, since each is read during it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using com.miletra.expression.data;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;

namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// Holds the settings for one table export. Each instance caches field definitions and keeps
    /// the column map of its last query, so it serves one table at a time.
    /// </summary>
    public class ExportTable
    {
        private readonly ServerTableInfo _serverTableInfo;
        private readonly IContext _context;
        /// <summary>
        /// Entity codes that restrict the query; null or empty means no entity filter is applied.
        /// </summary>
        private readonly List<string> _entitys;
        /// <summary>
        /// Chooses which escape method cleans values: true uses ReturnReEscapeStrUseEmpty, false
        /// uses ReturnReEscapeStrWithTab. It applies to data cells and to the codes looked up in
        /// the entity map alike.
        /// </summary>
        private readonly bool _isReplaceInvalidCharByEmptyStr;
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _dataArea;

        #region 日志

        /// <summary>
        /// Receives every log entry; with no subscriber, Log drops entries silently.
        /// </summary>
        public event RecordLogInfo RecordLog;

        private void Log(LogInfoForShow logInfo)
        {
            if (RecordLog != null)
            {
                RecordLog(this, logInfo);
            }
        }

        #endregion
        /// <summary>
        /// Module name stamped on each log entry; it stays null unless SetModuleName is called
        /// before exporting.
        /// </summary>
        private string _moduleName;

        // 主体维度
        private string _entityDimension;
        private List<FieldDefine> _fieldDefinesInTableInfo;
        private FieldDefine[] _bizFieldDefines;
        private FieldDefine _dwzdmFieldDefine;
        private string _dataFolder;
        /// <summary>
        /// Static counter shared by all instances that gives each temporary folder made by
        /// CreateZipFileByBlob a distinct numeric suffix; it is reset to 0 once it exceeds
        /// 100000000.
        /// </summary>
        private static int index = 0;

        /// <summary>
        /// When true, the query adds expression columns for fields with a Calculation and
        /// GetCellValue reads them. GenerateNormalDataFile then writes through GenerateFmdmFile,
        /// producing one line per entity.
        /// </summary>
        public bool IsFmdm { get; set; }

        /// <summary>
        /// Optional map from old entity codes to new ones; it is consulted only when set and
        /// HasEntityMap is true.
        /// </summary>
        public EntityMappingData EntityMap { get; set; }

        /// <summary>
        /// Maps a field ID string, or an ID plus Calculation text, to the query column holding it.
        /// GenerateDataFile replaces it after each query, and GetCellValue and
        /// GetEntityKeyFieldLink read it.
        /// </summary>
        private Dictionary<string, int> _dataTableKeyColumnNum = new Dictionary<string, int>();

        /// <summary>
        /// Only stores its arguments; no query or file access happens until GenerateDataFile.
        /// </summary>
        public ExportTable(IContext rolContext, int taskId, string period, string dataArea, ServerTableInfo serverTableInfo, List<string> entitys, bool isReplaceInvalidCharByEmptyStr, string dataFolder)
        {
            _serverTableInfo = serverTableInfo;
            _context = rolContext;
            _entitys = entitys;
            _taskId = taskId;
            _period = period;
            _dataArea = dataArea;

            IsFmdm = false;
            // 是反馈内码文件
            AsiReplaceDwzdm = null;
            _isReplaceInvalidCharByEmptyStr = isReplaceInvalidCharByEmptyStr;
            _dataFolder = dataFolder;
        }

        public void SetModuleName(string moduleName)
        {
            _moduleName = moduleName;
        }


        /// <summary>
        /// Loaded on first use and cached; a null or empty result is fetched again on the next
        /// read.
        /// </summary>
        private string EntityDimension
        {
            get
            {
                if (string.IsNullOrEmpty(_entityDimension))
                {
                    _entityDimension = XmlDataTransform.GetEntityDimension(_taskId, _context);
                }
                return _entityDimension;
            }
        }

        /// <summary>
        /// Loaded once from the table info; a missing or empty list throws, so nothing is exported
        /// for a table without fields.
        /// </summary>
        private List<FieldDefine> FieldDefinesInTableInfo
        {
            get
            {
                if (_fieldDefinesInTableInfo == null)
                {
                    _fieldDefinesInTableInfo = XmlDataTransform.GetAllFieldDefinesByTable(_serverTableInfo, _context, _taskId);
                    if (_fieldDefinesInTableInfo == null || _fieldDefinesInTableInfo.Count == 0)
                    {
                        throw new DataUpDownLoadException("没有找到任何指标，请检查TableInfo");
                    }
                }

                return _fieldDefinesInTableInfo;
            }
        }

        /// <summary>
        /// Business key fields of the table, cached after the first read; their values join the
        /// entity key in zip file names.
        /// </summary>
        private FieldDefine[] BizFieldDefines
        {
            get
            {
                if (_bizFieldDefines == null)
                {
                    _bizFieldDefines = XmlDataTransform.GetTableBizFieldDefine(_serverTableInfo.Code, _taskId);
                }
                return _bizFieldDefines;
            }
        }

        /// <summary>
        /// Finds the field holding the unit main code among the business fields and caches it once
        /// found. When none is found the getter throws ArgumentException instead of returning null,
        /// and the lookup runs again on each read.
        /// </summary>
        private FieldDefine DwzdmFieldDefine
        {
            get
            {
                if (_dwzdmFieldDefine == null)
                {
                    _dwzdmFieldDefine = XmlDataTransform.GetDwEntityField(BizFieldDefines, _serverTableInfo.Code, _taskId, _dataArea, _context);
                    if (_dwzdmFieldDefine == null)
                    {
                        throw new ArgumentException(string.Format(ResGenerateData.CanntFindDwzdmField, _serverTableInfo.Code));
                    }
                }
                return _dwzdmFieldDefine;
            }
        }

        /// <summary>
        /// Returns the position of the unit main code field in fieldDefines by ID, or -1 when it is
        /// not in the list; with fields [A, Dw, B] the result is 1. Reading DwzdmFieldDefine throws
        /// when the table has no such field, so that case surfaces as an exception rather than -1.
        /// </summary>
        private int GetDwzdmIndex(IEnumerable<FieldDefine> fieldDefines)
        {
            if (DwzdmFieldDefine == null)
            {
                return -1;
            }

            int i = 0;
            foreach (var fieldDefine in fieldDefines)
            {
                if (fieldDefine.ID == DwzdmFieldDefine.ID)
                {
                    return i;
                }
                i++;
            }

            return -1;
        }

        public string DataFileFolder
        {
            get
            {
                return _dataFolder;
            }
        }

        /// <summary>
        /// 只有单位和单位组关联指标才会调用
        /// </summary>
        /// <param name="dwzdmFieldDefine"> </param>
        /// <param name="oldEntityKeys"></param>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        private string GetRowKeyByReplaceDwzdm(FieldDefine dwzdmFieldDefine, string oldEntityKeys, IDataRow dataRow, IEscapeStrConfig escapeStrConfig)
        {
            // A missing field or an empty key leaves the key unchanged, so rows without a unit
            // code keep their original key.
            if (dwzdmFieldDefine == null)
            {
                return oldEntityKeys;
            }

            if (string.IsNullOrEmpty(oldEntityKeys))
            {
                return oldEntityKeys;
            }

            try
            {
                // Without an entity map the key is returned as is.
                if (EntityMap != null && EntityMap.HasEntityMap)
                {
                    string newEntityKey = string.Empty;
                    // The row's own unit code value is the text searched for inside the key.
                    string oldValue = dataRow.GetAsString(dwzdmFieldDefine);
                    // 内码表中的值应该是纯净的，转码前的老值，因此此处应该用clearStr,而不是reEscapedValue
                    if (_isReplaceInvalidCharByEmptyStr)
                    {
                        oldValue = escapeStrConfig.ReturnReEscapeStrUseEmpty(oldValue);
                    }
                    else
                    {
                        oldValue = escapeStrConfig.ReturnReEscapeStrWithTab(oldValue);
                    }
                    // GetNbValue maps the cleaned old code to its new code; an empty result means
                    // no mapping exists.
                    newEntityKey = EntityMap.GetNbValue(oldValue);

                    if (!string.IsNullOrEmpty(newEntityKey))
                    {
                        // Every occurrence of the old code in the key is replaced as plain text;
                        // for key A001, old code A001 and new code B900, the result is B900.
                        oldEntityKeys = oldEntityKeys.Replace(oldValue, newEntityKey);
                    }
                    else
                    {
                        // An unmapped code keeps the key unchanged and only writes a debug entry
                        // to the database log.
                        LogCanntFindEntityInEntityMap(_serverTableInfo.Code, oldValue, Context.GetRolContext(_context).UserID);
                    }

                }
                return oldEntityKeys;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the table code, the row key and the original
                // message so the failing row can be found.
                throw new ApplicationException("Jio下载，在表单" + _serverTableInfo.Code + "中，替换单位主代码时，出现异常，主控实体信息为 " + dataRow.RowKeyData + " 具体异常信息为：" + ex.Message);
            }
        }

        /// <summary>
        /// Row-index overload: a null or empty table leaves the key unchanged; otherwise it
        /// delegates with the row at rowIndex.
        /// </summary>
        private string GetRowKeyByReplaceDwzdm(FieldDefine dwzdmFieldDefine, string oldEntityKeys, int rowIndex, IDataTable dataTable,IEscapeStrConfig escapeStrConfig)
        {
            if (dataTable == null || dataTable.Count == 0)
            {
                return oldEntityKeys;
            }
            return GetRowKeyByReplaceDwzdm(dwzdmFieldDefine, oldEntityKeys, dataTable[rowIndex], escapeStrConfig);
        }

        /// <summary>
        /// Replaces entity codes in fields that refer to the unit main code, using the old-to-new
        /// dictionary from AsiReplaceDwzdm. The values array is changed in place and also returned.
        /// Nothing is done when the dictionary, the link map or the column map is empty.
        /// </summary>
        private string[] ReplaceDwzdmByDic(string[] values, Dictionary<string, string> asiOldNewEntityMap,
            Dictionary<FieldDefine, int> entityLinkFieldMap, Dictionary<string, int> valueFieldMap)
        {
            if (asiOldNewEntityMap == null || asiOldNewEntityMap.Count == 0)
            {
                return values;
            }
            if (entityLinkFieldMap == null || entityLinkFieldMap.Count == 0)
            {
                return values;
            }

            if (DwzdmFieldDefine == null)
            {
                return values;
            }

            try
            {
                if (valueFieldMap != null && valueFieldMap.Count != 0)
                {
                    foreach (var kvp in entityLinkFieldMap)
                    {
                        // valueFieldMap gives the position in values for a field code; a code
                        // missing from it throws KeyNotFoundException, which the catch below
                        // wraps.
                        int valueIndex = valueFieldMap[kvp.Key.Code];
                        // 被关联指标的值不为空则替换 
                        if (!string.IsNullOrEmpty(values[valueIndex]))
                        {
                            string value = string.Empty;
                            // Only codes present as keys in the dictionary are touched; other
                            // values pass through unchanged.
                            if (asiOldNewEntityMap.TryGetValue(values[valueIndex], out value))
                            {
                                string newValue = value;
                                //流量大屏--财务决算设置机构映射后，下载报错
                                //case53460单位下载是按单位映射的，但是导出的时候按单位主代码映射
                                if (string.IsNullOrEmpty(newValue))
                                {
                                    if (!string.IsNullOrEmpty(values[valueIndex]))
                                    {
                                        LogCanntFindEntityInEntityMap(_serverTableInfo.Code, values[valueIndex], Context.GetRolContext(_context).UserID);
                                    }
                                }
                                else
                                {
                                    values[valueIndex] = newValue;
                                }
                            }
                        }
                    }
                }

                return values;
            }
            catch (Exception ex)
            {
                // Wrapped with the table code and the joined values, keeping the original as the
                // inner exception.
                throw new ApplicationException("下载时，在表单" + _serverTableInfo.Code + "中，替换单位主代码时，出现异常，值列表为 " + string.Join(";", values) + "， 具体异常信息为：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Swaps codes in unit-link fields through EntityMap.GetNbValue, in place. If field code F2
        /// sits at position 3 and holds A001 mapped to B900, values[3] becomes B900. dwzdmIndex is
        /// only checked against -1, and the table and row index serve only the error message.
        /// </summary>
        private string[] ReplaceDwzdm(string[] values, int dwzdmIndex, IDataTable dataTable, int rowIndex, Dictionary<FieldDefine, int> entityLinkFieldMap, Dictionary<string, int> valueFieldMap)
        {
            if (DwzdmFieldDefine == null)
            {
                return values;
            }

            if (dwzdmIndex == -1)
            {
                return values;
            }

            if (dataTable == null)
            {
                return values;
            }
            try
            {
                if (entityLinkFieldMap != null && entityLinkFieldMap.Count != 0 && valueFieldMap != null && valueFieldMap.Count != 0)
                {
                    foreach (var kvp in entityLinkFieldMap)
                    {
                        int valueIndex = valueFieldMap[kvp.Key.Code];
                        string value = string.Empty;
                        if (EntityMap != null && EntityMap.HasEntityMap)
                        {
                            value = EntityMap.GetNbValue(values[valueIndex]);
                        }
                        // An empty lookup result, or having no entity map, leaves the original
                        // value in place.
                        if (!string.IsNullOrEmpty(value))
                        {
                            values[valueIndex] = value;
                        }
                    }
                }
                return values;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Jio下载，在表单" + _serverTableInfo.Code + "中，替换单位主代码时，出现异常，主控实体信息为 " + dataTable[rowIndex].RowKeyData + "，行数为：" + rowIndex + " 具体异常信息为：" + ex.Message,ex);
            }
        }

        /// <summary>
        /// Picks the fields that refer to the unit table's main code and pairs each with its query
        /// column from _dataTableKeyColumnNum; fields whose ID has no column are left out. Returns
        /// null before a query has filled the column map, or for an empty field list. The callers
        /// shown read only the keys; positions in values come from valueFieldMap.
        /// </summary>
        private Dictionary<FieldDefine, int> GetEntityKeyFieldLink(List<FieldDefine> fieldDefines)
        {
            if (_dataTableKeyColumnNum == null || _dataTableKeyColumnNum.Count == 0)
            {
                return null;
            }
            if (fieldDefines == null || fieldDefines.Count == 0)
            {
                return null;
            }

            Dictionary<FieldDefine, int> dicResult = new Dictionary<FieldDefine, int>(2);
            // The reference target: the unit main code field defined on the unit table for this
            // task.
            FieldDefine dwzdmFieldDefineInDwTable = XmlDataTransform.GetDwDwzdmFieldDefine(_taskId, _context);

            int columnIndex = 0;
            foreach (var fieldDefine in fieldDefines)
            {
                if (XmlDataTransform.IsFieldReferDwDwzdm(fieldDefine, dwzdmFieldDefineInDwTable))
                {
                    // Column numbers are keyed by the field ID as a string, matching how
                    // AddColumnToDataQuery stores them.
                    if (_dataTableKeyColumnNum.TryGetValue(fieldDefine.ID.ToString(), out columnIndex))
                    {
                        dicResult.Add(fieldDefine, columnIndex);
                    }
                }
            }

            return dicResult;
        }

        // 反馈内码生成方式
        private void GenerateFmdmFile(string filePath, IDataTable dataTable, List<FieldDefine> fieldDefines, Dictionary<int, int> fieldIdToViewIndex)
        {
            // 主体反馈内码有重复，不处理会写入多行数据，这里采用字典写入一次，如果以后有新的需求，可以看下是单位有重复还是全部都有重复
            Dictionary<string, string> dicResult = new Dictionary<string, string>();
            // 主体维度
            string entityDimession = XmlDataTransform.GetEntityDimension(_taskId, _context);

            // A new escape configuration is created and reopened on each call.
            IEscapeStrConfig escapeStrConfig = EscapeStrConfigManager.NewInstance(true);
            // 如果导出的时候维度映射很多次，那么可以考虑把这个信息挪到外边，处理一次即可
            escapeStrConfig.ReOpenIniFile();

            bool isReplaceInvalidStrByEmpty = _isReplaceInvalidCharByEmptyStr;
            // dwzdmIndex and entityLinkDic are worked out once per file from the field list and
            // the query's column map.
            var dwzdmIndex = GetDwzdmIndex(fieldDefines);
            var entityLinkDic = GetEntityKeyFieldLink(fieldDefines);
            // Holds field code to position. It is filled while reading the first row; later rows
            // find it full and skip the writes.
            Dictionary<string, int> valueFieldMap = new Dictionary<string, int>(fieldDefines.Count);

            for (int row = 0; row < dataTable.Count; row++)
            {
                string[] values = new string[fieldDefines.Count];
                for (int col = 0; col < fieldDefines.Count; col++)
                {
                    var fd = fieldDefines[col];
                    values[col] = GetCellValue(dataTable[row], fieldDefines[col], fieldIdToViewIndex, isReplaceInvalidStrByEmpty, escapeStrConfig);

                    // Once every field code is stored, the count equals the field count and the
                    // writes stop. If two fields share a code, the count stays lower and later
                    // columns overwrite the stored position for that code.
                    if (valueFieldMap.Count != fieldDefines.Count)
                    {
                            valueFieldMap[fd.Code] = col;
                        }
                    }

                // 如果是单位组指标，替换为下级单位编号
                values = ReplaceDwzdm(values, dwzdmIndex, dataTable, row, entityLinkDic, valueFieldMap);
                // Dictionary replacement runs after the EntityMap pass, so it sees values already
                // changed by that pass.
                values = ReplaceDwzdmByDic(values, AsiReplaceDwzdm, entityLinkDic, valueFieldMap);

                string record = string.Join("\t", values);
                // Rows are grouped by their entity-dimension key, and a later row with the same
                // entity overwrites the earlier line. Each entity therefore yields exactly one
                // line: the last one read.
                string entityKeyValue = dataTable[row].RowKeys[entityDimession].ToString();
                dicResult[entityKeyValue] = record;
            }

            // 值写到文本
            try
            {
                // The file is overwritten, not appended, using the system default encoding; lines
                // follow the dictionary's enumeration order.
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default))
                {
                    foreach (var kvp in dicResult)
                    {
                        sw.WriteLine(kvp.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Write errors are rethrown with the message and the stack trace folded into the
                // text.
                throw new ApplicationException(ex.Message + "trace:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获得单元格的值
        /// </summary>
        /// <param name="dataRow">行</param>
        /// <param name="cellFieldDefine">单元格的指标定义</param>
        /// <param name="fieldIdToViewIndex">对应实体的视图结果集的列索引</param>
        /// <param name="isReplaceInvalidStrByEmpty">是否替用有非法字符用空格替换，默认替换为^</param>
        /// <returns></returns>
        private string GetCellValue(IDataRow dataRow, FieldDefine cellFieldDefine,
            Dictionary<int, int> fieldIdToViewIndex,
            bool isReplaceInvalidStrByEmpty,
            IEscapeStrConfig escapeStr)
        {
            string value;
            int viewColIndex = 0;
            // Only fields whose entity view code appears in EnumConfig have a lookup column; those
            // fields take that column's value instead of their own stored value.
            bool containsColumn = fieldIdToViewIndex != null && fieldIdToViewIndex.Count != 0 && fieldIdToViewIndex.TryGetValue(cellFieldDefine.ID, out viewColIndex);


            // In Fmdm mode, a field with a Calculation reads the expression column the query added
            // for it.
            bool fmContainsCol = IsFmdm && !string.IsNullOrEmpty(cellFieldDefine.Calculation);
            if (containsColumn)
            {
                value = dataRow.GetAsString(viewColIndex);
            }
            else if (fmContainsCol)
            {
                // The key joins the numeric ID and the Calculation text; ID 12 with Calculation X
                // gives 12X. The key exists only if the query was built with the Fmdm flag;
                // otherwise the lookup throws KeyNotFoundException.
                string key = cellFieldDefine.ID + cellFieldDefine.Calculation;
                value = dataRow.GetAsString(_dataTableKeyColumnNum[key]);
            }
            else
            {
                value = dataRow.GetAsString(cellFieldDefine);
            }

            // Every value is escaped by the method the flag chooses before it is joined into a
            // line.
            if (isReplaceInvalidStrByEmpty)
            {
                value = escapeStr.ReturnReEscapeStrUseEmpty(value);
            }
            else
            {
                value = escapeStr.ReturnReEscapeStrWithTab(value);
            }

            return value;
        }

        /// <summary>
        /// Joins folder, separator, file name and index into a .txt path; folder C:\out, name T1
        /// and index 1 give C:\out\T1_1.txt on Windows.
        /// </summary>
        private static string GetFileCompletePath(string folderPath, string fileName, int index)
        {
            string newFilePath = string.Format("{0}{1}{2}_{3}.txt", folderPath, Path.DirectorySeparatorChar, fileName, index);
            return newFilePath;
        }

        private void GenerateNormalDataFile(string fileName, IDataTable dataTable, List<FieldDefine> fieldDefines, Dictionary<int, int> fieldIdToViewIndex)
        {
            int fileIndex = 1;
            // Only the first index is used, so each export writes a single file with the suffix
            // _1, whatever the row count.
            string filePath = GetFileCompletePath(DataFileFolder, fileName, fileIndex++);

            bool isReplaceInvalidStrByEmpty = _isReplaceInvalidCharByEmptyStr;

            // Fmdm exports reuse the same path but write through GenerateFmdmFile and return,
            // which skips zip generation for large fields.
            if (IsFmdm)
            {
                GenerateFmdmFile(filePath, dataTable, fieldDefines, fieldIdToViewIndex);
                return;
            }

            // The file is overwritten each time and written with the system default encoding.
            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default))
            {
                IEscapeStrConfig escapeStrConfig = EscapeStrConfigManager.NewInstance(true);
                // 如果导出的时候维度映射很多次，那么可以考虑把这个信息挪到外边，处理一次即可
                escapeStrConfig.ReOpenIniFile();
                var dwzdmIndex = GetDwzdmIndex(fieldDefines);
                var entityLinkDic = GetEntityKeyFieldLink(fieldDefines);
                Dictionary<string, int> valueFieldMap = new Dictionary<string, int>(fieldDefines.Count);

                for (int row = 0; row < dataTable.Count; row++)
                {
                    string[] values = new string[fieldDefines.Count];
                    for (int col = 0; col < fieldDefines.Count; col++)
                    {
                        // Fields whose type compares at or above ft_TextInfo become per-row zip
                        // archives. Their slot in values stays null, which string.Join writes as
                        // an empty field, so column positions still line up.
                        if (fieldDefines[col].Type >= FieldType.ft_TextInfo)
                        {
                            GenerateZipFile(dataTable[row], fieldDefines[col], col, dwzdmIndex, escapeStrConfig);
                        }
                        else
                        {
                            values[col] = GetCellValue(dataTable[row], fieldDefines[col], fieldIdToViewIndex, isReplaceInvalidStrByEmpty, escapeStrConfig);
                        }

                        if(valueFieldMap.Count != fieldDefines.Count)
                        {
                            valueFieldMap[fieldDefines[col].Code] = col;
                        }
                    }

                    // 如果是单位组指标，替换为下级单位编号
                    values = ReplaceDwzdm(values, dwzdmIndex, dataTable, row, entityLinkDic, valueFieldMap);
                    // Dictionary replacement runs after the EntityMap pass and can overwrite its
                    // results.
                    values = ReplaceDwzdmByDic(values, AsiReplaceDwzdm, entityLinkDic, valueFieldMap);

                    // Writes one tab-separated line per query row, in query order.
                    string record = string.Join("\t", values);
                    sw.WriteLine(record);
                }

                sw.Flush();
            }
        }

        /// <summary>
        /// Writes one zip archive per row and large-object field for attachment tables; no text
        /// file is produced. A failure inside a row's field loop is logged with the entity key, and
        /// the export moves on to the next row. Any other failure is rethrown as
        /// DataUpDownLoadException carrying only the message.
        /// </summary>
        private void GenerateAttachDataFile(string fileName, IDataTable dataTable, List<FieldDefine> fieldDefines, UpLoadFormType formType)
        {
            try
            {
                IEscapeStrConfig escapeStrConfig = EscapeStrConfigManager.NewInstance(true);
                escapeStrConfig.ReOpenIniFile();

                for (int row = 0; row < dataTable.Count; row++)
                {
                    var dr = dataTable[row];
                    // 每一行的主体维度值
                    string entityKey = dr.RowKeys[EntityDimension].ToString();
                    // The unit main code inside the entity key is mapped before files are named;
                    // an error here is outside the per-row try and aborts the whole export.
                    entityKey = GetRowKeyByReplaceDwzdm(DwzdmFieldDefine, entityKey, row, dataTable, escapeStrConfig);
                    try
                    {
                        // Each business key value gets the same code replacement, and the keys
                        // keep BizFieldDefines order in the file name.
                        List<string> keyList = new List<string>(BizFieldDefines.Length);
                        foreach (var fieldDefine in BizFieldDefines)
                        {
                            var bizKey = GetRowKeyByReplaceDwzdm(DwzdmFieldDefine, dr.GetAsString(fieldDefine), row, dataTable, escapeStrConfig);
                            keyList.Add(bizKey);
                        }
                        int col = 0;
                        foreach (var fieldDefine in fieldDefines)
                        {
                            #region 生成多文件压缩包

                            if (fieldDefine.Type >= FieldType.ft_TextInfo)
                            {
                                // col steps through fieldDefines and indexes
                                // _serverTableInfo.Fields, so both lists must hold the fields in
                                // the same order.
                                string fieldFullName = _serverTableInfo.Fields[col].FieldFullName;
                                List<string> dimensionList = new List<string>(keyList.Count + 2) { entityKey, fieldFullName };
                                dimensionList.AddRange(keyList);
                                // Name parts are the entity key, the field full name, then the
                                // business keys, joined by underscores; A001, T.F1 and K1 give
                                // A001_T.F1_K1.zip.
                                string zipFileNameWithOutSuffix = string.Join("_", dimensionList.ToArray());
                                string filePath = string.Format("{0}{1}{2}.zip", DataFileFolder, Path.DirectorySeparatorChar,
                                    zipFileNameWithOutSuffix);

                                Object value = dr.GetValue(fieldDefine);
                                CreateZipFileByBlob(value, fieldDefine, filePath);
                                // Blob handles held by the value are disposed after the archive is
                                // written.
                                ReleaseInfo(value);
                            }
                            #endregion
                            col++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged to the UI and the database; the loop then continues with the next
                        // row.
                        LogGenerateAttachFileWithEx(entityKey, ex, Context.GetRolContext(_context).UserID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataUpDownLoadException(ex.Message);
            }
        }

        /// <summary>
        /// Disposes a BlobFile or BlobFiles wrapped in an AbstractData value; null, other value
        /// types and other payloads are ignored.
        /// </summary>
        private void ReleaseInfo(Object value)
        {
            if (value == null)
            {
                return;
            }
            if (!(value is AbstractData))
            {
                return;
            }

            object value1 = ((AbstractData)value).AsObject;
            if (value1 is BlobFile)
            {
                ((BlobFile)value1).Dispose();
                return;
            }

            if (!(value1 is BlobFiles))
            {
                return;
            }
            ((BlobFiles) value1).Dispose();
        }

        /// <summary>
        /// Reads an attachment payload as file name to byte array through AttachDown and disposes
        /// the blob once read. The value must be an AbstractData or the cast throws. A payload of
        /// the wrong blob type returns null, and a field type other than ft_Attached or
        /// ft_TextInfos throws.
        /// </summary>
        private Dictionary<string, byte[]> GetAttachBytes(Object value, FieldType fieldType)
        {
            object value1 = ((AbstractData)value).AsObject;

            AttachDown handler = new AttachDown();

            switch (fieldType)
            {
                case FieldType.ft_Attached:
                    if (!(value1 is BlobFile))
                    {
                        return null;
                    }
                    BlobFile blobTemp = (BlobFile) value1;

                    Dictionary<string, byte[]> bytesFile = handler.GetBlobFileBytes(blobTemp);
                    blobTemp.Dispose();
                    return bytesFile;
                case FieldType.ft_TextInfos:
                    if (!(value1 is BlobFiles))
                    {
                        return null;
                    }

                    BlobFiles blobTemps = (BlobFiles) value1;

                    Dictionary<string, byte[]> bytesFiles = handler.GetBlobFilesBytes(blobTemps);
                    blobTemps.Dispose();
                    return bytesFiles;
                default:
                    throw new DataUpDownLoadException("此种表单类型不存在!");
            }
        }

        /// <summary>
        /// Maps an entity view code to the mode passed to AddCaptionLookupColumn; views not listed
        /// get no lookup column and export their stored value.
        /// </summary>
        public Dictionary<string, int> EnumConfig { get; set; }

        /// <summary>
        /// Old-to-new entity code map applied by ReplaceDwzdmByDic; it is write-only from outside
        /// and null until set.
        /// </summary>
        public Dictionary<string, string> AsiReplaceDwzdm { private get; set; }

        /// <summary>
        /// Entry point: runs the query, writes by table type, then logs the elapsed time.
        /// </summary>
        public void GenerateDataFile(string fileName)
        {
            DateTime beginTotalTime = DateTime.Now;
            
            ReturnDataTableObjImpl queryImpl = new ReturnDataTableObjImpl(_context, _taskId, _period, _dataArea, _entitys);
            IDataTable dataTable = null;
            Dictionary<int, int> fieldIdToViewIndex = null;

            // The Fmdm query adds the expression columns that GetCellValue expects, so IsFmdm must
            // not change between the query and the writing.
            if (IsFmdm)
            {
                dataTable = queryImpl.GetFmdmDataTableByEnum(_serverTableInfo, out fieldIdToViewIndex, EnumConfig);
            }
            else
            {
                dataTable = queryImpl.GetDataTableByEnum(_serverTableInfo, out fieldIdToViewIndex, EnumConfig);            
            }
            // Must be copied before any writer runs, since GetCellValue and GetEntityKeyFieldLink
            // read it.
            _dataTableKeyColumnNum = queryImpl.FieldIdCalCode2ColumnNum;

            // An empty result logs a no-data entry and writes no file, not even an empty one.
            if (dataTable.Count == 0)
            {
                LogGenerateDataWithNoData(_serverTableInfo.Code, Context.GetRolContext(_context).UserID);
                return;
            }
            
            // Normal tables go to the text writer, and text-info and attachment tables go to the
            // zip writer; any other type throws before the finish entry is logged.
            switch (_serverTableInfo.TableType)
            {
                case UpLoadFormType.Normal:
                    GenerateNormalDataFile(fileName, dataTable, FieldDefinesInTableInfo, fieldIdToViewIndex);
                    break;
                case UpLoadFormType.ft_TextInfo:
                case UpLoadFormType.ft_Attached:
                    GenerateAttachDataFile(fileName, dataTable, FieldDefinesInTableInfo, _serverTableInfo.TableType);
                    break;
                default:
                    throw new DataUpDownLoadException("此种表单类型不存在!");
            }

            // The elapsed time covers the query and the file writing together.
            LogGenerateDataFinish(_serverTableInfo.Code, DateTime.Now - beginTotalTime, Context.GetRolContext(_context).UserID);
        }

        /// <summary>
        /// The finish entry goes both to the database and to the UI, with the elapsed time
        /// formatted by LogInfoForShow.
        /// </summary>
        private void LogGenerateDataFinish(string code, TimeSpan timeSpan, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Normal, ResGenerateData.GenerateData,
                string.Format(ResGenerateData.GenerateDataFinished, code, LogInfoForShow.GetTimeSpanStr(timeSpan)), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            Log(logInfo);
        }

        private void LogGenerateDataWithNoData(string code, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Normal, ResGenerateData.GenerateData,
                string.Format(ResGenerateData.NoDataInTable, code), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            Log(logInfo);
        }


        /// <summary>
        /// Logs the failure twice: a short message shown only in the UI, and a version with the
        /// stack trace stored only in the database.
        /// </summary>
        private void LogGenerateAttachFileWithEx(string entityKey, Exception exception, int userId)
        {
            LogInfoForShow loginfo = new LogInfoForShow(LogKind.Warn, ResGenerateData.GenerateData,
                string.Format(ResGenerateData.GenerateAttachWithEx, entityKey, exception.Message),
                _moduleName, userId);
            loginfo.IsLogToDb = false;
            loginfo.IsShowInUi = true;
            Log(loginfo);

            loginfo = new LogInfoForShow(LogKind.Warn, ResGenerateData.GenerateData,
                string.Format(ResGenerateData.GenerateAttachWithEx, entityKey, exception.Message + ";" + exception.StackTrace),
                _moduleName, userId);
            loginfo.IsLogToDb = true;
            loginfo.IsShowInUi = false;
            Log(loginfo);
        }

        /// <summary>
        /// Debug-level entry stored only in the database, naming the table and the unmapped code.
        /// </summary>
        private void LogCanntFindEntityInEntityMap(string code, string oldEntity, int userId)
        {
            LogInfoForShow loginfo = new LogInfoForShow(LogKind.SystemDebug, ResGenerateData.GenerateData, string.Format(ResGenerateData.CanntFindMapInEntityMap, code, oldEntity), _moduleName, userId);
            loginfo.IsLogToDb = true;
            loginfo.IsShowInUi = false;
            Log(loginfo);
        }

        /// <summary>
        /// Row-based counterpart of the loop body in GenerateAttachDataFile, used by the
        /// normal-table writer. It builds the same entityKey_fieldFullName_bizKeys.zip name and
        /// writes the field's value into that archive.
        /// </summary>
        private void GenerateZipFile(IDataRow dataRow, FieldDefine fieldDefine, int colIndex, int dwzdmIndex, IEscapeStrConfig escapeStr)
        {
            Object value = dataRow.GetValue(fieldDefine);

            // 每一行的主体维度值
            string entityKey = dataRow.RowKeys[EntityDimension].ToString();
            // entityKey有可能为个别单位主代码
            entityKey = GetRowKeyByReplaceDwzdm(DwzdmFieldDefine, entityKey, dataRow, escapeStr);
            List<string> keyList = new List<string>(BizFieldDefines.Length);
            foreach (var fieldDefine1 in BizFieldDefines)
            {
                var bizKey = GetRowKeyByReplaceDwzdm(DwzdmFieldDefine, dataRow.GetAsString(fieldDefine1), dataRow, escapeStr);
                keyList.Add(bizKey);
            }
            // colIndex is the position in the exported field list and indexes
            // _serverTableInfo.Fields, so the two lists must share an order.
            string fieldFullName = _serverTableInfo.Fields[colIndex].FieldFullName;
            List<string> dimensionList = new List<string>(keyList.Count + 2) { entityKey, fieldFullName };
            dimensionList.AddRange(keyList);
            string zipFileNameWithOutSuffix = string.Join("_", dimensionList.ToArray());

            string filePath = string.Format("{0}{1}{2}.zip", DataFileFolder, Path.DirectorySeparatorChar, zipFileNameWithOutSuffix);

            CreateZipFileByBlob(value, fieldDefine, filePath);
            // Frees blob handles once the archive is written.
            ReleaseInfo(value);
        }

        /// <summary>
        /// 将附件保存到压缩文件中
        /// </summary>
        /// <param name="value"></param>
        /// <param name="zipName"></param>
        private void CreateZipFileByBlob(Object value, FieldDefine fieldDefine, string zipName)
        {
            // Resets the shared counter once it exceeds 100000000, so folder suffixes restart from
            // 0.
            if (index > 100000000)
            {
                index = 0;
            }
            // Each case writes the content into a fresh temporary folder under the data folder and
            // compresses that folder into zipName; any field type other than the three handled
            // throws.
            switch (fieldDefine.Type)
            {
                case FieldType.ft_TextInfo:
                    if (!(value is StringData))
                    {
                        return;
                    }

                    StringData textInfoStrData = value as StringData;
                    // An empty text produces no archive.
                    if (string.IsNullOrEmpty(textInfoStrData.AsString))
                    {
                        break;
                    }
                    
                    // With data folder D and counter 7 the folder is D\text7; the counter advances
                    // once per archive.
                    string tempPaht = string.Format("{0}{1}text{2}", DataFileFolder, Path.DirectorySeparatorChar, index++);
                    if (!Directory.Exists(tempPaht))
                    {
                        Directory.CreateDirectory(tempPaht);
                    }
                    string filePath = string.Format("{0}{1}{2}.txt", tempPaht, Path.DirectorySeparatorChar, fieldDefine.Code);
                    // The text is stored in a file named after the field code, using the system
                    // default encoding.
                    File.WriteAllText(filePath, textInfoStrData.AsString, Encoding.Default);
                    
                    SharpZipLibHelper.Compress(tempPaht, zipName);
                    break;
                case FieldType.ft_Attached:
                    Dictionary<string, byte[]> bytesFile = GetAttachBytes(value, fieldDefine.Type);

                    if (bytesFile == null)
                    {
                        return;
                    }

                    // Only the first entry of a single attachment is written.
                    string fileName = bytesFile.Keys.ToArray()[0];
                    string tempPaht2 = string.Format("{0}{1}picture{2}", DataFileFolder, Path.DirectorySeparatorChar, index++);
                    Directory.CreateDirectory(tempPaht2);
                    // GetAttachEntryName keeps only the last path segment, so the file is written
                    // directly inside the temporary folder.
                    string filePath1 = string.Format("{0}{1}{2}", tempPaht2, Path.DirectorySeparatorChar, GetAttachEntryName(fileName));

                    File.WriteAllBytes(filePath1, bytesFile[fileName]);
                    
                    SharpZipLibHelper.Compress(tempPaht2, zipName);
                    break;
                case FieldType.ft_TextInfos:
                    Dictionary<string, byte[]> bytesFiles = GetAttachBytes(value, fieldDefine.Type);

                    if (bytesFiles == null)
                    {
                        return;
                    }

                    // Every file of a multi-attachment field goes into one folder and one archive.
                    // Two names with the same last segment resolve to the same path, and the later
                    // write replaces the earlier one.
                    string tempPaht3 = string.Format("{0}{1}Attach{2}", DataFileFolder, Path.DirectorySeparatorChar, index++);
                    Directory.CreateDirectory(tempPaht3);
                    foreach (var objFile in bytesFiles)
                    {
                        string key = objFile.Key;

                        string filePath2 = string.Format("{0}{1}{2}", tempPaht3, Path.DirectorySeparatorChar, GetAttachEntryName(key));
                        File.WriteAllBytes(filePath2, objFile.Value);
                    }

                    SharpZipLibHelper.Compress(tempPaht3, zipName);
                    break;
                default:
                    throw new DataUpDownLoadException("指标类型错误");
            }
        }

        /// <summary>
        /// Returns the file name part of an attachment name; docs/a.png gives a.png. An empty
        /// result, . or .. throws DataUpDownLoadException.
        /// </summary>
        private static string GetAttachEntryName(string attachName)
        {
            string entryName = Path.GetFileName(attachName);
            if (string.IsNullOrEmpty(entryName) || entryName == "." || entryName == "..")
            {
                throw new DataUpDownLoadException("附件名称错误");
            }
            return entryName;
        }

        /// <summary>
        /// Builds and runs the data queries for one task, period, data area and entity list. It
        /// also exposes the column map of the last query it built.
        /// </summary>
        private class ReturnDataTableObjImpl
        {
            private readonly string _dataAreaCode;
            private readonly List<string> _periondListInfo;
            private readonly string _periodInfo;
            private readonly IContext _rolContext;
            private readonly List<string> _entitys;
            private readonly string _entityDimension;
            private readonly string _periodDimension;
            private readonly int _taskId;
            private IEntityViewRuntimeController _entityViewController;
            private ISimpleAccess _simpleAccess;

            public ReturnDataTableObjImpl(IContext rolContext, int taskId, string period, string dataArea, List<string> entitys)
            {
                _rolContext = rolContext;
                _taskId = taskId;
                _entityDimension = XmlDataTransform.GetEntityDimension(taskId, _rolContext);
                _entitys = entitys;
                _periondListInfo = new List<string>(1);
                _periondListInfo.Add(period);
                _periodInfo = period;
                // Name of the period dimension, used as the master key of every query.
                _periodDimension = "时期";
                _dataAreaCode = dataArea;
            }

            public List<string> Entitys
            {
                get
                {
                    return _entitys;
                }
            }

            /// <summary>
            /// Rebuilt by AddColumnToDataQuery on each query; ExportTable reads it right after the
            /// query.
            /// </summary>
            public Dictionary<string, int> FieldIdCalCode2ColumnNum { get; private set; }

            /// <summary>
            /// Plain query of the table's fields for the period, without lookup columns or Fmdm
            /// expression columns.
            /// </summary>
            public IDataTable GetDataTable(ServerTableInfo tableInfo)
            {
                IDataQuery smartQuery = DefaultDataAccessProvider.NewDataQuery(_rolContext);

                smartQuery.MasterKeys = new NameValueSet();
                smartQuery.MasterKeys[_periodDimension] = _periodInfo;
                AddColumnToDataQuery(smartQuery, tableInfo, false);

                if (Entitys != null && Entitys.Count != 0)
                {
                    smartQuery.SetDimensionFilterValueList(_entityDimension, Entitys);
                }

                if (!string.IsNullOrEmpty(_dataAreaCode))
                {
                    smartQuery.DataAreaCode = _dataAreaCode;
                }

                smartQuery.DefaultTaskId = _taskId;

                return smartQuery.ExecuteQuery(_rolContext);
            }

            public IDataTable GetFmdmDataTableByEnum(ServerTableInfo serverTableInfo, out Dictionary<int, int> fieldToViewIndexInQuery, Dictionary<string, int> enumConfig)
            {
                return GetDataTableByEnum(serverTableInfo, out fieldToViewIndexInQuery, enumConfig, true);
            }

            /// <summary>
            /// Adds field columns first, then lookup columns, then the entity filter and data area,
            /// and runs the query. fieldToViewIndexInQuery maps field IDs to their lookup columns.
            /// </summary>
            public IDataTable GetDataTableByEnum(ServerTableInfo serverTableInfo, out Dictionary<int, int> fieldToViewIndexInQuery, Dictionary<string, int> enumConfig, bool isFmdm)
            {
                IDataQuery smartQuery = DefaultDataAccessProvider.NewDataQuery(_rolContext);

                smartQuery.MasterKeys = new NameValueSet();
                smartQuery.MasterKeys[_periodDimension] = _periodInfo;
                AddColumnToDataQuery(smartQuery, serverTableInfo, isFmdm);
                fieldToViewIndexInQuery = AddEnumViewToDataQuery(smartQuery, serverTableInfo, enumConfig);

                if (Entitys != null && Entitys.Count != 0)
                {
                    smartQuery.SetDimensionFilterValueList(_entityDimension, Entitys);
                }

                if (!string.IsNullOrEmpty(_dataAreaCode))
                {
                    smartQuery.DataAreaCode = _dataAreaCode;
                }

                smartQuery.DefaultTaskId = _taskId;

                return smartQuery.ExecuteQuery(_rolContext);
            }

            public IDataTable GetDataTableByEnum(ServerTableInfo serverTableInfo, out Dictionary<int, int> fieldToViewIndexInQuery, Dictionary<string, int> enumConfig)
            {
                return GetDataTableByEnum(serverTableInfo, out fieldToViewIndexInQuery, enumConfig, false);
            }

            /// <summary>
            /// Created once, on first access.
            /// </summary>
            private IEntityViewRuntimeController EntityViewController
            {
                get
                {
                    if (_entityViewController == null)
                    {
                        _entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                    }
                    return _entityViewController;
                }
            }

            /// <summary>
            /// Loads the rows of the task's entity view for the data area and, when set, the
            /// period, with rows filtered by authority.
            /// </summary>
            public IEntityTable GetEntityTableWithAllRow()
            {
                EntityViewDefine entityView = XmlDataTransform.GetEntityViewDefine(_taskId, _rolContext);

                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(_rolContext);
                query.LoadEntityCss = false;
                query.MasterKeys = new NameValueSet();
                query.LoadMode = EntityLoadMode.Explicit;
                // 表示加载本身以及虚父节点及数据关联的节点
                query.FilterRowByAuthority = true;
                query.EntityView = entityView;
                query.DataAreaCode = _dataAreaCode;
                query.DefaultTaskId = _taskId;
                if (!string.IsNullOrEmpty(_periodInfo))
                {
                    query.MasterKeys["时期"] = _periodInfo;
                }

                return query.ExecuteReader(_rolContext);
            }

            /// <summary>
            /// Adds one column per table field and records field ID to column number, keeping the
            /// first column when an ID repeats. With isFmdm, each distinct ID plus Calculation also
            /// gets an expression column; field 12 with Calculation X is stored under 12X. The map
            /// is replaced at the start of each call.
            /// </summary>
            private void AddColumnToDataQuery(IDataQuery dataQuery, ServerTableInfo tableInfo, bool isFmdm)
            {
                FieldIdCalCode2ColumnNum = new Dictionary<string, int>();
                var taskId = _taskId;
                List<FieldDefine> fieldDefines = XmlDataTransform.GetAllFieldDefinesByTable(tableInfo, _rolContext, taskId);

                foreach (var fieldDefine in fieldDefines)
                {
                    var colNum = dataQuery.AddColumn(fieldDefine);
                    string idKey = fieldDefine.ID.ToString();
                    if (!FieldIdCalCode2ColumnNum.ContainsKey(idKey))
                    {
                        FieldIdCalCode2ColumnNum.Add(idKey, colNum);
                    }

                    if (isFmdm)
                    {
                        if (!string.IsNullOrEmpty(fieldDefine.Calculation))
                        {
                            string key = fieldDefine.ID + fieldDefine.Calculation;
                            if (!FieldIdCalCode2ColumnNum.ContainsKey(key))
                            {
                                colNum = dataQuery.AddExpressionColumn(fieldDefine.Calculation);
                                FieldIdCalCode2ColumnNum.Add(key, colNum);
                            }
                        }
                    }
                }
                
                // Orders the rows by the first business field whose dimension is the entity
                // dimension; later matches are ignored.
                var fieldDefinesOfFilterTable = XmlDataTransform.GetTableBizFieldDefine(tableInfo.Code, taskId);
                
                foreach (var filedDefine in fieldDefinesOfFilterTable)
                {
                    if (SimpleAccess.GetFieldDimensionName(filedDefine) == _entityDimension)
                    {
                        dataQuery.AddOrderByItem(filedDefine, false);
                        break;
                    }
                }
            }

            /// <summary>
            /// Adds a lookup column, in the mode taken from enumConfig, for every field bound to an
            /// entity view listed there. Fields without a view code, or with an unlisted view, get
            /// none. A null enumConfig adds nothing and returns an empty map.
            /// </summary>
            private Dictionary<int, int> AddEnumViewToDataQuery(IDataQuery dataQuery, ServerTableInfo tableInfo, Dictionary<string, int> enumConfig)
            {
                var taskId = _taskId;
                List<FieldDefine> fieldDefines = XmlDataTransform.GetAllFieldDefinesByTable(tableInfo, _rolContext, taskId);
                Dictionary<int, int> fieldIdToViewIndexInQuery = new Dictionary<int, int>();

                foreach (var fieldDefine in fieldDefines)
                {
                    string viewCode = XmlDataTransform.GetEntityViewCodeByField(fieldDefine);
                    if (string.IsNullOrEmpty(viewCode))
                    {
                        continue;
                    }

                    int enumMode = 0;
                    if (enumConfig != null && enumConfig.TryGetValue(viewCode, out enumMode))
                    {
                        int colNum = dataQuery.AddCaptionLookupColumn(fieldDefine, enumMode);
                        fieldIdToViewIndexInQuery.Add(fieldDefine.ID, colNum);
                    }
                }

                return fieldIdToViewIndexInQuery;
            }

            /// <summary>
            /// Created on first use and reused for dimension lookups.
            /// </summary>
            private ISimpleAccess SimpleAccess
            {
                get
                {
                    if (_simpleAccess == null)
                    {
                        _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_rolContext);
                    }
                    return _simpleAccess;
                }
            }
        }
    }
}
