/*
 * Builds ETL data files for one task, one period and a list of entities. Fields come from forms or
 * from field IDs and are queried in groups of PerFieldCount columns for each entity. Each value is
 * checked, then cached under an entity/field key and written as comma-separated lines into files
 * for each entity. ExportEtlDataByForms and ExportEtlDataByFields(List<int>) both end in
 * ExportEtlDataByFields(List<FieldDefine>), which fills FieldValuesCache, then calls ExportEtlData
 * and WriteLogFile in that order. Errors go to ErrorList and HasError, and timing lines go to
 * _otherInfoList; both are written to Log.txt. Nothing is cleared between runs, so a second export
 * on the same instance starts with the earlier cache and log entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.data;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Common;
using com.miletra.period;
using com.miletra.expression.common;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    /// <summary>
    /// 导出数据处理类
    /// </summary>
    public class EtlDataExportHelper
    {
        /// <summary>
        /// Separates the five columns of each output line; CheckValueValid escapes it inside string
        /// values so the column count stays fixed.
        /// </summary>
        private const string SplitOperator = ",";

        /// <summary>
        /// 每个数据文件的文件大小
        /// </summary>
        private const long MaxLength = 104857600L;

        /// <summary>
        /// 每次收集的指标数量
        /// </summary>
        private const int PerFieldCount = 200;

        /// <summary>
        /// 填报任务ID
        /// </summary>
        private int _taskId { get; set; }

        /// <summary>
        /// 时期
        /// </summary>
        private string _period { get; set; }

        /// <summary>
        /// 实体代码
        /// </summary>
        private List<string> _entityKeys { get; set; }

        /// <summary>
        /// 数据区域
        /// </summary>
        private string _areaCode { get; set; }
        /// <summary>
        /// 运行时上下文
        /// </summary>
        private IContext _context { get; set; }

        /// <summary>
        /// 应用服务器路径
        /// </summary>
        private string _applicationPath { get; set; }
        /// <summary>
        /// 备份路径
        /// </summary>
        private string _backupPath { get; set; }

        /// <summary>
        /// 时间维度名称
        /// </summary>
        private string _periodDim { get; set; }


        /// <summary>
        /// Set in ExportEtlDataByFields before each query and read back in UpdateFieldValuesCache
        /// to find the entity value in the query's MasterKeys.
        /// </summary>
        private string _entityDim { get; set; }

        /// <summary>
        /// 值缓存
        /// 实体-指标-值
        /// </summary>
        private Dictionary<EtlDataItemKey, string> FieldValuesCache { get; set; }

        /// <summary>
        /// 记录过程用时信息
        /// </summary>
        private List<string> _otherInfoList { get; set; }
        /// <summary>
        /// 是否存在错误
        /// </summary>
        public bool HasError { get; private set; }

        /// <summary>
        /// 被过滤的指标列表
        /// </summary>
        public List<string> ErrorList { get; private set; }


        /// <summary>
        /// 构造导出数据处理类
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="entityList"></param>
        /// <param name="areaCode"></param>
        /// <param name="context"></param>
        /// <param name="applicationPath"></param>
        /// <param name="backupPath"></param>
        public EtlDataExportHelper(int taskId, string period, List<string> entityList, string areaCode, IContext context, string applicationPath, string backupPath)
        {
            // entityList is stored as given rather than copied, so changes the caller makes to it
            // before exporting are seen by the export loop.
            _taskId = taskId;
            _period = period;
            _entityKeys = entityList;
            _areaCode = areaCode;
            _context = context;
            _applicationPath = applicationPath;
            _backupPath = backupPath;
            // All collections start empty and HasError starts false; only the export methods set
            // the flag or add entries.
            _otherInfoList = new List<string>();
            FieldValuesCache = new Dictionary<EtlDataItemKey, string>();
            ErrorList = new List<string>();
            HasError = false;
        }

        /// <summary>
        /// 根据表单导出ETL数据文件
        /// </summary>
        /// <param name="formIds"></param>
        public void ExportEtlDataByForms(List<int> formIds)
        {
            DateTime start = DateTime.Now;
            string log = string.Format("从表单获取指标开始：{0}", start.ToString("yyyy-MM-dd HH-mm-ss"));
            _otherInfoList.Add(log);

            IRunTimeViewCtlWithAuthority runTimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context);
            IDataDefinitionsRuntimeController dataDefinitionsController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            HashSet<int> fieldIdIndex = new HashSet<int>();
            List<FieldDefine> fieldDefines = new List<FieldDefine>();

            // An empty list means every form of the task. The IDs are added to the caller's own
            // list, so the caller sees them filled in afterwards.
            if (formIds.Count == 0)
            {
                IList<FormDefine> formDefines = runTimeViewCtrl.GetAllFormByTask(_taskId);
                foreach (FormDefine formDefine in formDefines)
                {
                    formIds.Add(formDefine.ID);
                }
            }
            foreach (int formId in formIds)
            {
                FormDefine formDefine = runTimeViewCtrl.QueryFormById(formId);
                // Only normal forms contribute fields. Any other form type adds an error entry and
                // sets HasError, but the remaining forms are still processed.
                if (formDefine.FormType == FormType.FORMTYPE_NORMAL)
                {
                    List<FieldDefine> fieldDefinesInForm = dataDefinitionsController.GetAllFieldsInForm(formId);
                    foreach (FieldDefine fieldDefine in fieldDefinesInForm)
                    {
                        // Deduplicates by field ID across forms and keeps first-seen order, so a
                        // field that appears on two forms is queried and exported once.
                        if (!fieldIdIndex.Contains(fieldDefine.ID))
                        {
                            fieldDefines.Add(fieldDefine);
                            fieldIdIndex.Add(fieldDefine.ID);
                        }
                    }
                }
                else
                {
                    HasError = true;
                    ErrorList.Add(string.Format("表单[{0}]的类型不支持导出ETL数据文件。", formDefine.Title));
                }
            }

            if (ErrorList.Count > 0)
            {
                // A blank entry after the form errors keeps them apart in Log.txt from the value
                // errors added later.
                ErrorList.Add("\r\n");
            }

            DateTime end = DateTime.Now;
            string endLog = string.Format("从表单获取指标结束：{0}", end.ToString("yyyy-MM-dd HH-mm-ss"));
            string infoLog = string.Format("获取指标用时：{0}秒，指标个数：{1}个", (end - start).TotalSeconds.ToString("0.##"), fieldDefines.Count);
            _otherInfoList.Add(endLog);
            _otherInfoList.Add(infoLog);

            // Export runs even when some forms were rejected; their errors stay in ErrorList and
            // end up in the log.
            ExportEtlDataByFields(fieldDefines);
        }

        /// <summary>
        /// 根据指标ID集合导出ETL数据文件
        /// </summary>
        /// <param name="fieldIds"></param>
        public void ExportEtlDataByFields(List<int> fieldIds)
        {
            List<FieldDefine> fieldDefines = new List<FieldDefine>();
            IDataDefinitionsRuntimeController dataDefinitionsController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Resolves each ID in the given order without deduplication, so a repeated ID yields a
            // repeated column and later a duplicate-key overwrite entry.
            foreach (int fieldId in fieldIds)
            {
                FieldDefine fieldDefine = dataDefinitionsController.QueryFieldDefine(fieldId);

                fieldDefines.Add(fieldDefine);
            }
            ExportEtlDataByFields(fieldDefines);
        }

        /// <summary>
        /// 根据指标集合导出ETL数据文件
        /// </summary>
        /// <param name="fieldDefines"></param>
        public void ExportEtlDataByFields(List<FieldDefine> fieldDefines)
        {
            // Only ArgumentException is caught. It is raised by GetFileName or GetPeriodCode for a
            // half-year period other than 1 or 2. It is recorded in ErrorList, and WriteLogFile is
            // then skipped. Other exception types propagate to the caller.
            try
            {
                DateTime start = DateTime.Now;
                string log = string.Format("收集数据开始：{0}", start.ToString("yyyy-MM-dd HH-mm-ss"));
                _otherInfoList.Add(log);
                // Ceiling division. For example, 450 fields give 450 % 200 = 50, so 2 + 1 = 3
                // groups, starting at 0, 200 and 400. Zero fields give zero groups and no queries,
                // but the files are still written.
                int fieldGroupCount = fieldDefines.Count % PerFieldCount == 0 ? fieldDefines.Count / PerFieldCount : fieldDefines.Count / PerFieldCount + 1;
                for (int i = 0; i < fieldGroupCount; i++)
                {
                    // One query object per group, reused for every entity; only the entity master
                    // key changes between executions.
                    IDataQuery dataQuery = GetDataQuery(fieldDefines, i * PerFieldCount);
                    foreach (string entityKey in _entityKeys)
                    {
                        // The dimension name is looked up with false here. GetMasterKeys makes the
                        // same call with true to get the name it uses for the period key.
                        _entityDim = DataInputCommon.GetEntityDimName(_context, _taskId, false);
                        // Overwrites the entity key on the shared query, so each
                        // UpdateFieldValuesCache call reads only this entity's rows.
                        dataQuery.MasterKeys[_entityDim]= entityKey;

                        //获取数据，保存指标值到缓存
                        UpdateFieldValuesCache(fieldDefines, dataQuery, i * PerFieldCount);
                    }
                }
                DateTime end = DateTime.Now;
                string logEnd = string.Format("收集数据结束：{0}", end.ToString("yyyy-MM-dd HH-mm-ss"));
                string infoLogEnd = string.Format("收集数据用时：{0}秒", (end - start).TotalSeconds.ToString("0.##"));
                _otherInfoList.Add(logEnd);
                _otherInfoList.Add(infoLogEnd);
                // Restarts the timer so the second timing line covers only file writing, not data
                // collection.
                start = DateTime.Now;
                string logCreat = string.Format("导出数据文件开始：{0}", start.ToString("yyyy-MM-dd HH-mm-ss"));
                _otherInfoList.Add(logCreat);
                //导出缓存文件
                ExportEtlData();

                end = DateTime.Now;
                logEnd = string.Format("导出数据文件结束：{0}", end.ToString("yyyy-MM-dd HH-mm-ss"));
                infoLogEnd = string.Format("导出数据文件用时：{0}秒，导出指标个数：{1}个", (end - start).TotalSeconds.ToString("0.##"), fieldDefines.Count);
                _otherInfoList.Add(logEnd);
                _otherInfoList.Add(infoLogEnd);
                // Must follow ExportEtlData, because that call moves _backupPath into the
                // timestamped folder where Log.txt is written.
                WriteLogFile();
            }
            catch (ArgumentException ex)
            {
                HasError = true;
                ErrorList.Add(ex.Message);
            }
        }

        /// <summary>
        /// 导出缓存文件
        /// </summary>
        private void ExportEtlData()
        {
            // GetFileName returns an empty string for any period type other than year, half-year,
            // month or day. In that case no files are written and only an error entry is added.
            string fileName = GetFileName();
            if (!string.IsNullOrEmpty(fileName))
            {
                string periodCode = GetPeriodCode();
                Dictionary<string, List<StringBuilder>> entityFieldValues = GetEntityFieldValueCache(periodCode);

                //验证应用服务器文件夹是否存在
                if (!Directory.Exists(_applicationPath))
                {
                    Directory.CreateDirectory(_applicationPath);
                }

                // Every file directly inside the application path is deleted first, so after the
                // run it holds only this export's files. Subfolders are left untouched.
                string[] files = Directory.GetFiles(_applicationPath);
                if (files.Length > 0)
                {
                    foreach (var file in files)
                    {
                        File.Delete(file);
                    }
                }
                foreach (KeyValuePair<string, List<StringBuilder>> entityFieldValue in entityFieldValues)
                {
                    for (int i = 0; i < entityFieldValue.Value.Count; i++)
                    {
                        // File names are period name, chunk index and entity key. For example, a
                        // month-3 period of 2020 with entity A1 gives C202003_0.A1 for the first
                        // chunk and C202003_1.A1 for the next.
                        string filePath = Path.Combine(_applicationPath, string.Format("{0}_{1}.{2}", fileName, i, entityFieldValue.Key));
                        using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            // The writer is flushed but not disposed; the using block closes the
                            // FileStream, so the Flush is what gets the text into the file.
                            // Encoding.UTF8 writes a byte order mark at the start.
                            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                            sw.Write(entityFieldValue.Value[i].ToString());
                            sw.Flush();
                        }
                    }
                }

                //复制到指定路径
                string backupPath = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                // _backupPath is replaced by a subfolder named with the current time to the
                // second, so every run gets its own folder. WriteLogFile reads this new value.
                _backupPath = Path.Combine(_backupPath, backupPath);
                if (!Directory.Exists(_backupPath))
                {
                    Directory.CreateDirectory(_backupPath);
                }
                foreach (KeyValuePair<string, List<StringBuilder>> entityFieldValue in entityFieldValues)
                {
                    // In the backup copy each entity gets its own subfolder, holding the same file
                    // names as the flat application path.
                    string entityPath = Path.Combine(_backupPath, entityFieldValue.Key);
                    //验证文件夹是否存在
                    if (!Directory.Exists(entityPath))
                    {
                        Directory.CreateDirectory(entityPath);
                    }

                    for (int i = 0; i < entityFieldValue.Value.Count; i++)
                    {
                        string filePath = Path.Combine(entityPath, string.Format("{0}_{1}.{2}", fileName, i, entityFieldValue.Key));
                        using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                            sw.Write(entityFieldValue.Value[i].ToString());
                            sw.Flush();
                        }
                    }
                }
            }
            else
            {
                HasError = true;
                ErrorList.Add("日期类型不支持。");
            }
        }

        /// <summary>
        /// 生成日志文件
        /// </summary>
        private void WriteLogFile()
        {
            // Writes to whatever _backupPath holds now. After a successful ExportEtlData that is
            // the timestamped run folder.
            string filePath = Path.Combine(_backupPath, "Log.txt");

            //如果没有错误，则加一句对用户的提示
            if (!HasError)
            {
                // With no errors, ErrorList is replaced by a single success message, so the log
                // opens with that line.
                ErrorList.Clear();
                ErrorList.Add("导出ETL数据接口文件成功。");
            }

            // Log layout: every ErrorList entry, then a separator, then the timing records
            // gathered in _otherInfoList in call order.
            using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                foreach (string errorInfo in ErrorList)
                {
                    sw.WriteLine(errorInfo);
                }
                sw.WriteLine("");
                sw.WriteLine("----------------------------------------");
                sw.WriteLine("");
                sw.WriteLine("导出过程记录：");
                foreach (string logInfo in _otherInfoList)
                {
                    sw.WriteLine(logInfo);
                }
                sw.Flush();
            }
        }

        /// <summary>
        /// 根据时期，转换缓存值
        /// </summary>
        /// <param name="periodCode">时期代码</param>
        /// <returns></returns>
        private Dictionary<string, List<StringBuilder>> GetEntityFieldValueCache(string periodCode)
        {
            // Groups cache entries by entity. Each entity maps to a list of StringBuilders, one
            // for each output file chunk.
            Dictionary<string, List<StringBuilder>> entityFieldValues = new Dictionary<string, List<StringBuilder>>();
            foreach (KeyValuePair<EtlDataItemKey, string> cache in FieldValuesCache)
            {
                // Each line has five columns: entity, period code, numeric field type, field code
                // and value. For example, entity A1, period code 20200003, field F01 and value
                // 12.5 give A1,20200003,T,F01,12.5, where T is the type number.
                string value = string.Format("{0}{5}{1}{5}{2}{5}{3}{5}{4}", cache.Key.EntityKey, periodCode, cache.Key.FieldType, cache.Key.FieldCode, cache.Value, SplitOperator);
                List<StringBuilder> entityFieldValue;
                // For a known entity, the line goes onto its last builder unless that would pass
                // MaxLength.
                if (entityFieldValues.TryGetValue(cache.Key.EntityKey, out entityFieldValue))
                {
                    if (entityFieldValue.Count == 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine(value);
                        entityFieldValue.Add(sb);
                        entityFieldValues.Add(cache.Key.EntityKey, entityFieldValue);
                    }
                    else
                    {
                        StringBuilder sb = entityFieldValue[entityFieldValue.Count - 1];
                        // A builder holding 104857590 characters plus a 20-character line makes
                        // 104857610, which is more than MaxLength, so a new builder and a new file
                        // start. The newline added by AppendLine is not counted.
                        if (sb.Length + value.Length > MaxLength)
                        {
                            sb = new StringBuilder();
                            sb.AppendLine(value);
                            entityFieldValue.Add(sb);
                        }
                        else
                            sb.AppendLine(value);
                    }
                }
                else
                {
                    //如果不包含实体
                    entityFieldValue = new List<StringBuilder>();

                    // The first line of an entity starts its first builder, so every list in the
                    // result holds at least one builder.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(value);
                    entityFieldValue.Add(sb);

                    //增加实体和值的缓存
                    entityFieldValues.Add(cache.Key.EntityKey, entityFieldValue);
                }
            }
            return entityFieldValues;
        }

        /// <summary>
        /// 获取时期代码
        /// </summary>
        /// <returns></returns>
        private string GetPeriodCode()
        {
            // Builds an eight-character code: the four-digit year followed by four type-dependent
            // digits. For 2020 a year gives 20200000, the second half-year gives 20200006 and
            // month 3 gives 20200003. A day period with Period 7 gives 20200700. Any other type
            // returns an empty string.
            string periodCode = string.Empty;
            PeriodWrapper period = new PeriodWrapper(_period);
            int periodType = period.Type;
            switch (periodType)
            {
                case PeriodType.PERIOD_TYPE_YEAR:
                    periodCode = string.Format("{0}0000", period.Year.ToString("0000"));
                    break;
                case PeriodType.PERIOD_TYPE_HALFYEAR:
                    if (period.Period == 1)
                    {
                        periodCode = string.Format("{0}0005", period.Year.ToString("0000"));
                    }
                    else if (period.Period == 2)
                    {
                        periodCode = string.Format("{0}0006", period.Year.ToString("0000"));
                    }
                    else
                    {
                        throw new ArgumentException("当前时期获取异常。");
                    }
                    break;
                case PeriodType.PERIOD_TYPE_MONTH:
                    periodCode = string.Format("{0}00{1}", period.Year.ToString("0000"), period.Period.ToString("00"));
                    break;
                case PeriodType.PERIOD_TYPE_DAY:
                    periodCode = string.Format("{0}{1}00", period.Year.ToString("0000"), period.Period.ToString("00"));
                    break;
            }
            return periodCode;
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <returns></returns>
        private string GetFileName()
        {
            // Builds a letter prefix plus the year plus two digits. For 2020 a year gives D202000,
            // the first half-year gives C202005, month 3 gives C202003 and Period 7 of a day
            // period gives B202007. ExportEtlData calls this before GetPeriodCode, so an invalid
            // half-year throws from here first.
            string fileName = string.Empty;
            PeriodWrapper period = new PeriodWrapper(_period);
            int periodType = period.Type;
            switch (periodType)
            {
                case PeriodType.PERIOD_TYPE_YEAR:
                    fileName = string.Format("D{0}00", period.Year.ToString("0000"));
                    break;
                case PeriodType.PERIOD_TYPE_HALFYEAR:
                    if (period.Period == 1)
                    {
                        fileName = string.Format("C{0}05", period.Year.ToString("0000"));
                    }
                    else if (period.Period == 2)
                    {
                        fileName = string.Format("C{0}06", period.Year.ToString("0000"));
                    }
                    else
                    {
                        throw new ArgumentException("当前时期获取异常。");
                    }
                    break;
                case PeriodType.PERIOD_TYPE_MONTH:
                    fileName = string.Format("C{0}{1}", period.Year.ToString("0000"), period.Period.ToString("00"));
                    break;
                case PeriodType.PERIOD_TYPE_DAY:
                    fileName = string.Format("B{0}{1}", period.Year.ToString("0000"), period.Period.ToString("00"));
                    break;
            }
            return fileName;
        }

        /// <summary>
        /// 更新字段缓存
        /// </summary>
        /// <param name="fieldDefines">字段定义集合</param>
        /// <param name="dataQuery">字段值集合</param>
        /// <param name="index">起始字段</param>
        private void UpdateFieldValuesCache(List<FieldDefine> fieldDefines, IDataQuery dataQuery, int index)
        {
            // Executes the query for the current entity. The data table is disposed by the using
            // block once every row has been read.
            using (IDataTable dataTable = dataQuery.ExecuteQuery(_context))
            {
                for (int rowIndex = 0; rowIndex < dataTable.Count; rowIndex++)
                {
                    IDataRow dataRow = dataTable[rowIndex];
                    // Reads the same index range that GetDataQuery added as columns. For example,
                    // index 400 with 450 fields reads fields 400 to 449.
                    for (int i = index; (i < index + PerFieldCount) && i < fieldDefines.Count; i++)
                    {
                        FieldDefine fieldDefine = fieldDefines[i];
                        AbstractData value = dataRow.GetValue(fieldDefine);
                        string correctValue = string.Empty;
                        // CheckValueValid both decides whether the value is exported and sets the
                        // text to store through the ref argument.
                        bool check = CheckValueValid(value, fieldDefine,ref correctValue);
                        if (check)
                        {
                            EtlDataItemKey etlDataItemKey = new EtlDataItemKey();
                            // Values are cached only when the entity key text has more than one
                            // character; otherwise they are dropped without an error entry. The
                            // key stored drops the last character, so A12 becomes A1 in file names
                            // and lines.
                            if (dataQuery.MasterKeys[_entityDim] != null && !string.IsNullOrEmpty(dataQuery.MasterKeys[_entityDim].ToString()) && dataQuery.MasterKeys[_entityDim].ToString().Length > 1)
                            {
                                string dataQS = dataQuery.MasterKeys[_entityDim].ToString();
                                etlDataItemKey.EntityKey = dataQS.Substring(0, dataQS.Length - 1);
                                etlDataItemKey.FieldCode = fieldDefine.Code;
                                etlDataItemKey.FieldType = (int)fieldDefine.Type;
                                // The same entity, field code and type can recur, from a second
                                // row or from a field listed twice. The last value wins, and the
                                // overwrite is logged as an error.
                                if (!FieldValuesCache.ContainsKey(etlDataItemKey))
                                {
                                    FieldValuesCache.Add(etlDataItemKey, correctValue);
                                }
                                else
                                {
                                    HasError = true;
                                    ErrorList.Add(string.Format("指标[{0}]类型为{1}，初始值为{2}，被覆盖为{3}，请确认。", fieldDefine.Code, fieldDefine.Type.ToString(), FieldValuesCache[etlDataItemKey], correctValue));
                                    FieldValuesCache[etlDataItemKey] = correctValue;
                                }
                            }
                        }
                        else
                        {
                            // Rejected values, which means every date or time field, add one error
                            // entry per row and entity, showing the field title and raw value.
                            HasError = true;
                            ErrorList.Add(string.Format("指标{0}[{1}]类型为{2}，值为{3}，不符合规则未导出。", fieldDefine.Title, fieldDefine.Code, fieldDefine.Type.ToString(), value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 验证数据是否合格
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fieldDefine"></param>
        /// <param name="correctValue"></param>
        /// <returns></returns>
        private bool CheckValueValid(AbstractData value, FieldDefine fieldDefine, ref string correctValue)
        {
            // Returns whether the value can be exported and writes its text form to correctValue.
            // For numeric, string and logic types a null or empty value becomes an empty string.
            var fieldType = fieldDefine.Type;
            switch (fieldType)
            {
                    //整数
                case FieldType.FIELDTYPE_INTEGER:
                    // Integers and decimals are both formatted from AsFloat with the default
                    // ToString.
                    correctValue = (value == null || value.isNull) ? string.Empty : value.AsFloat.ToString();
                    return true;
                    //小数
                case FieldType.FIELDTYPE_DECIMAL:
                    correctValue = (value == null || value.isNull) ? string.Empty : value.AsFloat.ToString();
                    return true;
                    //字符
                case FieldType.FIELDTYPE_STRING:
                case FieldType.FIELDTYPE_TEXT:
                    correctValue = (value == null || value.isNull) ? string.Empty : value.AsString;
                    // Commas are escaped as a backslash plus comma, then trailing spaces are
                    // trimmed. For example, "a,b  " becomes a\,b.
                    if (correctValue.Contains(SplitOperator))
                    {
                        correctValue = correctValue.Replace(SplitOperator, string.Format("\\{0}", SplitOperator));
                    }
                    correctValue = correctValue.TrimEnd(' ');
                    return true;
                    //布尔
                case FieldType.FIELDTYPE_LOGIC:
                    correctValue = (value == null || value.isNull) ? string.Empty : value.AsInt.ToString();
                    return true;
                    //枚举
                case FieldType.FIELDTYPE_ENUM:
                case FieldType.FIELDTYPE_BIZKEY:
                    correctValue = value.AsString;
                    return true;
                //日期
                case FieldType.FIELDTYPE_DATE:
                case FieldType.FIELDTYPE_DATETIME:
                case FieldType.FIELDTYPE_TIME:
                    // Date, datetime and time fields are always rejected, so they never reach the
                    // files.
                    return false;

                default:
                    correctValue = value.AsString;
                    return true;
            }
        }


        /// <summary>
        /// 获取查询数据集对象
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private IDataQuery GetDataQuery(List<FieldDefine> fieldDefines, int index)
        {
            // Builds a query with the task, data area and master keys; only the period key is set
            // by GetMasterKeys. The caller sets the entity key before each execution.
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(_context);
            dataQuery.DefaultTaskId = _taskId;
            dataQuery.DataAreaCode = _areaCode;

            dataQuery.MasterKeys = GetMasterKeys();
            // Adds at most PerFieldCount columns starting at index. For example, index 200 with
            // 450 fields adds fields 200 to 399.
            for (int i = index; (i < index + PerFieldCount) && i < fieldDefines.Count; i++)
            {
                dataQuery.AddColumn(fieldDefines[i]);
            }

            return dataQuery;
        }

        /// <summary>
        /// 获取时期
        /// </summary>
        /// <returns></returns>
        private NameValueSet GetMasterKeys()
        {
            // Takes the task's master dimensions and sets only the period key. The name used for
            // it is stored in _periodDim.
            IDataAssist assist = DefaultDataAccessProvider.NewDataAssist(_context);
            DimValueSet dim = new DimValueSet(assist.GetMasterDimensions(_taskId));
            _periodDim = DataInputCommon.GetEntityDimName(_context, _taskId, true);
            NameValueSet keys = new NameValueSet(dim);
            keys[_periodDim] = _period;

            return keys;
        }
    }
}
