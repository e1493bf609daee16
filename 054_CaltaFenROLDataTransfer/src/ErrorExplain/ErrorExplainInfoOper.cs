/*
 * Reads a tab-separated text export of error explanation records, maps each record's form, formula
 * and entity codes, matches it to a formula definition of the task, and expands it into one or
 * more records keyed by data row. ReadTxt drives the flow: for each line it parses six fields,
 * applies the reverse form and formula mappings, converts the error text, applies MapEntity and
 * skips entities found in EntityErrorInfos. It then calls TryMatchFormula (through
 * TryGetMatchestFmlDefine and IsMatchFml) and GetExErrorInfoList (through GetDataKeyInfos or
 * DataKeyInfos). The constructor caches the task's scheme ids and default scheme for the matching
 * step, and lazily built accessors share TaskId and RolContext. Per-line failures go to the
 * RecordLog event instead of stopping the read, and results are deduplicated by a composite key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    public class ErrorExplainInfoOper
    {
        /// <summary>
        /// Starting value of the wildcard info that IsMatchFml hands back; an exact expression
        /// match keeps it unchanged, and it becomes part of the deduplication key built in ReadTxt.
        /// </summary>
        private const string DefaultWildCardInfo = "0,0";

        /// <summary>
        /// 主体单位的键值对儿
        /// key：网报单位信息；value：九期单位信息
        /// </summary>
        public EntityMappingData MapEntity;

        /// <summary>
        /// When non-null and non-empty, ReadTxt skips any record whose entity key, after MapEntity
        /// has been applied, exists in this collection; no log entry is written for those records.
        /// </summary>
        public InvalidEntityErrorInfos EntityErrorInfos;

        /// <summary>
        /// Used only by IsMatchFml to try a wildcard match when the expressions are not exactly
        /// equal.
        /// </summary>
        private ErrorExplainTrans _errorExplainTrans = new ErrorExplainTrans();

        //默认方案
        private readonly int _defaultSchemeId;

        //允许匹配的方案
        private readonly HashSet<int> _schemeIds;

        /// <summary>
        /// True only when GetAllFormulaSchemeDefines returned a non-null list; while false,
        /// _schemeIds stays null and TryGetMatchestFmlDefine rejects every record with a "no
        /// scheme" message.
        /// </summary>
        private readonly bool _findSchemes;

        /// <summary>
        /// 上下文对象
        /// </summary>
        public IContext RolContext { get; set; }

        public bool HasErrorInfomation { get; private set; }

        /// <summary>
        /// Loads the task's formula schemes once, so that every later match can check scheme
        /// membership without querying again.
        /// </summary>
        public ErrorExplainInfoOper(int taskId, IContext rolContext)
        {
            TaskId = taskId;
            RolContext = rolContext;
            // An empty list still sets _findSchemes to true, but with an empty id set, so
            // IsMatchFml then rejects every formula on the scheme check.
            var schemeDefines = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
            if (schemeDefines != null)
            {
                _findSchemes = true;
                _schemeIds = new HashSet<int>();
                foreach (var schemeDefine in schemeDefines)
                {
                    _schemeIds.Add(schemeDefine.ID);
                    if (schemeDefine.AutoExecute)
                    {
                        // When several schemes have AutoExecute set, the last one in enumeration
                        // order becomes the default; when none has it, _defaultSchemeId stays 0.
                        _defaultSchemeId = schemeDefine.ID;
                    }
                }
            }
        }

        private RecordLogInfo _recordLog;

        /// <summary>
        /// The explicit accessors lock on the instance, so adding and removing handlers from
        /// different threads cannot lose a combination of the delegate.
        /// </summary>
        public event RecordLogInfo RecordLog
        {
            add
            {
                lock (this)
                {
                    _recordLog += value;
                }
            }
            remove
            {
                lock (this)
                {
                    _recordLog -= value;
                }
            }
        }

        /// <summary>
        /// When no handler is subscribed, the message is dropped without any error, including
        /// exception details from ReadTxt.
        /// </summary>
        private void Log(object sender, LogInfoForShow logInfo)
        {
            if (_recordLog != null)
            {
                _recordLog(sender, logInfo);
            }
        }

        private string _modules;

        /// <summary>
        /// The value is passed into the database log entries for exceptions, failed matches and
        /// multiple matches, so it has to be set before ReadTxt to appear there.
        /// </summary>
        public void SetModules(string modules)
        {
            _modules = modules;
        }

        /// <summary>
        /// 转换TXT导出的出错说明信息
        /// </summary>
        /// <param name="path">txt文件路径</param>
        /// <param name="period">导入的时间</param>
        /// <param name="taskId">导入到的任务Id</param>
        /// <param name="dataAreaCode">数据区域代码</param>
        /// <param name="formMapRoToNb">表单对照数据</param>
        /// <param name="formulaMapRoToNb">公式对照数据</param>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="FileNotFoundException"> </exception>
        /// <returns></returns>
        public List<ErrorExplainInfo> ReadTxt(String path, String period, int taskId, String dataAreaCode,
                                                      List<KeyValue> formMapRoToNb,
                                                      FormulaMappingData formulaMapRoToNb)
        {
            // The check runs before any mapping work, so a missing path fails without touching the
            // escape configuration or the mapping data.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException();
            }

            //每个出错说明
            var info = new Dictionary<string, ErrorExplainInfo>();

            var asInfo = new List<ErrorExplainInfo>();

            Dictionary<string, string> dicFormRoToNb = null;
            if (formMapRoToNb != null)
            {
                // The dictionary is reversed, from KeyValue.Value to KeyValue.Key, so codes read
                // from the file are looked up by Value. Example: pairs (A,"X") and (B,"X") throw
                // ApplicationException and abort the whole read before the file is opened.
                dicFormRoToNb = new Dictionary<string, string>();
                foreach (var formMap in formMapRoToNb)
                {
                    if (dicFormRoToNb.ContainsKey(formMap.Value))
                    {
                        throw new ApplicationException("表单映射有误，存在重复表单，其Value为" + formMap.Value);
                    }
                    dicFormRoToNb.Add(formMap.Value, formMap.Key);
                }
            }

            //是否已经存在未匹配公式
            //一旦有未匹配公式则说明该用户需要更改公式映射
            bool hasNoMatchFormula = false;

            Dictionary<string, KeyValueDic> dicFmlMapRoToNb = null;
            if (formulaMapRoToNb != null)
            {
                // The reversed formula mapping is keyed first by form code and then by formula
                // code.
                dicFmlMapRoToNb = FormulaMappingData.GetMappingDataReverse(formulaMapRoToNb);
            }

            IEscapeStrConfig escapeStrConfig = EscapeStrConfigManager.NewInstance(true);
            // Reloads the escape settings, so every call to ReadTxt uses the current ini contents.
            escapeStrConfig.ReOpenIniFile();

            try
            {
                // The file is decoded with Encoding.Default, so text written in another encoding
                // will not round-trip its non-ASCII characters.
                using (var sr = new StreamReader(path, Encoding.Default))
                {
                    //读取每行
                    string line;

                    //EntityKey  FormCode   FmlCode  FmlExpr  Fdhbm ErrorInfo
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Only truly empty lines are skipped here; a line made only of NUL
                        // characters becomes empty after the trim below and then fails the
                        // six-field check.
                        if (line.Length == 0)
                        {
                            continue;
                        }
                        line = line.Trim('\0');

                        try
                        {
                            // Exactly six tab-separated fields are required, in the order given by
                            // the comment above the loop. Example: an extra tab gives seven
                            // fields, which throws; the outer catch logs the line and moves on to
                            // the next one.
                            var rawErrorData = line.Split('\t');
                            if (rawErrorData.Length != 6)
                            {
                                throw new DataUpDownLoadException("出错说明数据有误：" + line);
                            }
                            List<ErrorExplainInfo> exErrorInfos = null;
                            //格式化formCode，formulaCode,公式
                            string formulaCode = rawErrorData[2].TrimStart('\'').TrimEnd('\'');
                            string formCode = rawErrorData[1].TrimStart('\'').TrimEnd('\'');

                            if (dicFormRoToNb != null)
                            {
                                string roFormCode = string.Empty;
                                // Codes without a mapping entry pass through unchanged.
                                if (dicFormRoToNb.TryGetValue(formCode, out roFormCode))
                                {
                                    formCode = roFormCode;
                                }
                            }

                            if (dicFmlMapRoToNb != null)
                            {
                                KeyValueDic dicFmlRoToNb = null;
                                var roFmlCode = String.Empty;
                                // The lookup uses the form code after it has already been replaced
                                // by the form mapping above, so the formula mapping has to be
                                // keyed by that mapped code.
                                if (dicFmlMapRoToNb.TryGetValue(formCode, out dicFmlRoToNb))
                                {
                                    if (dicFmlRoToNb.TryGetValue(formulaCode, out roFmlCode))
                                    {
                                        formulaCode = roFmlCode;
                                    }
                                }
                            }

                            // Column 4 becomes Fdhbm and column 5 becomes ErrorInfo; the period
                            // comes from the caller and not from the file.
                            var errorInfo = new ErrorExplainInfo(true)
                            {
                                EntityKey = rawErrorData[0].TrimStart('\'').TrimEnd('\''),
                                FormCode = formCode,
                                FmlCode = formulaCode,
                                FmlExpr = rawErrorData[3].TrimStart('\'').TrimEnd('\''),
                                ErrorInfo = rawErrorData[5].TrimStart('\'').TrimEnd('\''),
                                Fdhbm = rawErrorData[4].TrimStart('\'').TrimEnd('\''),
                                Period = period
                            };

                            // Empty error text skips both conversions; otherwise the escape
                            // conversion always runs, and the reverse conversion runs only when
                            // IsReplaceCcsm is false.
                            if (!String.IsNullOrEmpty(errorInfo.ErrorInfo))
                            {
                                errorInfo.ErrorInfo = escapeStrConfig.ReturnEscapeStr(errorInfo.ErrorInfo);
                                if (!escapeStrConfig.IsReplaceCcsm)
                                {
                                    //还原特殊字符如<等
                                    errorInfo.ErrorInfo = escapeStrConfig.ReturnReEscapeStrUseEmpty(errorInfo.ErrorInfo);
                                }
                            }
                            try
                            {
                                //对单位键值进行对照
                                if (MapEntity != null && MapEntity.HasEntityMap)
                                {
                                    // A null or empty result from GetRoKey keeps the key read from
                                    // the file.
                                    var roKey = MapEntity.GetRoKey(errorInfo.EntityKey);
                                    if (!String.IsNullOrEmpty(roKey))
                                    {
                                        errorInfo.EntityKey = roKey;
                                    }
                                }
                                //判断单位是否存在
                                if (EntityErrorInfos != null && EntityErrorInfos.Count != 0 &&
                                    EntityErrorInfos.IsEntityKeyExist(errorInfo.EntityKey))
                                {
                                    // This continue is inside the inner try, so it moves straight
                                    // to the next line without creating any record.
                                    continue;
                                }

                                //如果能匹配到公式，则获取含浮动行的业务主键Fdhbm字段check
                                if (!TryMatchFormula(errorInfo, taskId))
                                {
                                    // Details of the failed match were already logged by
                                    // TryMatchFormula; this flag only triggers a single summary
                                    // message after the whole file has been read.
                                    hasNoMatchFormula = true;
                                    continue;
                                }
                                // This call throws NotSupportedException when the task does not
                                // have exactly two master dimensions; the catch below logs it and
                                // skips the line, so every line of such a task fails.
                                exErrorInfos = GetExErrorInfoList(errorInfo, dataAreaCode);
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from mapping, matching and expansion are written to
                                // the database log with their stack trace, and the line is
                                // skipped, so one bad record never stops the rest of the file.
                                LogErrorExplainException(ex, Context.GetRolContext(RolContext).UserID);
                                continue;
                            }

                            if (exErrorInfos != null)
                            {
                                asInfo.AddRange(exErrorInfos);
                                String entityKeyInfo = null;

                                foreach (var exErrorInfo in exErrorInfos)
                                {
                                    // The deduplication key is
                                    // DataKeyInfo|FmlId|wildCardInfo|EntityKey, and assigning by
                                    // indexer overwrites earlier entries. Example: two file lines
                                    // for the same entity, formula, wildcard and data row leave
                                    // only the later line's error text.
                                    entityKeyInfo = String.Join("|", new[]
                                                                         {
                                                                             exErrorInfo.DataKeyInfo,
                                                                             exErrorInfo.FmlId.ToString(),
                                                                             exErrorInfo.wildCardInfo,
                                                                             exErrorInfo.EntityKey
                                                                         });
                                    info[entityKeyInfo] = exErrorInfo;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogErrorExplainException(ex, Context.GetRolContext(RolContext).UserID);
                            continue;
                        }
                    }
                }
                // The summary goes only to the UI and not to the database, and it is shown once
                // however many lines failed to match.
                if (hasNoMatchFormula)
                {
                    LogExistsNoMatchFml();
                }
                // Only the deduplicated dictionary values are returned, so overwritten records are
                // not part of the result.
                var values = info.Values.ToList();
                return values;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the UI-only notice that at least one record had no matching formula.
        /// </summary>
        private void LogExistsNoMatchFml()
        {
            var logInfoForShow = new LogInfoForShow(LogKind.Transfer, ResErrorExplainTransfer.ErrorExplainTransfer,
                                        ResErrorExplainTransfer.ExistNoMatchFml);
            logInfoForShow.IsLogToDb = false;
            logInfoForShow.IsShowInUi = true;
            Log(this, logInfoForShow);
        }

        /// <summary>
        /// Writes database-only entries flagged Error, ErrorExplain and Transfer, with the message
        /// and stack trace joined by a semicolon.
        /// </summary>
        private void LogErrorExplainException(Exception exception, int userId)
        {
            //Error|ErrorExplain|Transfer
            var logInfoForShow = new LogInfoForShow(LogKind.Error | LogKind.ErrorExplain | LogKind.Transfer, ResErrorExplainTransfer.ErrorExplainTransfer,
                                        exception.Message + ";" + exception.StackTrace, _modules, userId);
            logInfoForShow.IsLogToDb = true;
            logInfoForShow.IsShowInUi = false;
            Log(this, logInfoForShow);
        }

        /// <summary>
        /// Writes the per-record reason for a failed match to the database only; GetExErrorInfoList
        /// reuses it for failures while expanding data keys.
        /// </summary>
        private void LogNoMatchFml(string formCode, string fmlCode, string fmlExpr, string errorMsg, int userId)
        {
            var logInfoForShow = new LogInfoForShow(LogKind.ErrorExplain | LogKind.Transfer, ResErrorExplainTransfer.ErrorExplainTransfer,
                                string.Format(ResErrorExplainTransfer.NoMatchFml, formCode, fmlCode,
                                              fmlExpr, errorMsg) , _modules, userId);
            logInfoForShow.IsLogToDb = true;
            logInfoForShow.IsShowInUi = false;
            Log(this, logInfoForShow);
        }

        /// <summary>
        /// Writes one database entry for each candidate, with its position in the candidate list,
        /// so the chosen first candidate can be told apart from the others.
        /// </summary>
        private void LogFmlMultiMatch(string formCode, string fmlExpr, int index,
                                      int formulaId, string expression, int userId)
        {
            var logInfoForShow = new LogInfoForShow(LogKind.ErrorExplain, ResErrorExplainTransfer.ErrorExplainTransfer,
                               string.Format(ResErrorExplainTransfer.MultiMatchFml, formCode, formulaId, fmlExpr,
                                             index, expression), _modules, userId);
            logInfoForShow.IsLogToDb = true;
            logInfoForShow.IsShowInUi = false;
            Log(this, logInfoForShow);
        }

        /// <summary>
        /// On success this changes the record itself: it sets wildCardInfo, FmlId and FormId, and
        /// replaces FmlCode with the matched definition's code. On failure it logs the reason and
        /// leaves the record unchanged.
        /// </summary>
        private bool TryMatchFormula(ErrorExplainInfo info, int taskId)
        {
            FormulaDefine formulaDefine;
            List<FormulaDefine> formulaDefines;
            List<string> wildCardInfos;
            string errorMsg;
            if (TryGetMatchestFmlDefine(info.FormCode, info.FmlCode, info.FmlExpr, taskId, out formulaDefines, out wildCardInfos, out errorMsg))
            {
                // More than one candidate can remain only when none of them belongs to the default
                // scheme, because a default-scheme match clears the list and ends the search.
                if (formulaDefines.Count > 1)
                {
                    int index = 0;
                    int userId = Context.GetRolContext(RolContext).UserID;
                    foreach (var item in formulaDefines)
                    {
                        LogFmlMultiMatch(info.FormCode, info.FmlExpr, index, item.ID, item.Expression, userId);
                        index++;
                    }
                }
                // The first candidate in FindFormulaDefine order is used, and its wildcard info is
                // at the same index because both lists are filled together.
                formulaDefine = formulaDefines[0];
                info.wildCardInfo = wildCardInfos[0];

                info.FmlId = formulaDefine.ID;
                info.FmlCode = formulaDefine.Code;
                if (string.IsNullOrEmpty(info.FormCode))
                {
                    // An empty form code gives FormId 0, which matches formulas whose FormID is 0
                    // in IsMatchFml; the failure message calls these inter-form formulas.
                    info.FormId = 0;
                }
                else
                {
                    // The form was already found by code in TryGetMatchestFmlDefine, so this
                    // second lookup is expected to succeed for the same task and code.
                    info.FormId = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormByCodeInTask(taskId, info.FormCode).ID;
                }
                return true;
            }

            LogNoMatchFml(info.FormCode, info.FmlCode, info.FmlExpr, errorMsg,
                          Context.GetRolContext(RolContext).UserID);

            return false;
        }

        /// <summary>
        /// 获取符合条件的公式定义
        /// </summary>
        /// <param name="formCode">表单代码</param>
        /// <param name="fmlCode">公式代码</param>
        /// <param name="fmlExpress">公式表达式</param>
        /// <param name="taskId">任务id</param>
        /// <param name="formulaDefines"></param>
        /// <param name="wildCardInfos"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool TryGetMatchestFmlDefine(string formCode, string fmlCode, string fmlExpress, int taskId, out List<FormulaDefine> formulaDefines, out List<string> wildCardInfos, out string errorMsg)
        {
            // Formula codes are not unique across forms, so candidates are found by code and then
            // narrowed by form id, scheme and expression. The two output lists stay parallel, and
            // the outputs stay null whenever the method returns false with errorMsg set.
            formulaDefines = null;
            errorMsg = null;
            wildCardInfos = null;
            var formulaDefinitionsController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            //通过公式代码找到公式，但由于目前程序只是根据公式代码匹配，
            //存在不同表单下公式代码相同的情况，需要在此情况下判断是哪个公式
            var singleFormule = formulaDefinitionsController.FindFormulaDefine(fmlCode);
            if (singleFormule == null || singleFormule.Count == 0)
            {
                errorMsg = String.Format("不存在公式code为{0}的公式", fmlCode);
                return false;
            }

            // A zbId of 0 stands for "no form", so an empty form code only matches formulas whose
            // FormID is 0.
            int zbId = 0;
            if (!string.IsNullOrEmpty(formCode))
            {
                var zb = runTimeViewController.QueryFormByCodeInTask(taskId, formCode);
                if (zb == null)
                {
                    errorMsg = string.Format("任务{0}中不存在表单{1}", taskId, formCode);
                    return false;
                }
                zbId = zb.ID;
            }

            var tempFormulaDefines = new List<FormulaDefine>(2);
            var wildCardInfo = new List<string>(2);
            // This check runs after the formula and form lookups, so those failures are reported
            // first when several conditions fail.
            if (!_findSchemes)
            {
                errorMsg = string.Format("任务{0}中没有任何公式方案", taskId);
                return false;
            }

            string tempWildCardInfo;
            bool isDefault;
            //过滤公式代码匹配的所有公式，然后匹配公式表达式
            foreach (var formulaDine in singleFormule)
            {
                if (IsMatchFml(formulaDine, zbId, fmlExpress, out tempWildCardInfo, out isDefault))
                {
                    // A match in the default scheme replaces any earlier matches and stops the
                    // loop. Example: with candidates A (scheme 2), B (default scheme 5) and C, A
                    // is added, B clears the list and is added alone, and C is never checked.
                    if (isDefault)
                    {
                        tempFormulaDefines.Clear();
                        wildCardInfo.Clear();
                    }

                    tempFormulaDefines.Add(formulaDine);
                    wildCardInfo.Add(tempWildCardInfo);

                    if (isDefault)
                    {
                        break;
                    }
                }
            }

            // The message names the form code, or the inter-form label when the form code is
            // empty.
            if (tempFormulaDefines.Count == 0)
            {
                errorMsg = string.Format("公式{0}[{1}]在任务{2}下的表单{3}中没有找到匹配的公式", fmlCode, fmlExpress, taskId,
                    string.IsNullOrEmpty(formCode) ? "表间公式" : formCode);
                return false;
            }

            formulaDefines = tempFormulaDefines;
            wildCardInfos = wildCardInfo;
            return true;
        }

        /// <summary>
        /// 表达式是否匹配
        /// </summary>
        /// <param name="formulaDefine"></param>
        /// <param name="formId"></param>
        /// <param name="fmlExpress"></param>
        /// <param name="wildCardInfo"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        private bool IsMatchFml(FormulaDefine formulaDefine, int formId,
                                string fmlExpress, out string wildCardInfo, out bool isDefault)
        {
            // Both outputs are set before the early returns, so a rejected formula still reports
            // the default wildcard info and isDefault false.
            wildCardInfo = DefaultWildCardInfo;
            isDefault = false;
            if (formulaDefine.FormID != formId)
            {
                return false;
            }
            if (_findSchemes && !(_schemeIds.Contains(formulaDefine.SchemeID)))
            {
                return false;
            }
            var fmlExpr = string.Empty;

            // The mapped expression for the formula id is preferred, and the definition's own
            // expression is the fallback.
            if (!FmlMapCache.GetNbExprByFmlId(formulaDefine.ID, out fmlExpr, RolContext))
            {
                fmlExpr = formulaDefine.Expression;
            }
            // When neither the table nor the text mapping is present, the result above is replaced
            // by the Excel mapping looked up from the definition's expression, or by the
            // definition's expression when that lookup fails.
            if (!FmlMapCache.TbOrTxtIsExist(RolContext) && !FmlMapByExcelCache.GetNbExprByRoExpr(formulaDefine.Expression, out fmlExpr))
            {
                fmlExpr = formulaDefine.Expression;
            }
            // Only the stored expression is upper-cased; fmlExpress is compared as it was read
            // from the file, so the exact branch needs the file's expression in upper case.
            fmlExpr = string.IsNullOrEmpty(fmlExpr) ? string.Empty : fmlExpr.ToUpper();

            if (fmlExpr == fmlExpress)
            {
                // A _defaultSchemeId of 0 left by the constructor is compared like any other
                // scheme id.
                if (_findSchemes && _defaultSchemeId == formulaDefine.SchemeID)
                {
                    isDefault = true;
                }
                return true;
            }
            string type;
            // When the exact comparison fails, the wildcard comparison may still match and
            // supplies the wildcard info stored on the record and used in its key.
            if (_errorExplainTrans.TryGetWildCardValue(fmlExpr, fmlExpress, out wildCardInfo, out type))
            {
                if (_findSchemes && _defaultSchemeId == formulaDefine.SchemeID)
                {
                    isDefault = true;
                }
                return true;
            }

            return false;
        }

        private ISimpleAccess _simpleAccess;

        /// <summary>
        /// Created on first use from the RolContext current at that time; later changes to
        /// RolContext do not replace the instance.
        /// </summary>
        private ISimpleAccess SimpleAccess
        {
            get
            {
                if (_simpleAccess == null)
                {
                    _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(RolContext);
                }
                return _simpleAccess;
            }
        }

        /// <summary>
        /// Set by the constructor. Formula matching in ReadTxt uses the taskId argument, while the
        /// dimension lookups and data queries below use this property.
        /// </summary>
        public int TaskId { get; set; }

        private string _entityDimension;

        /// <summary>
        /// The name is cached only when it is non-empty, so an empty result is fetched again on
        /// every access.
        /// </summary>
        private string EntityDimension
        {
            get
            {
                if (string.IsNullOrEmpty(_entityDimension))
                {
                    _entityDimension = XmlDataTransform.GetEntityDimension(TaskId, RolContext);
                }
                return _entityDimension;
            }
        }

        private string _periodDimension;

        private string PeriodDimension
        {
            get
            {
                if (string.IsNullOrEmpty(_periodDimension))
                {
                    _periodDimension = XmlDataTransform.GetPeriodDimension(TaskId, RolContext);
                }
                return _periodDimension;
            }
        }

        private DimensionSet _masterDimensions;

        /// <summary>
        /// Cached after the first call for the TaskId current at that time, and later calls return
        /// the same set.
        /// </summary>
        private DimensionSet GetMasterDimensions()
        {
            if (_masterDimensions == null)
            {
                _masterDimensions = DataAssist.GetMasterDimensions(TaskId);
            }
            return _masterDimensions;
        }

        private IDataAssist _dataAssist;

        private IDataAssist DataAssist
        {
            get
            {
                if (_dataAssist == null)
                {
                    _dataAssist = DefaultDataAccessProvider.NewDataAssist(RolContext);
                }
                return _dataAssist;
            }
        }

        private List<ErrorExplainInfo> GetExErrorInfoList(ErrorExplainInfo info, string dataAreaCode)
        {
            // Master keys built below hold only EntityDimension and PeriodDimension, so any other
            // master dimension count is refused; ReadTxt catches the exception and skips the line.
            if (GetMasterDimensions().Count != 2)
            {
                throw new NotSupportedException("不支持主控维度个数不为2个的情况！");
            }
            // The non-master key fields depend on the formula and its wildcard info; none means
            // one row per entity and period is enough to identify the data.
            List<FieldDefine> nonMasterKeyFields = SimpleAccess.GetFormulaNonMasterKeyFields(info.FmlId, info.wildCardInfo);
            bool onlyMasterKeyField = false;
            if (nonMasterKeyFields == null || nonMasterKeyFields.Count == 0)
            {
                onlyMasterKeyField = true;
            }
            else
            {
                onlyMasterKeyField = false;
            }

            if (onlyMasterKeyField)
            {
                // With only master keys, the record itself is returned with DataKeyInfo set, and
                // no copy is made.
                var nvs = new NameValueSet();
                nvs[EntityDimension] = info.EntityKey;
                nvs[PeriodDimension] = info.Period;
                info.DataKeyInfo = nvs.ToString();
                return new List<ErrorExplainInfo> { info };
            }

            {
                string errorMsg;
                // When Fdhbm is empty, the rows are found by querying the formula's data;
                // otherwise the keys are cut out of Fdhbm by field widths.
                var dataKeyInfos = string.IsNullOrEmpty(info.Fdhbm) ? DataKeyInfos(info, dataAreaCode, out errorMsg) : GetDataKeyInfos(info, nonMasterKeyFields, dataAreaCode, out errorMsg);

                // Expansion failures are logged like a failed match but do not throw; the empty
                // list returned with them produces no records for the line.
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    LogNoMatchFml(info.FormCode, info.FmlCode, info.FmlExpr, errorMsg,
                                  Context.GetRolContext(RolContext).UserID);
                }
                var errorInfos = new List<ErrorExplainInfo>();
                foreach (var dataKeyInfo in dataKeyInfos)
                {
                    // Each data row gets its own copy of the matched record, which differs only in
                    // DataKeyInfo.
                    var errorInfo = new ErrorExplainInfo(info, true) { DataKeyInfo = dataKeyInfo };
                    errorInfos.Add(errorInfo);
                }
                return errorInfos;
            }
        }

        private List<string> GetDataKeyInfos(ErrorExplainInfo info, List<FieldDefine> nonMasterKeyFields, string dataAreaCode, out string errorMsg)
        {
            // Splits Fdhbm into fixed-width pieces in the order of nonMasterKeyFields, skipping
            // datetime fields, and assigns each piece to that field's dimension next to the entity
            // and period.
            errorMsg = string.Empty;
            string dataKeys = info.Fdhbm;
            if (string.IsNullOrEmpty(dataKeys))
            {
                errorMsg = string.Format("出错说明信息：单位：{0}，时期：{1}，公式：{2}【{3}】未成功导入，由于根据此条出错说明没有浮动行编码信息，但网报中存在浮动行编码。", info.EntityKey, info.Period, info.FmlId, info.FmlExpr);
                return new List<string>(0);
            }
            int filedLength = 0;
            StringBuilder ids = new StringBuilder(32);
            FieldDefine dataTimeField = null;
            foreach (var field in nonMasterKeyFields)
            {
                if (field.ValueType == FieldValueType.FIELD_VALUE_DATETIME)
                {
                    dataTimeField = field;
                    continue;
                }
                // Only non-datetime fields add to the expected width; the ids are collected for
                // the mismatch message.
                filedLength += field.Size;
                ids.Append(field.ID).Append(";");
            }
            // Removes the trailing ';' separator, so the ids read like "12;15" in the message.
            ids.Length -= ";".Length;

            // The widths must add up to the exact length of Fdhbm. Example: sizes 3 and 2 need
            // five characters; "0010" has four and is rejected with an empty result.
            if (filedLength != dataKeys.Length)
            {
                errorMsg = string.Format("出错说明信息：单位：{0}，时期：{1}，公式：{2}【{3}】未成功导入，由于根据此条出错说明的浮动行编码长度和构成浮动行编码的指标{4}的长度之和不等", info.EntityKey, info.Period, info.FmlId, info.FmlExpr, ids.ToString());
                return new List<string>(0);
            }

            var condition = new NameValueSet();
            condition[EntityDimension] = info.EntityKey;
            condition[PeriodDimension] = info.Period;

            NameValueSet dataTimeCondition = null;
            if (dataTimeField != null)
            {
                dataTimeCondition = new NameValueSet();
            }
            int subLeg = 0;
            foreach (var field in nonMasterKeyFields)
            {
                if (field.ValueType != FieldValueType.FIELD_VALUE_DATETIME)
                {
                    var dimensionName = SimpleAccess.GetFieldDimensionName(field);
                    // Example: with sizes 3 then 2 and Fdhbm "00101", the first dimension gets
                    // "001" and the second gets "01".
                    condition[dimensionName] = dataKeys.Substring(subLeg, field.Size);
                    subLeg += field.Size;
                    if (dataTimeField != null)
                    {
                        // The same non-datetime values are copied as filters, so the datetime
                        // query below returns only rows of this floating-row key.
                        dataTimeCondition[dimensionName] = condition[dimensionName];
                    }
                }
            }
            //如果含有日期维度，浮动行中只含有日期维度相关的指标列表时，
            //其他维度为默认值
            if (dataTimeField != null)
            {
                // A datetime key part is not coded in Fdhbm, so its values are read from stored
                // data for the entity and period, filtered by the other key dimensions.
                var queryDateTime = DefaultDataAccessProvider.NewDataQuery(RolContext);
                var fieldName = SimpleAccess.GetFieldDimensionName(dataTimeField);
                var dataTimeCondition2 = new NameValueSet();
                dataTimeCondition2[EntityDimension] = info.EntityKey;
                dataTimeCondition2[PeriodDimension] = info.Period;
                queryDateTime.AddColumn(dataTimeField);
                queryDateTime.MasterKeys = dataTimeCondition2;
                queryDateTime.DefaultTaskId = TaskId;
                queryDateTime.DataAreaCode = dataAreaCode;
                var dimensions3 = dataTimeCondition.GetDimensions();

                for (int i = 0; i < dimensions3.Count; i++)
                {
                    string dimension = dimensions3[i];
                    string value = dataTimeCondition[dimension].ToString();
                    queryDateTime.SetDimensionFilterValueList(dimension, new List<string>() { value });
                }
                // Each returned row gives one key made of the split values plus that row's
                // datetime value; zero rows give an empty list with no error message.
                using (var readerDateTime = queryDateTime.ExecuteReader(RolContext))
                {
                    List<string> dataKeyInfos = new List<string>(readerDateTime.Count);
                    for (int i = 0; i < readerDateTime.Count; i++)
                    {
                        var keyInfo = new NameValueSet();
                        var dateTime = readerDateTime[i].GetValue(dataTimeField);
                        keyInfo.CopyValues(condition);
                        keyInfo[fieldName] = dateTime.AsObject;
                        dataKeyInfos.Add(keyInfo.ToString());
                    }
                    return dataKeyInfos;
                }
            }
            // Without a datetime field, exactly one key is produced from the entity, the period
            // and the split values.
            return new List<string>() { condition.ToString() };
        }

        private List<string> DataKeyInfos(ErrorExplainInfo info, string dataAreaCode, out string errorMsg)
        {
            // Used when the record has no Fdhbm: it evaluates the formula's expression for the
            // entity and period and builds one key for each returned row. It returns an empty list
            // with errorMsg set when the formula or its form cannot be found.
            var query = DefaultDataAccessProvider.NewDataQuery(RolContext);
            var masterKey = new NameValueSet();
            masterKey[EntityDimension] = info.EntityKey;
            masterKey[PeriodDimension] = info.Period;
            query.MasterKeys = masterKey;
            query.DefaultTaskId = TaskId;
            query.DataAreaCode = dataAreaCode;
            errorMsg = string.Empty;
            var formulaDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaDefine(info.FmlId);
            if (formulaDefine == null)
            {
                errorMsg = String.Format("无法查询到公式{0}", info.FmlId);
                return new List<string>(0);
            }
            FormDefine formDefine = null;
            // A FormID of 0 means the formula has no form of its own, so the expression column is
            // added without a form code.
            if (formulaDefine.FormID != 0)
            {
                formDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formulaDefine.FormID);
                if (formDefine == null)
                {
                    errorMsg = String.Format("无法查询到表单{0}", formulaDefine.FormID);
                    return new List<string>(0);
                }
            }
            if (formDefine != null)
            {
                query.AddExpressionColumn(formulaDefine.Expression, formDefine.Code);
            }
            else
            {
                query.AddExpressionColumn(formulaDefine.Expression);
            }
            using (var data = query.ExecuteQuery(RolContext))
            {

                var idstringBuilder = new StringBuilder(32);
                var dataKeyInfos = new List<string>();

                for (int index = 0; index < data.Count; index++)
                {
                    idstringBuilder.Length = 0;
                    // Each key starts from the row's master keys and then takes the non-master
                    // values parsed from RowKeyData, so a name present in both ends up with the
                    // RowKeyData value.
                    var nameValueSet = new NameValueSet(data[index].MasterKeys);
                    var nameValueSetNonMasterKey = new NameValueSet();
                    nameValueSetNonMasterKey.ParseString(data[index].RowKeyData);
                    nameValueSet.CopyValues(nameValueSetNonMasterKey);

                    dataKeyInfos.Add(nameValueSet.ToString());
                }
                return dataKeyInfos;
            }
        }
    }
}
