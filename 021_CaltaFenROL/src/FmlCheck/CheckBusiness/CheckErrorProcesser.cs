/*
 * Collects the errors raised while check formulas run and turns them into per-entity, per-form
 * result records, optionally persisting pass or fail state. The abstract base receives each error
 * through LogCheckError, resolves the entity key and title from the current dimension values,
 * prefixes the error text with non-key field values and passes it to LogCheckErrorEx in a
 * subclass, then raises the error event; CheckFinished likewise runs the subclass hook before
 * raising the finished event. CheckErrorProcesser stores each error, with its form, explanations
 * and wildcard-expanded formula text, in a CheckResultInfo. CheckErrorProgressWithStateAndDetail
 * adds detail rows and, for formula-check jobs, writes entity/scheme/form pass or fail state when
 * the check finishes.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CaltaFen.ROL.DataAccess;

using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.common;

using CaltaFen.ROL.UI.Controls.CheckErrorQuery;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    #region 检查处理器基类
    /// <summary>
    /// Subclasses implement LogCheckErrorEx and the two finish hooks; the public entry points
    /// handle locking, entity resolution and event raising around them.
    /// </summary>
    public abstract class CheckErrorProcessBase : ICheckErrorProcessor, ICheckErrorProcessorWithEx
    {
        /// <summary>
        /// Guards LogCheckError only; the event accessors lock on the instance itself instead, so
        /// the two are not serialized against each other.
        /// </summary>
        readonly object _lockObj = new object();
        /// <summary>
        /// Backing delegate for CheckFinishedEvent, invoked after CheckFinishedSingle but not from
        /// CheckFinishedWithEx.
        /// </summary>
        private CheckFinishedAction _checkFinishedAction;
        /// <summary>
        /// Backing delegate for CheckErrorEvent, invoked inside the LogCheckError lock with the
        /// undecorated error text.
        /// </summary>
        private LogCheckErrorAction _logCheckErrorAction;

        /// <summary>
        /// Explicit accessors so subscribing and unsubscribing update the multicast delegate under
        /// a lock.
        /// </summary>
        internal event CheckFinishedAction CheckFinishedEvent
        {
            add
            {
                lock (this)
                {
                    this._checkFinishedAction += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this._checkFinishedAction -= value;
                }
            }
        }
        internal event LogCheckErrorAction CheckErrorEvent
        {
            add
            {
                lock (this)
                {
                    this._logCheckErrorAction += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this._logCheckErrorAction -= value;
                }
            }
        }



        /// <summary>
        /// Used by ReturnFormTitle to look up form definitions by ID.
        /// </summary>
        private readonly IRunTimeViewController _controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Per-instance cache of form titles, filled lazily by ReturnFormTitle, including the fixed
        /// entry for form 0.
        /// </summary>
        private readonly Dictionary<int, string> _formId2Title = new Dictionary<int, string>();

        /// <summary>
        /// Supplies the check ID, task, period, data area and form list used for entity queries and
        /// state records.
        /// </summary>
        protected readonly CheckProcess _checkProcess;

        protected CheckErrorProcessBase(CheckProcess checkProcess)
        {
            this._checkProcess = checkProcess;
        }

        /// <summary>
        /// Set by LogCheckError for the error currently being logged, so subclasses read it inside
        /// LogCheckErrorEx; it is only meaningful while that call is running under the lock.
        /// </summary>
        protected IEntityErrorInfo _entityErrorInfo;
        /// <summary>
        /// Combines the entity key read from the dimension values with its caption from an entity
        /// query, tagged with the current check ID.
        /// </summary>
        private IEntityErrorInfo GetEntityErrorInfo(INameValueProvider nameValueProvider, IContext iContext)
        {
            var entityKey = GetEntityKey(iContext, nameValueProvider);
            var entityTitle = GetEntityTitle(iContext, entityKey);

            var retModel = new EntityErrorInfoImpl(_checkProcess.CheckId, entityKey, entityTitle);

            return retModel;
        }

        #region CheckResultInfo

        /// <summary>
        /// Counts every LogCheckError call, including repeats for the same entity or formula.
        /// </summary>
        int _errorCount = 0;

        /// <summary>
        /// Entry point for each failed check: counts the error, resolves the entity, forwards the
        /// decorated text to the subclass and then notifies subscribers.
        /// </summary>
        public void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            lock (this._lockObj)
            {
                // Incremented first, so the count rises even if entity lookup or the subclass
                // throws afterwards.
                _errorCount++;


                // Must run before LogCheckErrorEx, which reads _entityErrorInfo to file the error
                // under this entity.
                this._entityErrorInfo = this.GetEntityErrorInfo(currentDimValues, context);
                // The subclass receives the text with the "<field values>" prefix from
                // GetErrorData, while event subscribers below get the raw errorData.
                LogCheckErrorEx(context, currentDimValues, expression, GetErrorData(context, currentDimValues, expression, errorData));

                if (_logCheckErrorAction != null)
                {
                    _logCheckErrorAction(context, currentDimValues, expression, errorData);
                }
            }
        }
        /// <summary>
        /// Called once per error while the lock is held, with _entityErrorInfo already set for the
        /// current entity.
        /// </summary>
        protected abstract void LogCheckErrorEx(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData);

        /// <summary>
        /// Runs the subclass finish step first and raises CheckFinishedEvent only if that step
        /// returns without throwing.
        /// </summary>
        public void CheckFinished(IContext context)
        {
            CheckFinishedSingle(context);

            if (_checkFinishedAction != null)
            {
                _checkFinishedAction(context);
            }
        }

        /// <summary>
        /// Invoked only through CheckFinishedWithEx, which raises no event.
        /// </summary>
        protected abstract void CheckFinishedSingleWithEx(IContext context);
        protected abstract void CheckFinishedSingle(IContext context);

        /// <summary>
        /// Alternative finish path that runs CheckFinishedSingleWithEx alone and leaves
        /// CheckFinishedEvent unraised.
        /// </summary>
        public void CheckFinishedWithEx(IContext context)
        {
            this.CheckFinishedSingleWithEx(context);
        }

        /// <summary>
        /// 获取检查错误数
        /// </summary>
        public int ErrorCount
        {
            get { return _errorCount; }
        }

        /// <summary>
        /// Cached master dimension name of the entity view; once set, later calls return it
        /// regardless of the taskId passed.
        /// </summary>
        private string _entityDimension;

        /// <summary>
        /// Cached entity view definition shared by GetEntityDimension and GetEntityTitle.
        /// </summary>
        private EntityViewDefine _entityViewDefine;
        /// <summary>
        /// Resolves the dimension name under which the entity key appears in the dimension values,
        /// querying data access only on the first call.
        /// </summary>
        protected string GetEntityDimension(int taskId, IContext rolContext)
        {
            if (!string.IsNullOrEmpty(_entityDimension))
            {
                return _entityDimension;
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            var entityViewDefine = this.GetEntityViewDefine(taskId, rolContext);
            // The master dimension of the entity view is the one whose value identifies the entity
            // in each error.
            _entityDimension = simpleAccess.GetMasterDimensionName(entityViewDefine.ID);

            return _entityDimension;
        }

        /// <summary>
        /// Builds the error text shown for a failed check by prefixing the values of the formula's
        /// non-master-key fields, for example fields in dimensions A and B with values "x" and "y"
        /// and errorData "E" give "&lt;xy&gt;E"; values are joined with no separator.
        /// </summary>
        [Obsolete("请直接从CheckResultInfo对象中获取ErrorData数据")]
        public static string GetErrorData(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            // Each argument is checked in turn, so the exception names the first null one found.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (currentDimValues == null)
            {
                throw new ArgumentNullException("currentDimValues");
            }

            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            // ExtraInfo must be a FormulaInfo; null raises ArgumentException and another type
            // raises NullReferenceException below.
            if (expression.ExtraInfo == null)
            {
                throw new ArgumentException("expression.ExtraInfo 为空", "expression");
            }

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);

            FormulaInfo formulaInfo = expression.ExtraInfo as FormulaInfo;

            if (formulaInfo == null)
            {
                throw new NullReferenceException(string.Format(
                    "expression.ExtraInfo 类型为{0}，而非FormulaInfo类型", expression.ExtraInfo.GetType().FullName));
            }

            List<FieldDefine> errorFieldDefineList;

            try
            {
                // Field lookup depends on the formula ID and the wildcard value, so wildcarded
                // formulas can yield different fields per expansion.
                errorFieldDefineList = simpleAccess.GetFormulaNonMasterKeyFields(formulaInfo.FmlId, expression.WildcardValue);
            }
            catch (ExpressionException)
            {
                // An expression error while reading fields falls back to the plain error text
                // instead of failing the log call.
                return errorData;
            }

            if (errorFieldDefineList == null || errorFieldDefineList.Count == 0)
            {
                return errorData;
            }

            StringBuilder dim = new StringBuilder(32);
            foreach (var x in errorFieldDefineList)
            {
                // File-upload fields contribute no value to the prefix.
                if (x.ValueType == FieldValueType.ZB_FileUpload)
                {
                    continue;
                }

                // Each field's value is looked up in the current dimension values under that
                // field's dimension name.
                string dimName = simpleAccess.GetFieldDimensionName(x);
                dim.Append((object)currentDimValues[dimName]);
            }

            // If every field was skipped or all values appended as empty, the text is returned
            // without an empty "<>" prefix.
            if (dim.Length == 0)
            {
                return errorData;
            }
            dim.Insert(0, "<");
            dim.Append(">").Append(errorData);
            return dim.ToString();
        }

        /// <summary>
        /// Returns a form's title, caching it per instance; form 0 is given a fixed label without
        /// querying, and an unknown form ID throws ROLDataException.
        /// </summary>
        protected string ReturnFormTitle(int formId)
        {
            string retTitle;
            if (_formId2Title.TryGetValue(formId, out retTitle))
            {
                return retTitle;
            }

            if (formId == 0)
            {
                _formId2Title.Add(0, "表间公式");
                return "表间公式";
            }

            var formDefine = this._controller.QueryFormById(formId);
            if (formDefine == null)
            {
                throw new ROLDataException(string.Format("表单【{0}】不存在。", formId));
            }
            _formId2Title.Add(formId, formDefine.Title);

            return formDefine.Title;
        }

        #region 获取对象标题相关
        /// <summary>
        /// Looks up the entity's display caption with an entity query scoped to this check's task,
        /// period and data area.
        /// </summary>
        protected string GetEntityTitle(IContext context, string entityKey)
        {
            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // Only keys are loaded, which is enough to locate the row and read its caption.
            entityQuery.LoadMode = EntityLoadMode.KeyOnly;
            // Rows are filtered by the current user's authority, so only entities visible to that
            // user can be found.
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = this.GetEntityViewDefine(this._checkProcess.TaskId, context);
            entityQuery.MasterKeys = new NameValueSet();
            // The period is supplied as the "时期" master key so the entity list matches the checked
            // period.
            entityQuery.MasterKeys["时期"] = this._checkProcess.Period;
            entityQuery.DefaultTaskId = this._checkProcess.TaskId;
            entityQuery.DataAreaCode = this._checkProcess.DataAreaCode;

            using (var table = entityQuery.ExecuteReader(context))
            {

                // The caption of the row whose key equals entityKey becomes the entity title.
                return table.FindByEntityKey(entityKey).RowCaption;
            }
        }

        #region 获取错误解释说明相关
        /// <summary>
        /// 获取多用户错误说明
        /// </summary>
        public static CheckErrorExplainInfoStr GetErrorExplain(IContext context,
            string entityKey, int fmlId, string dataKeyInfo, string wildcardNumInfo, bool getAllUserExplain)
        {
            return new CheckErrorExplainInfoStr(context, entityKey, fmlId, dataKeyInfo, wildcardNumInfo, getAllUserExplain);
        }

        /// <summary>
        /// Substitutes the wildcard row and column into "*" placeholders inside the formula's
        /// square-bracket references; wildCardInfo is read as "row,col".
        /// </summary>
        public static string GetFmlReplaceByWild(string fmlStrInRo, string wildCardInfo)
        {
            // Null or empty wildcard, and the values "0,0" or "0", leave the formula text
            // unchanged.
            if (string.IsNullOrEmpty(wildCardInfo))
            {
                return fmlStrInRo;
            }


            string wildCardInfoTmp = wildCardInfo;
            if (wildCardInfoTmp == "0,0" || wildCardInfoTmp == "0")
            {
                return fmlStrInRo;
            }

            // Output can grow past the input: each '*' becomes the row or column text and a
            // bracket with no comma gets ",col" appended, so each input character is given room
            // for the whole wildcard value plus one.
            char[] results = new char[fmlStrInRo.Length * (wildCardInfoTmp.Length + 1)];

            int readLength = 0;

            // Splits at the first comma, so "2,3" gives row "2" and col "3".
            int commaIndex = wildCardInfoTmp.IndexOf(",");
            string row = wildCardInfoTmp.Substring(0, commaIndex);

            string col = wildCardInfoTmp.Substring(commaIndex + 1, wildCardInfoTmp.Length - commaIndex - 1);

            // Text outside brackets is copied as is; each '[' is copied and its contents handed to
            // DealBraket.
            for (int i = 0; i < fmlStrInRo.Length; i++)
            {
                char cTemp = fmlStrInRo[i];
                if (cTemp == '[')
                {
                    // The post-increment moves i past '[' so DealBraket starts at the first
                    // character inside the bracket.
                    results[readLength++] = fmlStrInRo[i++];
                    // DealBraket leaves i on the closing ']', and the loop's i++ then resumes
                    // after it; for "A[*,*]" with "2,3" the result is "A[2,3]".
                    DealBraket(fmlStrInRo, ref i, results, ref readLength, row, col);
                }
                else
                {
                    results[readLength++] = fmlStrInRo[i];
                }
            }

            return new string(results, 0, readLength);


        }

        /// <summary>
        /// Rewrites one bracket body up to and including its ']', using the comma count to decide
        /// whether a '*' is the row part (before any comma) or the column part (after one comma).
        /// </summary>
        private static void DealBraket(string fmlStrInRo, ref int index, char[] result, ref int readIndex, string row, string col)
        {
            // Number of commas seen so far in this bracket; it selects row, column, or raw
            // copying.
            int commaNum = 0;
            bool breakFlag = false;
            while (index < fmlStrInRo.Length)
            {
                switch (fmlStrInRo[index])
                {
                    // Commas are always copied; from the second comma on, the rest of the bracket
                    // is copied verbatim.
                    case ',':
                        commaNum++;
                        result[readIndex++] = fmlStrInRo[index];
                        if (commaNum >= 2)
                        {
                            // Steps past the second comma before copying the remainder up to ']'.
                            index++;
                            while (index < fmlStrInRo.Length)
                            {
                                if (fmlStrInRo[index] != ']')
                                {
                                    result[readIndex++] = fmlStrInRo[index++];
                                }
                                else
                                {
                                    // Steps back one so the shared index++ at the loop end lands
                                    // on ']', which the ']' case then closes.
                                    index--;
                                    break;
                                }
                            }
                        }
                        break;
                    // With no comma a '*' becomes the row text; after one comma it becomes the
                    // column text.
                    case '*':
                        if (commaNum == 0)
                        {
                            for (int i = 0; i < row.Length; i++)
                            {
                                result[readIndex++] = row[i];
                            }
                        }
                        else if (commaNum == 1)
                        {
                            for (int i = 0; i < col.Length; i++)
                            {
                                result[readIndex++] = col[i];
                            }
                        }

                        break;
                    // A bracket closed with no comma gets ",col" appended, so "B[*]" with "2,3"
                    // becomes "B[2,3]".
                    case ']':
                        if (commaNum == 0)
                        {
                            result[readIndex++] = ',';
                            for (int i = 0; i < col.Length; i++)
                            {
                                result[readIndex++] = col[i];
                            }
                        }
                        result[readIndex++] = ']';
                        // Ends the scan with index still on ']' so the caller's loop advances past
                        // it.
                        breakFlag = true;
                        break;
                    // A quoted part is copied verbatim up to ']'; if it follows one comma, the
                    // column and a comma are inserted first, so "[3,'x']" with col "5" becomes
                    // "[3,5,'x']".
                    case '\'':
                        if (commaNum == 1)
                        {
                            for (int i = 0; i < col.Length; i++)
                            {
                                result[readIndex++] = col[i];
                            }
                            result[readIndex++] = ',';
                        }

                        // Copying starts at the quote itself and stops before ']', which the next
                        // iteration handles.
                        while (index < fmlStrInRo.Length)
                        {
                            if (fmlStrInRo[index] != ']')
                            {
                                result[readIndex++] = fmlStrInRo[index++];
                            }
                            else
                            {
                                // Same step back as in the comma case, so the ']' case still runs
                                // and closes the bracket.
                                index--;
                                break;
                            }
                        }
                        break;
                    default:
                        result[readIndex++] = fmlStrInRo[index];
                        break;
                }
                if (breakFlag)
                {
                    break;
                }
                // Advances to the next character unless the ']' case has finished the bracket.
                index++;
            }
        }

        /// <summary>
        /// Reads the latest explanations for one formula error, keyed by the formula ID, the
        /// dimension values' string form and the wildcard value.
        /// </summary>
        [Obsolete("请使用GetErrorExplain(IContext, string, int, string, string, bool)")]
        public static Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(IContext context,
            INameValueProvider nameValueProvider, CheckExpression expression)
        {
            // Uses the data access object carried by the context.
            CheckDataAccessImpl explainAccess = new CheckDataAccessImpl(context.Dao);
            return explainAccess.GetErrorExplainLatest(((FormulaInfo)expression.ExtraInfo).FmlId, nameValueProvider.ToString(), expression.WildcardValue);
        }

        /// <summary>
        /// Returns the explanations already attached to an error object; only
        /// FormulaErrorInfoWithExplain instances carry them, as built by CheckErrorProcesser.
        /// </summary>
        [Obsolete("请使用GetErrorExplain(IContext, string, int, string, string, bool)")]
        public static Dictionary<string, CheckErrorExplainInfo> GetErrorExplain(IFormulaErrorInfo formulaErrorInfo)
        {
            if (formulaErrorInfo == null)
            {
                throw new ArgumentNullException();
            }

            FormulaErrorInfoWithExplain info = formulaErrorInfo as FormulaErrorInfoWithExplain;

            if (info == null)
            {
                throw new ArgumentException("对象不正确，请使用CheckErrorProcesser.ReturnResultInfo返回对象中，获取到的IFormulaErrorInfo对象。");
            }

            return info.ErrorExplain;
        }

        #endregion
        #endregion

        /// <summary>
        /// Reads the entity key from the dimension values under the entity view's master dimension
        /// and returns its string form.
        /// </summary>
        protected string GetEntityKey(IContext iContext, INameValueProvider nameValueProvider)
        {
            var entityKeyDimName = this.GetEntityDimension(_checkProcess.TaskId, iContext);

            var entityKeyObj = nameValueProvider[entityKeyDimName];

            return entityKeyObj.ToString();
        }
        /// <summary>
        /// Loads the entity view definition for the task once and reuses it for all later calls on
        /// this instance.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(int taskId, IContext context)
        {
            if (this._entityViewDefine != null)
            {
                return this._entityViewDefine;
            }

            this._entityViewDefine = CheckDataAccessImpl.GetEntityViewDefine(taskId, context);
            return this._entityViewDefine;
        }

        #endregion
    }
    #endregion

    #region 检查处理器
    /// <summary>
    /// Accumulates every logged error into one CheckResultInfo, grouped by entity and form, with
    /// explanations and wildcard-expanded formula text.
    /// </summary>
    public class CheckErrorProcesser : CheckErrorProcessBase
    {
        /// <summary>
        /// ID of the most recently logged error, set in LogCheckErrorEx so a subclass can link
        /// detail rows to it.
        /// </summary>
        protected Guid _currentErrorGuid = Guid.Empty;
        /// <summary>
        /// Result container created per instance and returned by ReturnResultInfo.
        /// </summary>
        protected readonly CheckResultInfo _checkResultInfo;

        internal CheckErrorProcesser(CheckProcess checkProcess)
            : base(checkProcess)
        {
            this._checkResultInfo = new CheckResultInfo();
        }


        /// <summary>
        /// Builds the form and formula error objects for one error and files them under the entity
        /// set by the base class just before this call.
        /// </summary>
        protected override void LogCheckErrorEx(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            IFormErrorInfo formErrorInfo = GetFormErrorInfo(expression);

            // Explanations are looked up with the dimension values' string form, the same key
            // later stored on the error object.
            var errorExplain = GetErrorExplain(context, currentDimValues, expression);

            IFormulaErrorInfo errorInfo = this.GetFormulaErrorInfo(expression, errorData, currentDimValues, errorExplain);

            // Recorded after the error object exists so subclasses calling this first can use the
            // new ID.
            _currentErrorGuid = errorInfo.ErrorId;

            this._checkResultInfo.EntityErrorManager.AddEntityErrorInfo(this._entityErrorInfo, formErrorInfo, errorInfo);
        }

        /// <summary>
        /// No finishing work is needed here; results stay in memory until ReturnResultInfo is read.
        /// </summary>
        protected override void CheckFinishedSingleWithEx(IContext context)
        {
        }

        protected override void CheckFinishedSingle(IContext context)
        {
        }

        /// <summary>
        /// Returns the live container, which keeps growing if further errors are logged.
        /// </summary>
        public CheckResultInfo ReturnResultInfo()
        {
            return this._checkResultInfo;
        }

        /// <summary>
        /// Pairs the formula's form ID with its cached title; form 0 gets the fixed label from
        /// ReturnFormTitle.
        /// </summary>
        private IFormErrorInfo GetFormErrorInfo(CheckExpression expression)
        {
            FormulaInfo info = expression.ExtraInfo as FormulaInfo;
            if (info == null)
            {
                throw new InvalidCastException("expression.ExtraInfo非FormulaInfo类型。");
            }

            return new FormErrorInfoImpl(info.FormId, ReturnFormTitle(info.FormId));
        }

        /// <summary>
        /// 获取检查表达式内容相关的对象
        /// </summary>
        /// <param name="errorData">错误数据组合字符串:如：北京|机关|局长(如<维度1字段值*3维度>)（目前不作记录，存储在明细表中）；方案外：<维度1字段值*3维度>（字段所在表不含扩充行栏目）。</param>
        /// <param name="nameValueProvider">主维度，如:实体/时期/方案</param>
        private IFormulaErrorInfo GetFormulaErrorInfo(CheckExpression expression, string errorData, INameValueProvider nameValueProvider, Dictionary<string, CheckErrorExplainInfo> errorExplain)
        {
            // Non-FormulaInfo ExtraInfo raises InvalidCastException rather than producing an
            // incomplete error.
            FormulaInfo info = expression.ExtraInfo as FormulaInfo;
            if (info == null)
            {
                throw new InvalidCastException("expression.ExtraInfo非FormulaInfo类型。");
            }

            // Counts the error under its check kind and notes whether at least one explanation
            // exists.
            this._checkResultInfo.AddErrorCount(info.CheckKind, errorExplain.Count != 0);

            // The stored formula text shows the concrete row and column for this wildcard
            // expansion.
            string fmlReplaceValue = CheckErrorProcessBase.GetFmlReplaceByWild(expression.Expression, expression.WildcardValue);
            return new FormulaErrorInfoWithExplain(Guid.NewGuid(), info.FmlId, info.CheckKind,
                errorData, fmlReplaceValue, expression.Description, nameValueProvider.ToString(), errorExplain, expression.WildcardValue, info.FmlCode);
        }
    }
    #endregion

    #region 带状态表和错误详细的检查处理器
    /// <summary>
    /// 检查处理器
    /// </summary>
    public class CheckErrorProgressWithStateAndDetail : CheckErrorProcesser
    {
        /// <summary>
        /// Collects a NoPass item for each entity, scheme and form that produced an error in a
        /// formula-check job.
        /// </summary>
        readonly CheckStateInfo _checkErrorState;
        /// <summary>
        /// Collects a Pass item for every checked entity, scheme and form combination, filled in
        /// CheckFinishedSingle.
        /// </summary>
        readonly CheckStateInfo _allCheckStateInfo;
        protected int TaskId;
        protected string Period;
        protected string DataArea;
        protected DateTime CheckTime;
        protected CheckProcess MyCheckProcess;

        /// <summary>
        /// When true, each error also gets a detail row in the result container.
        /// </summary>
        readonly bool _isGetEachErrorProcess;

        /// <summary>
        /// Copies task, period and data area from the check process; both state collections start
        /// with the current time, and the states written at finish use the process's CheckTime.
        /// </summary>
        public CheckErrorProgressWithStateAndDetail(CheckProcess checkProcess)
            : base(checkProcess)
        {
            if (checkProcess == null)
            {
                throw new ArgumentNullException("checkProcess");
            }
            MyCheckProcess = checkProcess;
            TaskId = MyCheckProcess.TaskId;


            Period = MyCheckProcess.Period;
            DataArea = checkProcess.DataAreaCode;


            // Created only after the null check, so the state collections always have a task and
            // period.
            _checkErrorState = new CheckStateInfo(this.TaskId, this.Period, DataArea, DateTime.Now);
            _allCheckStateInfo = new CheckStateInfo(this.TaskId, this.Period, DataArea, DateTime.Now);
        }
        /// <summary>
        /// Same as the single-argument constructor, additionally turning on per-error detail rows.
        /// </summary>
        public CheckErrorProgressWithStateAndDetail(CheckProcess checkProcess, bool isGetEachErrorDetailInfos)
            : this(checkProcess)
        {
            _isGetEachErrorProcess = isGetEachErrorDetailInfos;
        }


        /// <summary>
        /// Extends base logging with optional detail rows and, for formula checks, a NoPass state
        /// for the failing form.
        /// </summary>
        protected override void LogCheckErrorEx(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            // Must run first: it sets _currentErrorGuid, which the detail row below refers to.
            base.LogCheckErrorEx(context, currentDimValues, expression, errorData);

            if (_isGetEachErrorProcess)
            {
                this._checkResultInfo.AddDetailResult(this._currentErrorGuid, currentDimValues, expression, errorData);
            }

            // State tracking applies only to formula-check jobs; other jobs stop after the detail
            // row.
            if (MyCheckProcess.JobKind != CheckJobKind.FormulaCheck)
            {
                return;
            }



            FormulaInfo info = expression.ExtraInfo as FormulaInfo;
            // Only formulas with a positive ID mark their scheme and form as failing for this
            // entity.
            if (info != null && info.FmlId > 0)
            {
                _checkErrorState.AddItem(Period, this._entityErrorInfo.EntityKey, info.FormulaDefine.SchemeID, info.FormulaDefine.FormID,
                    PassOrNoPass.NoPass);
            }


        }

        /// <summary>
        /// Replaces the stored state rows for the collected errors with NoPass entries, leaving
        /// combinations without errors untouched.
        /// </summary>
        protected override void CheckFinishedSingleWithEx(IContext context)
        {
            base.CheckFinishedSingleWithEx(context);
            if (MyCheckProcess.JobKind != CheckJobKind.FormulaCheck)
            {
                return;
            }
            CheckTime = MyCheckProcess.CheckTime;
            CheckResultStateDb checkResultState = new CheckResultStateDb(context.Dao);
            CheckResultDetailDb checkResultDetail = new CheckResultDetailDb(context.Dao);

            // Deleting before inserting keeps a rerun from duplicating rows for the same items.
            checkResultState.DeleteDb(_checkErrorState);
            checkResultState.InsertDb(_checkErrorState);
        }

        /// <summary>
        /// Writes Pass or NoPass for every checked entity, scheme and form, then a per-entity,
        /// per-scheme summary row under form ID 1.
        /// </summary>
        protected override void CheckFinishedSingle(IContext context)
        {
            base.CheckFinishedSingle(context);

            if (MyCheckProcess.JobKind != CheckJobKind.FormulaCheck)
            {
                return;
            }

            CheckTime = MyCheckProcess.CheckTime;

            var formulaSchemeIds = MyCheckProcess.FormulaSchemeIds;
            var formIds = MyCheckProcess.FormIds;
            var checkEntitys = MyCheckProcess.CheckEntitys;
            var runtimeController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();


            IList<FormDefine> allFormDefines;
            // With no form list given, every form of the task is checked, plus form 0 for formulas
            // spanning forms.
            if (formIds == null)
            {
                allFormDefines = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(this.TaskId);
                formIds = new List<int>();
                foreach (FormDefine x in allFormDefines)
                {
                    formIds.Add(x.ID);
                }
                formIds.Add(0);

            }

            // Expands the full entity × scheme × form grid as Pass; failures are applied when the
            // grid is split below.
            foreach (string entity in checkEntitys.Entitys)
            {
                foreach (int schemeId in formulaSchemeIds)
                {
                    foreach (int value in formIds)
                    {
                        _allCheckStateInfo.AddItem(this.Period, entity, schemeId,
                            value, PassOrNoPass.Pass);
                    }
                    // An extra form ID 1 item per entity and scheme serves as the summary entry
                    // filled in later.
                    _allCheckStateInfo.AddItem(this.Period, entity, schemeId, 1, PassOrNoPass.Pass);
                }
            }


            CheckResultStateDb checkResultState = new CheckResultStateDb(context.Dao);
            CheckStateInfo checkStateR = new CheckStateInfo(this.TaskId, this.Period, this.DataArea, CheckTime);
            CheckStateInfo checkStateWK = new CheckStateInfo(this.TaskId, this.Period, this.DataArea, CheckTime);
            // The error set is compared with the full grid via Contains, so matching depends on
            // CheckStateItem equality.
            var allValue = _allCheckStateInfo.GetValue();
            var errorValue = _checkErrorState.GetValue();


            // Items with form ID 1 go to the summary set; all others become per-form states,
            // NoPass if the same item was logged as an error.
            foreach (CheckStateItem item in allValue)
            {
                if (item.FormId != 1)
                {
                    checkStateR.AddItem(this.Period, item.EntityKey, item.FormulaScheme, item.FormId,
                        errorValue.Contains(item) ? PassOrNoPass.NoPass : PassOrNoPass.Pass);
                }
                else
                {
                    checkStateWK.AddItem(this.Period, item.EntityKey, item.FormulaScheme, item.FormId,
                        PassOrNoPass.Pass);
                }
            }
            // Old rows for the whole grid are removed before the per-form states are written.
            checkResultState.DeleteDb(_allCheckStateInfo);
            checkResultState.InsertDb(checkStateR);

            bool isAllForm = this._checkProcess.IsAllForm;

            var allForms = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(TaskId);
            if (allForms == null)
            {
                throw new ArgumentException(string.Format("任务{0}下无任何表单信息", this.TaskId));
            }
            // Number of forms an entity must pass: when IsAllForm is set it is the process's form
            // count minus one, otherwise the task's form count.
            int fmlCount = isAllForm ? _checkProcess.FormIds.Count - 1 : allForms.Count;

            // Counts stored passing forms per entity and scheme, keyed as GetEntitySchemeKey
            // returns.
            var formCountDic = checkResultState.GetCheckedPassFormCount(checkStateWK);
            var formsValue = checkStateWK.GetValue();
            CheckStateInfo checkStateWS = new CheckStateInfo(this.TaskId, this.Period, this.DataArea, CheckTime);

            foreach (var item in formsValue)
            {
                int countTemp;
                if (formCountDic.TryGetValue(item.GetEntitySchemeKey(), out countTemp))
                {
                    // The summary passes only if the pass count reaches fmlCount + 1; with
                    // fmlCount 4, a count of 5 passes and 4 fails.
                    PassOrNoPass value = countTemp < fmlCount + 1 ? PassOrNoPass.NoPass : PassOrNoPass.Pass;
                    checkStateWS.AddItem(this.Period, item.EntityKey, item.FormulaScheme, item.FormId, value);
                }
                else
                {
                    // An entity and scheme with no stored passing forms is marked NoPass.
                    checkStateWS.AddItem(this.Period, item.EntityKey, item.FormulaScheme, item.FormId, PassOrNoPass.NoPass);
                }

            }
            // Summary rows are inserted only when at least one exists.
            if (checkStateWS.GetValue().Count != 0)
            {
                checkResultState.InsertDb(checkStateWS);
            }

        }
    }

    #endregion
}
