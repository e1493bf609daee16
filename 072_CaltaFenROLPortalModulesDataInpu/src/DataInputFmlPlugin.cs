/*
 * Adds formula calculation, formula checking, grade warnings, data-version viewing,
 * related-formula display, check-result export and embedded analysis to the data-entry studio; the
 * assembly attribute declares the plugin class against the pluggable form studio interface. PlugIn
 * reads the schemes the user may read, picks the default scheme and adds toolbar buttons, storing
 * each button's action and scheme under its name in _buttonClickParams. It also registers message
 * handlers and editor events. Clicks go through RunFormulas to FormulaCalc, which prepares and
 * runs a formula runner, or to FormulaCheck, which hands checking to FormulaRunUtil. LogCheckError
 * files errors into _errorCache and buffers records that CheckFinished writes out and numbers onto
 * the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Text;
using System.Reflection;
using System.Globalization;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.JavaLib.Context;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FormulaScript;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression.Functions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.CWExtractionInterface.Extraction;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Common.FormulaVar;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.Export.Excel;
using CaltaFen.ROL.UI.Common.FilterTrees;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Check;
using CaltaFen.ROL.UI2.Common.Components.ButtonControl.LeftMenu;
using CaltaFen.ROL.UI.Common.ButtonControl.LeftMenu.Model;
using CaltaFen.ROL.Workflow.Report.TaskConfig;

using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using static com.miletra.authority.Integration;
using com.miletra.util;

using iTextSharp.text;
using iTextSharp.text.pdf;

[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.IPluggableFormStudio), typeof(CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataInputFmlPlugin))]

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin
{
    /// <summary>
    /// 公式执行和审核
    /// </summary>
    public class DataInputFmlPlugin : BasicPlugin
    {
		/// <summary>
		/// [ID=5a99f428-efc7-467f-bb4b-1865883377d6] 按钮ID前缀
		/// </summary>
		public const string ButtonNamePrefix = "DataInput_Fml_";

		/// <summary>
		/// 系统公式的公式ID及按钮标签
		/// </summary>
		private const string SystemFormulaTag = "-1";

        /// <summary>
        /// Set once in PlugIn by casting the studio passed in; nearly every handler dereferences
        /// it, so the handlers assume PlugIn has already run.
        /// </summary>
        private IPluggableFormStudio _studio;
        private IContext _context;
        /// <summary>
        /// Working task id captured in PlugIn; used as the task key in every data-access, scheme
        /// and permission call below.
        /// </summary>
        private int _taskId;
        /// <summary>
        /// Id of the first readable scheme marked AutoExecute, in the order the scheme collection
        /// returns them, or 0 when there is none. Most handlers stop early when it is not positive,
        /// and RefreshButtonState uses "greater than 0" as the visibility of the calc and check
        /// buttons.
        /// </summary>
        private int _defaultSchemeId;
        /// <summary>
        /// Background colour given to auto-calculated cells in DataLoad, unless a warning colour
        /// already applies to that cell.
        /// </summary>
        private string _autoCalcColor;
		/// <summary>
		/// Maps a toolbar item name to the action and scheme it triggers. RunFormulas,
		/// OnSetFormulaVarInput, OnExportCheckResult and CalculateAfterAnalUntilFinish all look
		/// buttons up here, so every button name added must be unique or Dictionary.Add throws
		/// during PlugIn.
		/// </summary>
		private readonly Dictionary<string, FmlButtonParam> _buttonClickParams = new Dictionary<string, FmlButtonParam>();
        /// <summary>
        /// Scheme title to scheme id for every readable scheme; when two schemes share a title, the
        /// first one seen wins. DealFinalAccountSchemes resolves configured scheme titles through
        /// it.
        /// </summary>
        private Dictionary<string, int> _formulaDic = new Dictionary<string, int>();
        /// <summary>
        /// Check errors grouped first by form id, then by formula order text. The inner SortedList
        /// compares its keys as strings, not numbers, so an order of "10" sorts before "9".
        /// RunFormulas and RunWarnningFormulas replace it with an empty dictionary at the start of
        /// each run.
        /// </summary>
        private Dictionary<int, SortedList<string, List<CheckErrorData>>> _errorCache =
            new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
		/// <summary>
		/// Data link id to the first warning level recorded for it during the current plugin
		/// lifetime; later levels for the same link are ignored.
		/// </summary>
		private IDictionary<int, int> WarningDataLinks = new Dictionary<int, int>();
		/// <summary>
		/// Per form id, one "masterKeys|formulaId" entry for each recorded check error, appended in
		/// LogCheckError.
		/// </summary>
		private IDictionary<int, IList<string>> CheckErrorContents = new Dictionary<int, IList<string>>();
        private IDataAssist _dataAssist;
        /// <summary>
        /// Created lazily by DataLoad and ShowRelatedFormulas, and only while the extraction URL
        /// option is non-empty; its context is reassigned before each use.
        /// </summary>
        private IExtraction cwExtractionApi;
        /// <summary>
        /// Data area code captured at PlugIn; an empty value drops the DataAreaCode parameter from
        /// the version URLs built below.
        /// </summary>
        private string _dataAreaCode;
        /// <summary>
        /// Whether the default scheme holds grade-warning formulas. It is computed once in PlugIn
        /// and decides whether the warning button exists and whether DataLoad runs a warning pass
        /// before colouring cells.
        /// </summary>
        private bool _hasWarnningFmls;
		/// <summary>
		/// True only between OnCompareDataVersion and the next entity switch or version view; while
		/// it is true, OnReloadFieldData forwards a ReloadFieldDataMsg.
		/// </summary>
		private bool _isCompareDataVersion;


        //[ID=MSG] 窗体单次定位中，窗体ID和数据主键缓存
        private int _lastFormId = -1;

		//[ID=MSG]保存数据后审核

		private int _submitErrorCount = 0;//不含被说明过的上报错信息
		/// <summary>
		/// Set once any blocking error is found with an explanation on file; nothing in
		/// LogCheckError resets it.
		/// </summary>
		private bool _hasExplainError = false;
		/// <summary>
		/// Latches to true the first time an error's kind allows upload after explanation, and is
		/// never set back to false within LogCheckError.
		/// </summary>
		private bool _canUploadIfExplained = false;
		/// <summary>
		/// Set when an explained error belongs to a formula whose strategy forbids explanations.
		/// </summary>
		private bool _hasSubmitErrorWithExplained = false;
		/// <summary>
		/// Set when an error's kind does not allow upload after explanation;
		/// CheckBeforeUploadFinished then leaves the "or add an explanation" hint out of its
		/// message.
		/// </summary>
		private bool _haveError = false;
		//[ID=MSG]保存数据后审核结束

		private bool _isAllCheck;
		/// <summary>
		/// Number of errors recorded in this run. It becomes each error's ErrorIndex, is compared
		/// with MaxErrorCount before each new error and is written into the entity summary in
		/// CheckFinished.
		/// </summary>
		private int _errorCount;
		/// <summary>
		/// Rewritten on every read of MaxErrorCount with the clamped option value, so it only holds
		/// the base limit and not the multiplied one.
		/// </summary>
		private int _maxErrorCount;
		/// <summary>
		/// When true, LogCheckError also colours cells from grade-warning results, and
		/// PrepareBaseInfor labels the run as a warning check.
		/// </summary>
		private bool _isWarnning;

		/// <summary>
		/// Created in PrepareBaseInfor; while it is null, LogCheckError and CheckFinished record
		/// nothing to storage and only fill the on-page cache.
		/// </summary>
		private ICheckDataAccess CheckDataAccess { get; set; }

		/// <summary>
		/// Id obtained from CheckDataAccess in PrepareBaseInfor; it links the base, error, entity
		/// and formula records written for a single check run.
		/// </summary>
		private Guid _checkId {
			get;
			set;
		}

		/// <summary>
		/// Buffer of error records waiting to be written; LogCheckError flushes it once it holds
		/// more than 30 entries, and CheckFinished flushes whatever is left.
		/// </summary>
		private IList<ICheckErrorInfo> _checkErrorInfors = new List<ICheckErrorInfo>();

		/// <summary>
		/// One summary per formula id; the first error logged for a formula decides its record, and
		/// the dictionary is cleared after CheckFinished writes it.
		/// </summary>
		private IDictionary<int, ICheckFormulaInfo> _checkFormulaInfors = new Dictionary<int, ICheckFormulaInfo>();

		/// <summary>
		/// Cache for GetEntityDimension; an empty string means it has not been computed yet.
		/// </summary>
		private string _entityDimension = string.Empty;

		public string Caption {
			get { return "公式运算、审核插件"; }
		}

		public string Description {
			get { return "执行表单相关的运算、审核操作"; }
		}

		/// <summary>
		/// Shared key/value bag of the studio, cast to a Dictionary. Keys such as DefaultScheme,
		/// IsUploaded, IsDataSaved, IsInputAllow, FloatRegId and IsViewHistoryDataVer are read and
		/// written here and by other parts of the studio. The cast throws if the service supplies
		/// another type.
		/// </summary>
		private Dictionary<string, object> UserData {
			get { return (Dictionary<string, object>)_studio.Services.UserData; }
		}

		/// <summary>
		/// Looks the entity field key up once and caches it. When the lookup returns an empty or
		/// null value, it is repeated on the next call, because the cache test is an emptiness
		/// check.
		/// </summary>
		private string GetEntityDimension(IContext rolContext) {
			if (string.IsNullOrEmpty(_entityDimension)) {
				_entityDimension = DataInputCommon.GetEntityFieldKey(rolContext, _taskId, false);
			}
			return _entityDimension;
		}

		/// <summary>
		/// Callback for each failed check expression. It enforces the error limit, applies warning
		/// colours, builds a CheckErrorData with its display colour, row key and explanations,
		/// files it in _errorCache under its form and formula order, and buffers storage records.
		/// When the upload-access object is set, it also works out whether the error blocks upload.
		/// </summary>
		public void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, String errorData) {
			// The expression's ExtraInfo must be a FormulaInfo; anything else makes this cast
			// throw before anything is recorded.
			var info = (FormulaInfo)expression.ExtraInfo;

			// The limit is checked before the new error is counted. With a limit of 100, the error
			// that arrives when 100 are already counted throws TooManyError, which ends the run at
			// that point; SetHasMoreInfo tells the viewer that more results exist.
			var tooMore = _errorCount >= MaxErrorCount;
			_studio.InfoViewer.SetHasMoreInfo(tooMore);
			if (tooMore) {
				throw new TooManyError();
			}

			// The error context is formatted first and then HTML-encoded, so values taken from the
			// data appear as text on the page rather than being read as markup.
			errorData = CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData);
			errorData = HttpUtility.HtmlEncode(errorData);
			// Warning runs colour the cells first. TraceCheckError fills WarningInfos, and each
			// data link found there gets the colour of its warning level, tied to the row through
			// the non-master dimension values.
			if (_isWarnning)
			{
				//将预警数据记录的存储方式改为保存在VALUE字段
				_gradWarnningResults.TraceCheckError(currentDimValues, expression, errorData);
				// The dimension values are the same on every pass, so each data link gets the same
				// row key; only the colour and link id differ between passes.
				foreach (var dataLinkId in _gradWarnningResults.WarningInfos.Keys)
				{
					var dataAccess = DefaultDataAccessProvider.NewSimpleAccess(_context);
					DimensionSet masterDims = dataAccess.GetMasterDimensions(_taskId);
					NameValueSet keyInfo = new NameValueSet();
					for (int index = 0; index < currentDimValues.Count; index++)
					{
						// Master dimensions identify the unit and period and are the same for the
						// whole form, so only the other dimensions go into the row key. When none
						// remain, the attribute has no RowKey and the colour is applied to the
						// data link as a whole.
						bool isMasterDim = masterDims.Contains(currentDimValues.GetName(index));
						if (!isMasterDim)
						{
							keyInfo[currentDimValues.GetName(index)] = currentDimValues[index];
						}
					}

					var warngInfo = _gradWarnningResults.WarningInfos[dataLinkId];
					// The first level recorded for a data link is kept; a later warning on the
					// same link does not change it.
					if (!WarningDataLinks.ContainsKey(dataLinkId))
					{
						WarningDataLinks.Add(dataLinkId, warngInfo.WarningLevel);
					}
					// The warning level is used directly as the index into the colour table, so it
					// must be a valid index or this lookup throws.
					var cellColor = GradeWarning.WarningLevelColors[warngInfo.WarningLevel];
					var attr = new CellColorAttr
					{
						BackColor = cellColor,
						DataLinkId = dataLinkId,
						DelAttrName = "wrn"

					};

					if (keyInfo.Count != 0)
					{
						attr.RowKey = keyInfo.ToString();
					}
					_studio.CurFormEditor.ChangeDataLinkColor(attr);
				}
				// Cleared after colouring so the next failed expression does not colour the same
				// links again.
				_gradWarnningResults.WarningInfos.Clear();
			}
			// The CheckErrorData and everything after it are skipped when _isLoadCheck is set;
			// only the warning colours above are applied then.
			if (!_isLoadCheck)
			{
				var data = new CheckErrorData();
				data.Title = info.GetErrorTitle();
				data.Kind = info.CheckKind;
				// The row colour comes from the check options for the three kinds; any other kind
				// is shown white.
				switch (info.CheckKind)
				{
					case FormulaCheckKind.Failed:
						data.CheckErrorColor = CheckSysOption.ErrorColor;
						break;
					case FormulaCheckKind.Hint:
						data.CheckErrorColor = CheckSysOption.PromptColor;
						break;
					case FormulaCheckKind.Warning:
						data.CheckErrorColor = CheckSysOption.WarningColor;
						break;
					default:
						data.CheckErrorColor = "#FFFFFF";
						break;
				}
				var fmlExpression = expression.Expression;
				var fmlDesc = expression.Description;
				FormDefine formDefine = null;
				// Form id 0 stands for cross-form formulas, so no form is looked up and formDefine
				// stays null.
				if (info.FormId > 0)
				{
					IRunTimeViewController formController =
					   ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
					formDefine = formController.QueryFormById(info.FormId);

				}
				// For survey forms the description carries two parts. The hidden part replaces the
				// expression, the visible part replaces the description, and the context data is
				// dropped.
				if (formDefine != null && formDefine.FormType == FormType.FORMTYPE_SURVEY)
				{
					var tmpDescription = expression.Description;
					var hiddenPart = SurveyFormHelper.GetHiddenTitle(tmpDescription);
					fmlExpression = hiddenPart;
					fmlDesc = SurveyFormHelper.GetShowTitle(tmpDescription);
					errorData = string.Empty;
				}

                // The bare expression is kept before the code prefix is added below, because the
                // stored error record takes the expression without it.
                var jsfml = fmlExpression;
				data.Expression = info.FmlCode + "：" + fmlExpression;
				data.Description = fmlDesc;
				data.ContextData = errorData;
				// The group comes from a cached lookup of the form's group within the task.
				data.GroupId = _dataAssist.GetFormInGroupFromCache(_taskId, info.FormId);
				data.FormId = info.FormId;

				var readFieldUIDs = expression.ReadFieldUIDs;
				{
					// Every field read by the expression is mapped to its data links, so the page
					// can highlight the cells involved in the error.
					var links = GetDataLinkIDs(readFieldUIDs);
					data.RelatedDataLinks = links;
				}

				data.DataKeyInfo = currentDimValues;
				data.ErrorIndex = _errorCount;
				// The same key text is used both for CheckErrorContents and, after editing, as the
				// row key the page uses to select the row.
				var masterkeystring = currentDimValues.ToString();
				// Both branches append the same entry; the first one also creates the form's list.
				if (!CheckErrorContents.ContainsKey(info.FormId))
				{
					CheckErrorContents.Add(info.FormId, new List<string>());
					CheckErrorContents[info.FormId].Add(masterkeystring + "|" + info.FmlId.ToString());
				}
				else
				{
					CheckErrorContents[info.FormId].Add(masterkeystring + "|" + info.FmlId.ToString());
				}
				// An empty key text becomes "{}", so the brace trimming below always finds a
				// closing brace.
				if (masterkeystring.Length == 0)
				{
					masterkeystring = "{}";
				}
				// The text is cut before its last "}" and FmlId is appended inside the braces, so
				// the text must contain a "}". For example, {DW:"001"} becomes
				// {DW:"001",FmlId:"12"}, and the empty case "{}" becomes {FmlId:"12"} because no
				// ":" is present and so no comma is added.
				masterkeystring = masterkeystring.Substring(0, masterkeystring.LastIndexOf("}"));
				if (masterkeystring.IndexOf(":") == -1)
				{
					masterkeystring = masterkeystring + "FmlId:\"" + info.FmlId + "\"}";
				}
				else
				{
					masterkeystring = masterkeystring + ",FmlId:\"" + info.FmlId + "\"}";
				}

				data.RowKeyInfo = masterkeystring;//用于前台对应选中行
				//如果是审核所有，添加表单编码前缀
				if (_isAllCheck && data.FormId > 0)
				{
					// For whole-task checks, the form code and title are appended to the title so
					// errors from different forms can be told apart in one list.
					FormDefine df = _formController.QueryFormById(data.FormId);
					data.Title = data.Title + string.Format("[{0}] {1}", df.Code, df.Title);
				}

				//将错误信息写入缓存
				if (CheckDataAccess != null)
				{
					// The storage record takes a fresh id, the run's check id, the key text, the
					// bare expression, the formatted context, the description and the current
					// entity key. The entity key lookup throws if the selector lacks the entity
					// field.
					var entityKeyName = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID, false);
					var checkError = new CheckErrorInfoImpl(Guid.NewGuid(),
						_checkId,
						data.DataKeyInfo.ToString(),
						info.FmlId,
						jsfml,
						0,
						data.ContextData,
						fmlDesc,
						_studio.EntitySelector.EntityKeys[entityKeyName].ToString(),
						expression.WildcardValue);
					_checkErrorInfors.Add(checkError);
				}
				// The buffer is written once it holds more than 30 records; for example, the 31st
				// error triggers a write of all 31 and empties the list.
				if (_checkErrorInfors.Count > 30)
				{
					WhriteCheckErrors();
				}
				IList<string> explains = null;
				// Both branches make the same call. The result has two entries: the explanation
				// HTML at index 0 and the title with its explanation link at index 1. _isWarnning
				// only changes the link caption, inside AppendErrorExplain.
				if (_isWarnning) {
                    explains = AppendErrorExplain(context, data.Title, info.FmlId, currentDimValues,
                            expression.WildcardValue, GetEntityDimension(context));
                } else {
                    explains = AppendErrorExplain(context, data.Title, info.FmlId, currentDimValues,
                            expression.WildcardValue, GetEntityDimension(context));
                }

                // AppendErrorExplain always returns a two-entry array, so this block runs for
                // every error that reaches it, and it is the only place where _errorCount grows.
                if (explains != null) {
                    _errorCount++;
                    data.Title = explains[1];
                    var explainsLst = new List<string>();
                    explainsLst.Add(explains[0]);
                    data.ErrorExplain = explainsLst;
                    List<CheckErrorData> list = null;
                    // Errors are grouped by the formula's Order text, and all system formulas
                    // share the SystemFormulaTag bucket so that they sort together.
                    var tmpOrder = info.FormulaDefine.Order;
                    if (FormulaDefine.IsSystemFormula(info.FmlId))
                    {
                        tmpOrder = SystemFormulaTag;
                    }
                    // The indexer requires an entry for this form id to exist already; a form with
                    // no entry makes this throw KeyNotFoundException. ExcuteCheck is the method in
                    // this class that creates such entries, for form 0 and for the run form.
                    _errorCache[data.FormId].TryGetValue(tmpOrder, out list);
                    if (list == null) {
						list = new List<CheckErrorData>();
						_errorCache[data.FormId].Add(tmpOrder, list);
					}
						
					list.Add(data);


					// Upload handling runs only when RunFormulas has set the check access object;
					// it marks the error as ignorable or works out whether it blocks upload.
					if (_checkAccess != null)
					{
						bool canIgnoreThis = false;
						// The error may be ignored when the task's submit level does not check its
						// kind. A hint is ignorable under NotCheck, ErrCheck_HintCheck and
						// ErrCheck_WarnCheck, a warning under NotCheck and ErrCheck_HintCheck, and
						// a failure only under NotCheck. For example, a warning under
						// ErrCheck_WarnCheck is not ignorable and goes on to the explanation
						// rules.
						switch (info.CheckKind)
						{
							case FormulaCheckKind.Hint:
								canIgnoreThis = _submitCheckLevel == TaskSubmitCheckLevel.ErrCheck_HintCheck ||
										_submitCheckLevel == TaskSubmitCheckLevel.ErrCheck_WarnCheck ||
										_submitCheckLevel == TaskSubmitCheckLevel.NotCheck;
								break;
							case FormulaCheckKind.Warning:
								canIgnoreThis = _submitCheckLevel == TaskSubmitCheckLevel.NotCheck ||
										_submitCheckLevel == TaskSubmitCheckLevel.ErrCheck_HintCheck;
								break;
							case FormulaCheckKind.Failed:
								canIgnoreThis = _submitCheckLevel == TaskSubmitCheckLevel.NotCheck;
								break;
						}
						if (canIgnoreThis)
						{
							data.IsIgnoreThisErrorKind = true;
						}
						else
						{
							// The entity key is the value of the first master dimension other than
							// the period; explanations are stored against it.
							var masterKey = _dataAssist.GetMasterDimensionsExceptPeriod(_taskId);
							var entityKey = currentDimValues[masterKey[0]];
							var making = false;
							var nouptoholdback = false;
							// True when the formula's strategy forbids explanations; ensure then
							// stays false whatever the task or workflow options say.
							var notexplaindwiten =
								info.FormulaDefine.SubmitCheckStrategy == SubmitCheckStrategy.NotAllowExplain;
							var ensure = false;
							// ensure means the error's kind may be uploaded once it is explained.
							// Under a workflow the workflow's check options decide this; otherwise
							// the task's data options do.
							if (_isWorkFlow)
							{
								if (!notexplaindwiten)
								{
									ensure = CanUploadIfExplainedInWorkflow(info.CheckKind);
								}
							}
							else
							{
								if (!notexplaindwiten)
								{
									ensure = DataOptions.CanUploadIfExplained(info.CheckKind, _taskId);
								}
							}
							var errExplainInfos = new Dictionary<string, CheckErrorExplainInfo>();
							// Explanations are looked up only when they can count. Otherwise
							// _haveError is set and the dictionary stays empty, which sends the
							// flow into the "no explanation" branch.
							nouptoholdback = ensure;
							if (ensure)
							{

								errExplainInfos = _checkAccess.GetErrorExplain(
											Convert.ToString(entityKey),
											info.FmlId,
											currentDimValues.ToString(),
											expression.WildcardValue, true);
							}
							else
							{
								_haveError = true;
							}

							// Outcomes: explanation allowed and one on file gives
							// IsCanMakeUploadFailed false and CanNotUploadJustCausedByNoExplain
							// true. Explanation allowed but none on file counts a submit error and
							// gives both flags true. Explanation not allowed counts a submit error
							// and gives IsCanMakeUploadFailed true and
							// CanNotUploadJustCausedByNoExplain false.
							if (errExplainInfos.Count <= 0)
							{
								_submitErrorCount++;
								making = true;
								if (notexplaindwiten)
								{
									nouptoholdback = false;
								}
							}
							else
							{
								_hasExplainError = true;
								if (notexplaindwiten)
								{
									_hasSubmitErrorWithExplained = true;
									making = true;
									nouptoholdback = false;
								}

							}
							// The first error whose kind allows explained upload latches this to
							// true for the rest of the run.
							if (!_canUploadIfExplained)
							{
								_canUploadIfExplained = ensure;
							}
							// Set to ensure, or cleared when the formula forbids explanations, so
							// it is true only when adding an explanation would make the error
							// acceptable.
							data.CanNotUploadJustCausedByNoExplain = nouptoholdback;
							data.IsCanMakeUploadFailed = making || !ensure;
						}
					}
				}
				// A summary is built for every logged error, but only the first one per formula id
				// is kept, so its upload-blocking flag reflects that first error.
				var checkFormula = new CheckFormulaInfoImpl(_checkId, info.FmlId, info.FormId, ReturnFormTitle(info.FormId), info.CheckKind, data.IsCanMakeUploadFailed);
				if (!_checkFormulaInfors.ContainsKey(checkFormula.FormulaId))
				{
					_checkFormulaInfors.Add(checkFormula.FormulaId, checkFormula);
				}
			}

		}

		/// <summary>
		/// Form id 0 gets the fixed cross-form label; any other id is looked up and must exist, or
		/// reading Title throws.
		/// </summary>
		private string ReturnFormTitle(int formId)
		{
			IRunTimeViewController formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			if (formId == 0)
			{
				return "表间公式";
			}
			var formDefine = formController.QueryFormById(formId);
			return formDefine.Title;
		}


		/// <summary>
		/// Writes all buffered error records and empties the buffer; CheckDataAccess must be set
		/// before this is called.
		/// </summary>
		private void WhriteCheckErrors()
		{
			CheckDataAccess.WriteCheckErrorInfo(_checkErrorInfors);
			_checkErrorInfors.Clear();
		}
		/// <summary>
		/// Sends every cached error to the viewer tab, numbering them from 1 across forms and,
		/// within a form, in sorted order key order. The numbers are added to the titles in place,
		/// so sending the same cache twice prefixes each title twice.
		/// </summary>
		private void CheckErrorToPage(string tab)
		{
			int order = 0;
			foreach (int formId in _errorCache.Keys)
			{
				foreach (var tmpOrder in _errorCache[formId].Keys)
				{
					foreach (CheckErrorData data in _errorCache[formId][tmpOrder])
					{
						order++;
						data.Title = "【" + order + "】" + data.Title;
						_studio.InfoViewer.SendInformation(new Information(tab, data, true));
					}

				}

			}
		}

		/// <summary>
		/// Closes a check run. When storage is active, it writes the entity summary with the error
		/// count, flushes the remaining errors and writes the formula summaries. It then sends the
		/// cached errors to the page and reports the outcome on the toolbar.
		/// </summary>
		public void CheckFinished(IContext context)
		{
			if (CheckDataAccess != null)
			{
				var entityKeyName = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID, false);
				var entityInfo = new CheckEntityInfoImpl(
				 _checkId,
				 _studio.EntitySelector.EntityKeys[entityKeyName].ToString(),
				 _studio.EntitySelector.EntityTitle,
				 string.Empty,
				 _errorCount,
				 0,
				 0
				 );
				// The entity summary records only the error count; the two other numeric fields
				// are written as zero.
				CheckDataAccess.WriteCheckEntityInfo(context, _studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, new List<ICheckEntityInfo>() { entityInfo });
				WhriteCheckErrors();
				CheckDataAccess.WriteCheckFormulaInfo(_checkFormulaInfors.Values.ToList());
				_checkFormulaInfors.Clear();
			}
			// The tab name matches the ones closed by OnEntitySelect and AfterFormChange, so
			// results from a form check and a task check use different panes.
			string tab = _isAllCheck ? "TaskCheck" : "FormCheck";
			CheckErrorToPage(tab);
			bool tooMore = _errorCount >= MaxErrorCount;
			_studio.InfoViewer.SetHasMoreInfo(tooMore);
			if (tooMore)
			{
				// The completion message appears only on the first pass; when the viewer has been
				// asked for more results, the list is extended without a new message.
				if (_studio.InfoViewer.GetRequestTimes() <= 0)
				{
					ShowMessage("公式审核", String.Format("审核已完成，审核信息太多，只显示前{0}条", MaxErrorCount));
				}
			}
			else if (_errorCount > 0)
			{
				if (_studio.InfoViewer.GetRequestTimes() <= 0)
				{
					ShowMessage("公式审核", String.Format("审核已完成，共有审核信息{0}条", _errorCount));
				}
			}
			else
			{
				// With no errors, the result tab is closed and a pass message is shown instead.
				_studio.InfoViewer.CloseView(tab);
				ShowMessage("公式审核", "审核已完成，全部审核通过！");
			}
		}

        /// <summary>
        /// After an upload check, sends the cached errors to the page and shows a blocking message
        /// when any unexplained blocking error was counted. The hint about adding explanations is
        /// left out when _haveError shows that some error could not be accepted through an
        /// explanation.
        /// </summary>
        public void CheckBeforeUploadFinished() {
            if (_submitErrorCount > 0) {
                string tab = _isAllCheck ? "TaskCheck" : "FormCheck";
                CheckErrorToPage(tab);
                if (_studio.InfoViewer.GetRequestTimes() <= 0) {
                    string sb = "审核未通过，请修改有问题数据" +
                            (!_haveError ? "或添加错误说明" : string.Empty) +
                            "，才能" + StaticName.Upload + "。";
                    ShowMessage("数据" + StaticName.Upload, sb);
                }
            }
        }
        /// <summary>
        /// Maps each field UID to its data links and returns them all in one flat list; a field
        /// with several links adds several ids, so the list can be longer than its starting
        /// capacity.
        /// </summary>
        private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs) {
            ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(_context);
            List<int> links = new List<int>(readFieldUIDs.Count);
            foreach (int id in readFieldUIDs) {
                List<int> dataLinkIds = dataAssist.GetDataLinkIdsByFieldUID(id);
                links.AddRange(dataLinkIds);
            }
            return links;
        }
		#region IPlugin
        /// <summary>
        /// When true, LogCheckError applies only the warning colours, and RunWarnningFormulas does
        /// not stop when its button code is unknown.
        /// </summary>
        private bool _isLoadCheck = false;

        /// <summary>
        /// Warning results that LogCheckError reads and clears while _isWarnning is true.
        /// </summary>
        private GradeWarningResults _gradWarnningResults;

        public string[] RequiredPlugins {
            get { return new string[] { }; }
        }


        /// <summary>
        /// Load position reported to the plugin host, given as a fixed digit string.
        /// </summary>
        public string LoadOrder {
            get { return "222222"; }
        }

		public string UniqueCode {
			get { return "DataInputFmlPlugin"; }
		}
		#endregion

        /// <summary>
        /// Form lookup controller assigned near the end of PlugIn. LogCheckError for task-wide
        /// checks, ShowRelatedFormulas and WriteAnalFormFailLog rely on it being set.
        /// </summary>
        private IRunTimeViewController _formController;

		/// <summary>
		/// Filled on first access of the FormAnalDefine property from the form active at that
		/// moment, and reused afterwards.
		/// </summary>
		private FormAnalDefine _formAnalDefine;

		public override void PlugOut(IContext context, IStudio studio) {

        }

		public override void Initialize(IContext context, IStudio studio)
		{

		}

		/// <summary>
		/// Wires the plugin into the studio. It reads the readable schemes, derives the default
		/// scheme, builds the calc, check, warning, version, formula-view and analysis buttons,
		/// registers message handlers and editor events, and sets the initial enabled state of the
		/// per-scheme calc buttons.
		/// </summary>
		public override void PlugIn(IContext context, IStudio studio)
		{
			// The base plugin is set up first; members such as FormSelectorProvider, EntityKey,
			// TaskId and DataArea, used later, come from it.
			base.PlugIn(context, studio);
            _context = context;
            _studio = (IPluggableFormStudio)studio;
            _autoCalcColor = SystemOptionConst.Color_AutoCalc;
            _taskId = _studio.Services.WorkingTask.ID;
            _dataAreaCode = _studio.Services.DataAreaCode;
            _dataAssist = DefaultDataAccessProvider.NewSimpleAccess(_context);
            // With no entity selected, the method returns before any button, handler or event is
            // registered, so the plugin adds nothing to the studio.
            if (_studio.EntitySelector.EntityData == null || _studio.EntitySelector.EntityKeys.Count == 0)
            {
                return;
            }
            List<FormulaSchemeDefine> calSchemes = new List<FormulaSchemeDefine>(0);
            List<FormulaSchemeDefine> checkSchemes = new List<FormulaSchemeDefine>(0);
            List<FormulaSchemeDefine> warnSchemes = new List<FormulaSchemeDefine>(0);
            TaskDefine task = _studio.Services.WorkingTask;
            if (task == null)
            {
                return;
            }

            // Schemes come from an authority-filtered controller and are filtered again per scheme
            // with CanReadScheme.
            ICollection<FormulaSchemeDefine> collection = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).GetAllFormulaSchemeDefines(task.ID);
            _defaultSchemeId = 0;
            IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (FormulaSchemeDefine scheme in collection)
            {
                if (!DataAuthority.CanReadScheme(context, scheme.ID))
                {
                    continue;
                }
                // Duplicate titles keep the first scheme's id.
                if (!_formulaDic.ContainsKey(scheme.Title)) {
					_formulaDic.Add(scheme.Title, scheme.ID);
				}
                // Only the first AutoExecute scheme becomes the default; later ones are ignored.
                if (_defaultSchemeId <= 0 && scheme.AutoExecute)
                {
                    _defaultSchemeId = scheme.ID;
                }
                // Schemes listed in the menu get their own button in the calc group, the check
                // group, or both.
                if (scheme.ListInMenu && scheme.UseCalculate)
                {
                    calSchemes.Add(scheme);
                }
                if (scheme.ListInMenu && scheme.UseCheck)
                {
                    checkSchemes.Add(scheme);
                }
				// Calculating schemes whose title contains either prior-year phrase are moved out
				// of the calc list into warnSchemes. Each scheme ends up with only one button
				// named Prefix+"Calc"+id, which keeps the button names unique.
				if (scheme.Title.Contains("提上年数") || scheme.Title.Contains("提取上年数")) {
					if (scheme.UseCalculate) {
						if (calSchemes.Contains(scheme)) {
							calSchemes.Remove(scheme);
						}
						 warnSchemes.Add(scheme);
					}
				}

            }
            // The default scheme id is published in UserData for other parts of the studio.
            UserData["DefaultScheme"] = _defaultSchemeId;
            // Whether any form has embedded analysis decides whether the calc button is placed in
            // the same sub-group as the analysis button.
            bool isAnalTemporary = HaveAnalForm();
            UserData["DataInputAnalVisibleStateTemporary"] = isAnalTemporary;
            #region 运算按钮
            //１ 提取上年数
            foreach (FormulaSchemeDefine scheme in warnSchemes)
            {
                // Each prior-year scheme gets a CalcAll button bound to its own scheme. Its
                // before-click script returns the user's answer to an overwrite confirmation.
                var btnRunAllScheme = new ToolItem();
                btnRunAllScheme.Name = ButtonNamePrefix + "Calc" + scheme.ID;
                var param5 = new FmlButtonParam
                {
                    Action = FmlButtonAction.CalcAll,
                    SchemeId = scheme.ID
                };
                _buttonClickParams.Add(btnRunAllScheme.Name, param5);

                btnRunAllScheme.Title = scheme.Title;

                btnRunAllScheme.Group = "Group_Save";
                btnRunAllScheme.Style = "none";
                btnRunAllScheme.ImageCssClass = "datainput Icon_ExtractData";
                btnRunAllScheme.Target = "default";
                btnRunAllScheme.IsClickByGroup = true;
                btnRunAllScheme.Order = "3";

                var values = new Dictionary<string, string>();
                values.Add("beforeclickscript", "return window.confirm('提取上年数据将覆盖本年年初数，本年年初数不能恢复，确定提取吗？');");
                btnRunAllScheme.CustomAttrbutes = values;
                _studio.ToolBar.AddItem(btnRunAllScheme, RunFormulas);
            }

                //２ 运算本表
                var calcForm = new ToolItem();

                // The single-form calc button runs the default scheme on the active form.
                calcForm.Name = ButtonNamePrefix + "CalcForm";
				calcForm.Title = "运算";
                calcForm.Group = "Group_Save";
                // It is grouped under "Group_Calculate" only when analysis forms exist, because
                // the analysis button uses the same sub-group.
                if (isAnalTemporary) {
                    calcForm.SubGroup = "Group_Calculate";
                    calcForm.SubGroupTitle = "运算";
                    calcForm.Style = "defaultGroupStyle";
                } else {
                    calcForm.Style = "none";
                }
                calcForm.ImageCssClass = "datainput datainput-Calc";
                calcForm.Target = "default";
                calcForm.IsClickByGroup = true;
                calcForm.Order = "5";
                var param = new FmlButtonParam
                    {
                        Action = FmlButtonAction.CalcForm,
                        SchemeId = _defaultSchemeId
                    };
                _buttonClickParams.Add(calcForm.Name, param);
                _studio.ToolBar.AddItem(calcForm, RunFormulas);

                //3 全算
                var btnRunAll = new ToolItem();
                // The CalcAll button runs the default scheme on all forms; it becomes a drop-down
                // group only when per-scheme calc buttons will join it.
                btnRunAll.Name = ButtonNamePrefix + "CalcAll";
                btnRunAll.Title = "全算";
                btnRunAll.Group = "Group_Save";
                btnRunAll.IsClickByGroup = true;
                if (calSchemes.Count > 0) {
                    btnRunAll.Style = "defaultGroupStyle";
                    btnRunAll.SubGroupTitle = "全算";
                    btnRunAll.SubGroup = "Group_Calculate_";
                } else {
                    btnRunAll.Style = "none";
                }
                btnRunAll.ImageCssClass = "datainput datainput-Calcall";
                btnRunAll.Target = "default";
                btnRunAll.Order = "6";
                var param1 = new FmlButtonParam
                    {
                        Action = FmlButtonAction.CalcAll,
                        SchemeId = _defaultSchemeId
                    };
                _buttonClickParams.Add(btnRunAll.Name, param1);
                _studio.ToolBar.AddItem(btnRunAll, RunFormulas);

                // Per-scheme calc buttons are named Prefix+"Calc"+id; the "Calc" part is what
                // FormulaCalc and OnSetFormulaVarInput test before offering or accepting variable
                // input.
                foreach (FormulaSchemeDefine scheme in calSchemes)
                {
                    var toolItem = new ToolItem();
                    toolItem.Name = ButtonNamePrefix + "Calc" + scheme.ID;
                    toolItem.Title = (scheme.Title);
                    toolItem.ImageCssClass = "datainput datainput-Calcall";
                    toolItem.Target = "default";
                    toolItem.Style = "defaultGroupStyle";
                    toolItem.SubGroupTitle = "全算";
                    toolItem.Group = "Group_Save";
                    toolItem.SubGroup = "Group_Calculate_";
                    toolItem.Order = "6";
                    var attr1 = new Dictionary<string, string>();
                    attr1.Add("beforeclickscript", "var r = window.confirm('确认要执行对此公式方案的全部运算吗？');return r");
                    toolItem.CustomAttrbutes = attr1;
                    var param2 = new FmlButtonParam
                        {
                            Action = FmlButtonAction.CalcAll,
                            SchemeId = scheme.ID
                        };
                    _buttonClickParams.Add(toolItem.Name, param2);
         
                    _studio.ToolBar.AddItem(toolItem, RunFormulas);
                }                    
            #endregion
            #region 审核按钮
            //7 审核本表
            var check = new ToolItem();
            // Warning formulas are looked up before the check button is built, because their
            // presence decides whether the check button becomes a group shared with the warning
            // button.
            _hasWarnningFmls = _dataAssist.HasGradeWarning(_taskId, _defaultSchemeId, -1);
            check.Name = ButtonNamePrefix + "CheckForm";
            check.Title = "审核";
            check.Group = "Group_Check";
            if (_hasWarnningFmls) {
                check.Style = "defaultGroupStyle";
                check.IsClickByGroup = true;
                check.SubGroupTitle = "审核";
                check.SubGroup = "Group_Check_";
            } else {
                check.Style = "none";
            }
            check.ImageCssClass = "datainput datainput-check";
            check.Target = "default";
            check.Order = "7";

            var param3 = new FmlButtonParam
            {
                Action = FmlButtonAction.CheckForm,
                SchemeId = _defaultSchemeId
            };
            _buttonClickParams.Add(check.Name, param3);
            _studio.ToolBar.AddItem(check, RunFormulas);

            //8 全审
            var checkAll = new ToolItem();
            checkAll.Name = ButtonNamePrefix + "CheckAll";
            checkAll.Title = "全审";
            checkAll.Group = "Group_Check";
            if (checkSchemes.Count > 0) {
                checkAll.Style = "defaultGroupStyle";
                checkAll.SubGroupTitle = "全审";
                checkAll.SubGroup = "Group_CheckAll";
            } else {
                checkAll.Style = "none";
            }
            checkAll.IsClickByGroup = true;
            checkAll.ImageCssClass = "datainput datainput-checkall";
            checkAll.Target = "default";
            checkAll.Order = "8";

            var param4 = new FmlButtonParam
            {
                Action = FmlButtonAction.CheckAll,
                SchemeId = _defaultSchemeId
            };
            _buttonClickParams.Add(checkAll.Name, param4);
            _studio.ToolBar.AddItem(checkAll, RunFormulas);

            foreach (FormulaSchemeDefine scheme in checkSchemes)
            {
                var toolItem = new ToolItem();
                // Per-scheme check buttons are named by the current number of registered buttons.
                // For example, with 6 buttons registered the name ends in "6", and it ends in "7"
                // after the next Add, so the names stay unique and differ from all the names
                // containing letters.
                toolItem.Name = ButtonNamePrefix + _buttonClickParams.Count;
				toolItem.Title = scheme.Title;
                toolItem.ImageCssClass = "datainput datainput-checkall";
                toolItem.Target = "default";
                toolItem.Style = "defaultGroupStyle";
                toolItem.Group = "Group_Check";
                toolItem.SubGroupTitle = "全审";
                toolItem.SubGroup = "Group_CheckAll";
                toolItem.Order = "8";
                var attr2 = new Dictionary<string, string>();
                attr2.Add("beforeclickscript", "var r = window.confirm('确认要执行对此公式方案的全部审核吗？');return r");
                toolItem.CustomAttrbutes = attr2;
                var param2 = new FmlButtonParam
                {
                    Action = FmlButtonAction.CheckAll,
                    SchemeId = scheme.ID
                };
                _buttonClickParams.Add(toolItem.Name, param2);
                _studio.ToolBar.AddItem(toolItem, RunFormulas);
            }
            //预警
            if (_hasWarnningFmls) {
                // The warning button is sent to RunWarnningFormulas, because RunFormulas has no
                // case for the Warnning action and would return.
                var warnning = new ToolItem();
                warnning.Name = ButtonNamePrefix + "Warning";
                warnning.Title = "预警";
                warnning.Group = "Group_Check";
                warnning.SubGroup = "Group_Check_";
                warnning.Style = "defaultGroupStyle";
                warnning.SubGroupTitle = "审核";
                warnning.ImageCssClass = "datainput datainput-warning";
                warnning.Target = "default";
                warnning.Order = "7";
                var param6 = new FmlButtonParam
                {
                    Action = FmlButtonAction.Warnning,
                    SchemeId = _defaultSchemeId
                };
                _buttonClickParams.Add(warnning.Name, param6);
                _studio.ToolBar.AddItem(warnning, RunWarnningFormulas);
            }
            #endregion
            // Version comparison is offered only for tasks whose run option is one of the three
            // upload modes.
            bool isSupportCompareVersion = _studio.Services.WorkingTask.RunOptions == TaskRunOptions.Upload ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAudit ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAuditPublic;

            #region 多版本
            if (isSupportCompareVersion)
            {
                var itemCompare = new ToolItem();
                itemCompare.Name = "DataInput_CompareDataVersion";
                itemCompare.Title = ("版本比较");
                itemCompare.ImageCssClass = "datainput datainput-datamultivercompare";
                itemCompare.Group = "Group_MultiVersion";
                itemCompare.Style = "none";
                itemCompare.Target = "default";
                itemCompare.Order = "12";
                _studio.ToolBar.AddItem(itemCompare, CompareDataVersion);

                var itemVersion = new ToolItem();
                itemVersion.Name = "DataInput_DataVersion";
                itemVersion.Title = "数据版本";
                itemVersion.Target = "default";
                itemVersion.Style = "select";
                itemVersion.Group = "Group_MultiVersion";
                itemVersion.Width = 90;
                itemVersion.Order = "12";
                // The version item is a select box whose value is read in OnDataVerSelected;
                // CanClick is false on it.
                itemVersion.CanClick = false;
                _studio.ToolBar.AddItem(itemVersion, OnDataVerSelected);
            }
            #endregion
            #region 查看公式
            //查看公式
            var fmlView = new ToolItem();
            fmlView.Name = ButtonNamePrefix + "ViewFml";
            fmlView.Title = ("查看公式");
            fmlView.ImageCssClass = "datainput datainput-fmlview";
            fmlView.Style = "image";
            fmlView.Target = "form";
            fmlView.Group = "Group_Advanced";
            fmlView.Order = "5";

            var param8 = new FmlButtonParam
            {
                Action = FmlButtonAction.ViewFormulas,
                SchemeId = _defaultSchemeId
            };
            _buttonClickParams.Add(fmlView.Name, param8);
            _studio.ToolBar.AddItem(fmlView, ShowRelatedFormulas);
            #endregion
            #region  嵌入式分析
			// The analysis button is always added; UpDateAnalState later changes its caption, and
			// the survey checks hide it.
			var analForm = new ToolItem();
			analForm.Name = "DataInput_Fml_AnalForm";
			analForm.Title = "分析";
			analForm.Group = "Group_Save";
			analForm.Style = "defaultGroupStyle";
			analForm.SubGroupTitle = "运算";
			analForm.SubGroup = "Group_Calculate";
			analForm.ImageCssClass = "datainput datainput-Analysis";
			analForm.Target = "default";
			analForm.Order = "5";
			_studio.ToolBar.AddItem(analForm, OnAnalForm);
            #endregion
            // These message registrations connect other studio parts to this plugin: check
            // completion, batch checks, button configuration, pre-upload checks, paging of check
            // results and result export.
            _studio.Services.Register<MsgCheckFinish>(OnCheckFinish);
            _studio.Services.Register<BatchCheckMsg>(OnCheckTypeSet);
            _studio.Services.Register<MsgButtonConfig>(OnButtonConfigMsg);
            _studio.Services.Register<ICheckMsg>(OnCheckBeforeUpload);
            _studio.Services.Register<GetMoreCheckInfoMsg>(OnGetMoreCheckInfo);
			_studio.Services.Register<ExportCheckResultMsg>(OnExportCheckResult);
            _lastFormId = -1;
            if (_studio.CurFormEditor != null)
            {
                // BeforeDataLoad is also attached to BeforeExportExcel, so read-only and colour
                // states are applied before an export too.
                _studio.CurFormEditor.BeforeDataLoad.Add(BeforeDataLoad, 30);
                _studio.CurFormEditor.BeforeExportExcel.Add(BeforeDataLoad, 30);
                _studio.CurFormEditor.AfterDataSave.Add(OnAfterDataSave);
                _studio.CurFormEditor.AfterDataLoad.Add(AfterDataLoad, 30);
            }
            _formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            _studio.EntitySelector.OnEntitySelect.Add(OnEntitySelect);

            _studio.Services.Register<DataReloadMsg>(OnFinishGather);

			_studio.Services.Register<DataVersionViewMsg>(OnViewDataVersion);
			_studio.Services.Register<DataVersionCompareMsg>(OnCompareDataVersion);
			_studio.Services.Register<LoadFloatRegIncrmtMsg>(OnLoadFloatRegIncrmt);
			_studio.Services.Register<FormDataChangeMsg>(OnReloadFieldData);
            //更新按钮状态为不可用状态
            _studio.Services.Register<UpdateStateForDateInputButtonMsg>(UpdateStateForDateInputButton);


			_studio.Services.Register<Information>(OnInformation);

			_studio.Services.Register<RunFormulaMsg>(OnRunFormula);


            _studio.Services.Register<FormulaVarInputMsg>(OnSetFormulaVarInput);

			_studio.FormSelector.AfterFormChange.Add(AfterFormChange);
            _studio.FormSelector.AfterFormChange.Add(UpDateAnalStateAfterFormChange);
            _studio.ToolBar.OnToolBarRefresh.Add(OnToolBarRefresh);
            // Input is allowed unless the data is marked uploaded or the period is closed for
            // writing. Under a workflow, admin rights or the current work's CanEdit decide
            // instead; with no current work and no admin rights, the earlier value is kept.
            bool isInputAllow = true;
            bool isCurrentPeriodCanWrite = rtvc.IsCurrentPeriodCanWrite(_studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod);

            if ((UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(UserData["IsUploaded"])) || !isCurrentPeriodCanWrite)
            {
                isInputAllow = false;
            }
            if (_studio.Services.IsSupportWorkflow)
            {
                var work = _studio.Services.CurrentWork;
                if (_studio.Services.IsDataAdmin || work != null)
                {
                    isInputAllow = _studio.Services.IsDataAdmin || work.CanEdit;
                }
            }

            // Only the per-scheme calc buttons get their enabled state here; the remaining buttons
            // are set later by RefreshButtonState.
            foreach (FormulaSchemeDefine scheme in calSchemes)
            {
                _studio.ToolBar.UpdateItemState(ButtonNamePrefix + "Calc" + scheme.ID, true, isInputAllow);
            }
			//[[未知地区
			var isSurveyTask = SurveyFormHelper.IsSurveyTaskDefine(_studio.Services.WorkingTask.ID);
			// Survey forms and survey tasks hide the analysis button.
			if ((_studio.FormSelector!=null && _studio.FormSelector.ActiveFormType == FormType.FORMTYPE_SURVEY) || isSurveyTask) {
				_studio.ToolBar.UpdateItemState("DataInput_Fml_AnalForm", false, false);
			}
        }

        /// <summary>
        /// 消息：执行公式运算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnRunFormula(object sender, RunFormulaMsg msg) {
			// Runs a calculation requested by message, passing the CalcAll button name as the item
			// code so that the variable-input check in FormulaCalc applies.
			FormulaCalc(msg.SchemeId, msg.FormId, msg.ActionDesc, ButtonNamePrefix + "CalcAll");
        }
        /// <summary>
        /// 消息：模块按钮配置变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnButtonConfigMsg(object sender, MsgButtonConfig msg)
        {
            // Forces the toolbar to rebuild after the button configuration has changed.
            _studio.ToolBar.Update();//强制刷新toolbar
        }

        /// <summary>
        ///数据录入和模块按钮配置页面之间的按钮配置
        /// </summary>
        /// <param name="name"></param>
        public void OnButtonConfig(string name)
        {
            // Opens the button configuration page for the data-input module, passing the task id
            // and the module references in the query string.
            var strURL = string.Format(@"~/Modules/Configs/ModuleButton/ModuleButtonConfig.ascx?TaskId={0}&ModuleName={1}&Domains={2}&TabRef={3}&ModuleRef={4}",
                                         _studio.Services.WorkingTask.ID,
                                        "DataInput", "DataInput", _studio.Services.ModuleTabRef, _studio.Services.ModuleRef);
            var form = new WebWindowDefine("模块按钮配置", strURL, true);
            form.Name = "ModuleButtonConfig";
            form.Width = 650;
            form.Height = 500;
            _studio.Services.OpenWindow(form);
        }

        /// <summary>
        /// Disables the editing buttons through EnabledButtonState(false).
        /// </summary>
        public void UpdateStateForDateInputButton(object sender, UpdateStateForDateInputButtonMsg msg) {
            this.EnabledButtonState(false);
        }
        /// <summary>
        /// 消息：备单元格变换公或表单切换、能否在该条件下执行运算等状态刷新
        /// </summary>
		private void RefreshButtonState() {
			// canear controls visibility: every formula button is shown only when a default scheme
			// exists. hasCalculate starts from it and controls whether calculation is enabled.
			bool canear = _defaultSchemeId > 0;
			bool hasCalculate = canear;
			IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            UserData["IsInputAllow"] = rtvc.IsCurrentPeriodCanWrite(_studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod);
            
            // IsInputAllow is written just before being read, so the Convert call always finds the
            // key. Calculation is disabled when the data is uploaded, the period is closed or the
            // current form is read-only.
            if ((UserData.ContainsKey("IsUploaded") && Convert.ToBoolean(UserData["IsUploaded"])) || !Convert.ToBoolean(UserData["IsInputAllow"]) || this.FormSelectorProvider.IsCurFormReadOnly)
            {
				hasCalculate = false;
            }
			_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CalcForm", canear, hasCalculate);
			_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CalcAll", canear, hasCalculate);
			// The same filter as in PlugIn picks the per-scheme calc buttons, with AutoExecute
			// schemes left out.
			ICollection<FormulaSchemeDefine> schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context).GetAllFormulaSchemeDefines(_studio.Services.WorkingTask.ID);
			foreach (FormulaSchemeDefine scheme in schemes) {
				if (DataAuthority.CanReadScheme(_context, scheme.ID) && !scheme.AutoExecute && scheme.ListInMenu && scheme.UseCalculate) {
					_studio.ToolBar.UpdateItemState(string.Concat(ButtonNamePrefix, "Calc", scheme.ID), canear, hasCalculate);
				}
			}

			//只要有审核方案，不管有没写权限，都允许查看审核结果
			_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CheckForm", canear, canear);
			// Checking only reads data, so both check buttons are enabled whenever they are shown.
			_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "CheckAll", canear, canear);

			// Batch check and gather buttons are reset here; OnEntitySelect later sets them from
			// the selected unit's children count.
			_studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_Children", canear, canear);
			_studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_AllChildren", canear, canear);
			_studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", canear, hasCalculate);
			_studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", canear, hasCalculate);

			_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "Warning", canear, canear);
           
            bool isSupportCompareVersion = _studio.Services.WorkingTask.RunOptions == TaskRunOptions.Upload ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAudit ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAuditPublic;
            _studio.ToolBar.UpdateItemState("DataInput_CompareDataVersion", isSupportCompareVersion, isSupportCompareVersion);
            _studio.ToolBar.UpdateItemState("DataInput_DataVersion", isSupportCompareVersion, isSupportCompareVersion);

			//[[MsgUpDown 2012-12-17
			if (_studio.Services.IsSupportWorkflow)
			{
				// Under a workflow, CalcAll and every scheme's calc button are enabled only for
				// admins or when the current work allows editing; without current work and admin
				// rights they are disabled.
				var work = _studio.Services.CurrentWork;
				var workItem = _studio.Services.CurrentWorkItem;

				if (_studio.Services.IsDataAdmin || work != null)
				{
					_studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", canear, _studio.Services.IsDataAdmin || work.CanEdit);
					foreach (FormulaSchemeDefine scheme in schemes)
					{
						_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "Calc" + scheme.ID, canear, _studio.Services.IsDataAdmin || work.CanEdit);
                    }
				}
				else
				{
					_studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", canear, false);
					foreach (FormulaSchemeDefine scheme in schemes)
					{
						_studio.ToolBar.UpdateItemState(ButtonNamePrefix + "Calc" + scheme.ID, canear, false);
                    }
				}
				// The single-form calc button depends on a current work item being present, but
				// its enabled state is taken from the current work's CanEdit.
				if (_studio.Services.IsDataAdmin || workItem != null)
				{
					_studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", canear, _studio.Services.IsDataAdmin || work.CanEdit);
				}
				else
				{
					_studio.ToolBar.UpdateItemState("DataInput_Fml_CalcForm", canear, false);
				}
			}
			//[[如果是按地区选择数据，不允许进行多版本操作
			if (_studio.Services.DataAreaCode != "") {
				// Any non-empty data area code hides both version controls.
				_studio.ToolBar.UpdateItemState("DataInput_CompareDataVersion", false, false);
				_studio.ToolBar.UpdateItemState("DataInput_DataVersion", false, false);
			}
			// Survey forms or tasks hide the analysis, button-config, formula-view, delete-all and
			// both ETL export buttons, then set the calc and check states again from canear and
			// hasCalculate.
			var isSurveyTask = SurveyFormHelper.IsSurveyTaskDefine(_studio.Services.WorkingTask.ID);
			if ((_studio.FormSelector!=null && _studio.FormSelector.ActiveFormType == FormType.FORMTYPE_SURVEY) || isSurveyTask) {
				_studio.ToolBar.UpdateItemState("DataInput_Fml_AnalForm", false, false);
				_studio.ToolBar.UpdateItemState("ButtonConfig", false, false);
				_studio.ToolBar.UpdateItemState("DataInput_Fml_ViewFml", false, false);
				_studio.ToolBar.UpdateItemState("DataInput_deleteAll", false, false);
				_studio.ToolBar.UpdateItemState("DataInupt_EtlDataExport", false, false);
				_studio.ToolBar.UpdateItemState("DataInupt_BatchEtlDataExport", false, false);
				_studio.ToolBar.UpdateItemState("DataInput_Fml_CalcAll", canear, hasCalculate);
				_studio.ToolBar.UpdateItemState("DataInput_Fml_CheckAll", canear, canear);
				schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context).GetAllFormulaSchemeDefines(_studio.Services.WorkingTask.ID);
				foreach (FormulaSchemeDefine scheme in schemes) {
					if (DataAuthority.CanReadScheme(_context, scheme.ID) && !scheme.AutoExecute) {
						if (scheme.ListInMenu && scheme.UseCalculate) {
							_studio.ToolBar.UpdateItemState(string.Concat(ButtonNamePrefix, "Calc", scheme.ID), canear, hasCalculate);
						}
						if (scheme.ListInMenu && scheme.UseCheck) {
							_studio.ToolBar.UpdateItemState(string.Concat(ButtonNamePrefix, "Check", scheme.ID), canear, canear);
						}
					}
				}
			}
        }
        /// <summary>
        /// Only buttons already known to the toolbar are touched, and their current visibility
        /// is kept.
        /// </summary>
        private void EnableButton(string buttonname, bool enabled) {
            // The toolbar must be the WebToolbar implementation; the cast throws for any other
            // toolbar.
            var dic = ((CaltaFen.ROL.UI.Controls.New.WebToolbar)this._studio.ToolBar).VisibleStates;
            if (dic.ContainsKey(buttonname))
            {
                _studio.ToolBar.UpdateItemState(buttonname, dic[buttonname], enabled);
            }
        }
    
        /// <summary>
        /// Switches the editing buttons of this and other plugins on or off together, for example
        /// while a historical version is shown. Names the toolbar does not know are skipped by
        /// EnableButton.
        /// </summary>
        private void EnabledButtonState(bool enabled) {
            EnableButton("DataInput_Fml_CalcForm", enabled);
            EnableButton("DataInput_Fml_CalcAll", enabled);

            EnableButton("DataInput_Fml_CheckForm", enabled);
            EnableButton("DataInput_Fml_CheckAll", enabled);

            EnableButton("DataInput_Upload_DataUpload", enabled);
            EnableButton("DataInput_Upload_DataConfirm", enabled);
            EnableButton("DataInput_Upload_DataReject", enabled);
            EnableButton("DataInupt_Export", enabled);
            EnableButton("DataInput_deleteAll", enabled);
            EnableButton("DataInput_delete", enabled);
            EnableButton("DataInput_BeforInsert", enabled);
            EnableButton("DataInput_AfterInsert", enabled);
            EnableButton("DataInput_AfterInsert10", enabled);
            EnableButton("DataInput_AfterInsert15", enabled);
            EnableButton("DataInput_AfterInsert20", enabled);
            EnableButton("DataInput_AfterInsert200", enabled);


            EnableButton("DataInupt_FinancePickup", enabled);
            EnableButton("databrowse_gather", enabled);
            EnableButton("databrowse_history", enabled);
        }

        //切换数据版本
        private void OnDataVerSelected(string code) {
            // A missing selection does nothing, and a value that does not parse becomes 0, which
            // returns to the current data. A positive id locks editing, resets the float region,
            // marks history view, reloads the form and opens a view of that version.
            object HtmlValue = _studio.ToolBar.GetItemData("DataInput_DataVersion");

            int versionId = 0;
            if (HtmlValue == null) {
                return;
            }
            int.TryParse(HtmlValue.ToString(), out versionId);
            _studio.Services.CurrentDataVerNo = versionId;

            if (versionId > 0) {
                EnabledButtonState(false);
                _studio.InfoViewer.CloseView("CompareDataVersion");
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                UserData["FloatRegId"] = 0;
                UserData["IsViewHistoryDataVer"] = true;
                _isCompareDataVersion = false;
                if (_studio.CurFormEditor != null)
                    _studio.CurFormEditor.LoadData();

                var messageData = new CheckErrorData();
                // The version list sent to the compare view is the fixed value -10000 followed by
                // the chosen id.
                string curVersion = "-10000," + versionId;
                string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
                messageData.LoadPath = _studio.Services.ResolveControlUrl(string.Format(@"~/Modules/Common/DataMultiVer/FieldDataCompare_UserControl.axd?VersionIds={0}&TaskId={1}&MasterKeys={2}&Domains={3}{4}&FormId={5}",
                        curVersion, _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode,
                        _studio.FormSelector.ActiveFormDefine.ID));
                _studio.InfoViewer.SendInformation(new Information("ViewDataVersion", messageData, true));
            } else  //回到当前填报数据
            {
                EnabledButtonState(true);
                _studio.InfoViewer.CloseView("ViewDataVersion");
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                UserData["FloatRegId"] = 0;
                UserData["IsViewHistoryDataVer"] = false;
                if (_studio.CurFormEditor != null)
                    _studio.CurFormEditor.LoadData();
            }
        }
        /// <summary>
        /// 更新数据版本HTML
        /// </summary>
        private void UpdateDataVerHtml(int defaultDataVerId) {
            // Does nothing for tasks without version support or when no entity keys exist;
            // otherwise the version options are rendered with defaultDataVerId preselected and
            // sent to the select item.
            bool isSupportCompareVersion = _studio.Services.WorkingTask.RunOptions == TaskRunOptions.Upload ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAudit ||
                _studio.Services.WorkingTask.RunOptions == TaskRunOptions.UploadAuditPublic;
            if (!isSupportCompareVersion) {
                return;
            }

            if (_studio.EntitySelector.EntityKeys == null) {
                return;
            }
            string html = DataMultiVerUtil.GetDataVerOptionHtml(_taskId, _dataAreaCode, _studio.EntitySelector.EntityKeys, defaultDataVerId);
            _studio.ToolBar.UpdateItemData("DataInput_DataVersion", html);//HTML
        }
        //查看数据版本
        public void ViewDataVersion(string name) {
            // The entity keys text is Base64-encoded before going into the query string of the
            // picker URL.
            string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
            string strURL = string.Format(@"~/Modules/Common/DataMultiVer/ViewDataVerSelect.ascx?TaskId={0}&MasterKeys={1}&Domains={2}{3}",
                _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode);
            var form = new WebWindowDefine("选择查看版本", strURL, true);
            form.Name = "ViewDataVerSelect";
            form.Width = 400;
            form.Height = 300;
            _studio.Services.OpenWindow(form);
        }
        /// <summary>
        /// 查看数据版本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnViewDataVersion(object sender, DataVersionViewMsg msg) {
            // The id is parsed after the buttons are disabled and the views closed, so a
            // non-numeric id leaves them that way and only shows the parse-error message.
            try {
                EnabledButtonState(false);
                _studio.InfoViewer.CloseView("CompareDataVersion");
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                UserData["FloatRegId"] = 0;
                int versionId = int.Parse(msg.VersionId);
                _studio.Services.CurrentDataVerNo = versionId;
                UserData["IsViewHistoryDataVer"] = true;
                _isCompareDataVersion = false;
                if (_studio.CurFormEditor != null) {
                    _studio.CurFormEditor.LoadData();
                }

                var dataMessage = new CheckErrorData();
                string curVersion = "-10000," + msg.VersionId;
                string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
                dataMessage.LoadPath = _studio.Services.ResolveControlUrl(string.Format(@"~/Modules/Common/DataMultiVer/FieldDataCompare_UserControl.axd?VersionIds={0}&TaskId={1}&MasterKeys={2}&Domains={3}{4}&FormId={5}",
                      curVersion, _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode,
                      _studio.FormSelector.ActiveFormDefine.ID));
                _studio.InfoViewer.SendInformation(new Information("ViewDataVersion", dataMessage, true));
            } catch (Exception) {
                this.ShowMessage("数据多版本错误", "解析数据多版本号出错。");
            }
        }
        /// <summary>
        /// 比较数据版本
        /// </summary>
        public void CompareDataVersion(string name) {
            // Opens the picker for the two versions to compare; the choice comes back as a
            // DataVersionCompareMsg.
            string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
            string strURL = string.Format(@"~/Modules/Common/DataMultiVer/CompareDataVerSelect.ascx?TaskId={0}&MasterKeys={1}&Domains={2}{3}",
                _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode);
            var form = new WebWindowDefine("选择比较版本", strURL, true);
            form.Name = "CompareDataVerSelect";
            form.Width = 400;
            form.Height = 300;
            _studio.Services.OpenWindow(form);
        }
        /// <summary>
        /// 多版本比较
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnCompareDataVersion(object sender, DataVersionCompareMsg msg) {
            // Comparison works on the current data: the version number is reset to 0, the compare
            // flag is set and the form is reloaded before the compare view receives the chosen
            // ids. The editing buttons are not disabled on this path.
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            UserData["FloatRegId"] = 0;
            _studio.Services.CurrentDataVerNo = 0;
            UserData["IsViewHistoryDataVer"] = false;
            _isCompareDataVersion = true;
            if (_studio.CurFormEditor != null) {
                _studio.CurFormEditor.LoadData();
            }
            var dataMessage = new CheckErrorData();
            string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
            dataMessage.LoadPath = _studio.Services.ResolveControlUrl(string.Format(@"~/Modules/Common/DataMultiVer/FieldDataCompare_UserControl.axd?VersionIds={0}&TaskId={1}&MasterKeys={2}&Domains={3}{4}&FormId={5}",
             msg.VersionIds, _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode,
             _studio.FormSelector.ActiveFormDefine.ID));
            _studio.InfoViewer.SendInformation(new Information("CompareDataVersion", dataMessage, true));
        }
        /// <summary>
        /// 取消多版本显示
        /// </summary>
        /// <param name="name"></param>
        public void CancelDataVersion(string name) {
            // Restores the current data: buttons enabled, version views closed, version 0, history
            // flag off, form reloaded.
            EnabledButtonState(true);
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            UserData["FloatRegId"] = 0;
            _studio.Services.CurrentDataVerNo = 0;
            UserData["IsViewHistoryDataVer"] = false;
            if (_studio.CurFormEditor != null)
                _studio.CurFormEditor.LoadData();
        }
        //加载浮动区域增量信息
        public void OnLoadFloatRegIncrmt(object sender, LoadFloatRegIncrmtMsg msg) {
            // The float region id must be present in UserData, because the indexer throws for a
            // missing key. A null or empty value closes the detail view.
            object regId = UserData["FloatRegId"];
            if (regId == null || string.IsNullOrEmpty(regId.ToString())) {
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                return;
            }
            IRunTimeViewController ctrlRt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataRegionDefine floatReg = ctrlRt.QueryDataRegionDefine(int.Parse(regId.ToString()));
            // A missing region or a simple (non-floating) region has no increment detail to show,
            // so the view is closed; a value of 0, set by the version handlers, takes this route
            // when no region has that id.
            if (floatReg == null || floatReg.RegionKind == DataRegionKind.DATA_REGION_SIMPLE) {
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                return;
            }
            int dataVerId = _studio.Services.CurrentDataVerNo;
            var messageData = new CheckErrorData();
            string keys = ConvertBase64.EncodeBase64(_studio.EntitySelector.EntityKeys.ToString());
            messageData.LoadPath = _studio.Services.ResolveControlUrl(string.Format(@"~/Modules/Common/DataMultiVer/FloatRegIncrmtDetail_UserControl.axd?TaskId={0}&MasterKeys={1}&Domains={2}{3}&FormId={4}&FloatRegId={5}&DataVersionId={6}&DefaultSchemeId={7}",
              _studio.Services.WorkingTask.ID, keys, "DataInput", string.IsNullOrEmpty(_dataAreaCode) ? "" : "&DataAreaCode=" + _dataAreaCode,
              _studio.FormSelector.ActiveFormDefine.ID, regId, dataVerId, _defaultSchemeId));
            _studio.InfoViewer.SendInformation(new Information("DataVerIncrmtDetail", messageData, true));
        }
        /// <summary>
        /// 解决点击表单树节点重新加载固定区域，对应的浮动区域数据不会重新加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnReloadFieldData(object sender, FormDataChangeMsg msg) {
            // The reload is forwarded only while a comparison is shown, so the floating regions
            // reload together with the fixed ones.
            if (_isCompareDataVersion) {
                _studio.Services.SendMessage(new ReloadFieldDataMsg());
            }
        }
        /// <summary>
        /// 浮动区域统计结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnFinishGather(object sender, DataReloadMsg msg) {
            // Requires a form editor; the gather message leads straight to a data reload.
            _studio.CurFormEditor.LoadData();
        }
        /// <summary>
        /// 审核完成的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnCheckFinish(object sender, MsgCheckFinish msg) {

            // Opens the full-screen result window; the false flag is not used by ShowCheckResult.
            ShowCheckResult("审核结果查看", false);
        }
        /// <summary>
        /// 错误提示，不支持换行
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        private void ShowMessage(string title, string message) {
            // The title is not used; the message goes to the toolbar's single message area.
            _studio.ToolBar.SetMessage(message);
        }

        /// <summary>
        /// 单位切换事件
        /// </summary>
        private void OnEntitySelect(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title) {
            // EntityData must contain a ChildrenCount entry or this indexer throws. A null count
            // means no children.
            object childrenCount = ((Dictionary<string, object>)_studio.EntitySelector.EntityData)["ChildrenCount"];
            bool hasChildren = false;
            if (childrenCount != null) {
                hasChildren = Convert.ToInt32(childrenCount) > 0;
            }
            IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            UserData["IsInputAllow"] = rtvc.IsCurrentPeriodCanWrite(_studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod);
            // Gathering also needs the period to be writable, while batch checks only need
            // children.
            bool canGather = hasChildren;
            if (!Convert.ToBoolean(UserData["IsInputAllow"])) {
                canGather = false;
            }
            _studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_Children", true, hasChildren);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_BatchCheck_AllChildren", true, hasChildren);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_Children", true, canGather);
            _studio.ToolBar.UpdateItemState("DataInput_Fml_Gather_AllChildren", true, canGather);
            // Switching units closes every result and version view and resets the version state,
            // so nothing from the previous unit stays on screen.
            _studio.InfoViewer.CloseView("FormCheck");
            _studio.InfoViewer.CloseView("FmlView");
            _studio.InfoViewer.CloseView("TaskCheck");
            _studio.InfoViewer.CloseView("ViewDataVersion");
            _studio.InfoViewer.CloseView("CompareDataVersion");
            _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
            UserData["FloatRegId"] = 0;
            _studio.Services.CurrentDataVerNo = 0;
            UserData["IsViewHistoryDataVer"] = false;
            _isCompareDataVersion = false;
            UpdateDataVerHtml(0);
        }

        private IEntityTable GetEntityTable(NameValueSet allEntityKeys, int entityViewId) {
            // The second entity key is read as the period text, and the entity view is queried as
            // of the date derived from it.
            var periodWrapper = new com.miletra.period.PeriodWrapper(allEntityKeys[1].ToString());
            EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(entityViewId);
            IEntityQuery query = EntityUtil.NewEntityQuery(_context, entityView, ToDate(periodWrapper));
            query.DataAreaCode = _studio.Services.DataAreaCode;
            return query.ExecuteQuery(_context);
        }

        /// <summary>
        /// Derives the query date from the period's latest date according to its type code; types
        /// not listed return the latest date itself.
        /// </summary>
        private DateTime ToDate(com.miletra.period.PeriodWrapper periodWrapper) {
            DateTime lastDate = periodWrapper.GetLastestDate();
            if (periodWrapper.Type == 1) {
                return new DateTime(lastDate.Year, 1, 1);
            }
            if (periodWrapper.Type == 3) {
                // Type 3 moves the month back by two and keeps the day, for example month 12 day
                // 31 becomes month 10 day 31. The month must stay between 1 and 12 and the day
                // must exist in that month, otherwise the DateTime constructor throws.
                return new DateTime(lastDate.Year, lastDate.Month - 2, lastDate.Day);
            }
            if (periodWrapper.Type == 4) {
                return new DateTime(lastDate.Year, lastDate.Month, 1);
            }
            if (periodWrapper.Type == 7) {
                // TimeSpan(6, 0, 0) is six hours, so type 7 gives a time six hours before the
                // latest date.
                return lastDate.Subtract(new TimeSpan(6, 0, 0));
            }
            return lastDate;
        }

        /// <summary>
        /// 加载数据前
        /// </summary>
        private void BeforeDataLoad(int formId, NameValueSet masterKeys) {
            // Cell states are applied first, then UpdateState is broadcast to the other studio
            // parts.
            DataLoad(formId);
            _studio.Services.SendMessage(new UpdateState());
        }

        /// <summary>
        /// 加载数据后
        /// </summary>
        private void AfterDataLoad(int formId, NameValueSet masterKeys) {
            // Buttons are refreshed after each load, because read-only and upload states can
            // change with the loaded data.
            RefreshButtonState();
            AddFormulaScript(formId);
        }

        /// <summary>
        /// 将自动运算公式以脚本方式加到前台
        /// </summary>
        private void AddFormulaScript(int formId) {
            // Runs only with a default scheme and the script option enabled; only formulas that
            // are both AutoExecute and UseCalculate in this form are sent to the page as scripts.
            if (_defaultSchemeId > 0 && DataOptions.UseJSFormulaScript) {
                IFormulaDefinitionsController fmlController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                ICollection<FormulaDefine> formulas = fmlController.GetAllFormulasInForm(_defaultSchemeId, formId);
                var autoCalcFmlIds = new List<int>();
                foreach (FormulaDefine formula in formulas) {
                    if (formula.AutoExecute && formula.UseCalculate) {
                        autoCalcFmlIds.Add(formula.ID);
                    }
                }
                List<com.miletra.expression.nodes.Expression> expressions = _dataAssist.GetFormulaExpressions(_taskId, _defaultSchemeId, formId, autoCalcFmlIds, true);
                var modelDomain = _studio.Services.ModelDomain as ModelDomain;
                if (modelDomain != null) {
                    var editorProvider = modelDomain.GetProvider<FormEditorProvider>("FormEditor");
                    var backgroundColors = new Dictionary<string, object>();
                    var editables = new Dictionary<string, object>();
                    // The editor's colour and editability maps are copied, and a missing map
                    // becomes an empty one, so the script manager never changes the editor's own
                    // dictionaries.
                    if (editorProvider != null) {
                        backgroundColors = editorProvider.DataLinkBackgroundColor != null
                            ? new Dictionary<string, object>((Dictionary<string, object>)editorProvider.DataLinkBackgroundColor)
                            : new Dictionary<string, object>();
                        editables = editorProvider.DataLinkEditable != null
                            ? new Dictionary<string, object>((Dictionary<string, object>)editorProvider.DataLinkEditable)
                            : new Dictionary<string, object>();
                    }
                    var scriptManager = new FormulaScriptManager(_context);
                    scriptManager.AddFormulaScriptToProscenium(expressions, backgroundColors, editables, modelDomain);
                }
            }
        }

        /// <summary>
        /// 加载数据时设置自动运算单元格、预警及财务取数单元格状态
        /// </summary>
        private void DataLoad(int formId) {
            // Applies cell states for a load. Without an editor there is nothing to mark.
            if (_studio.CurFormEditor == null) {
                return;
            }
            try {
                if (_defaultSchemeId > 0) {
                    var warningDataLinks = new Dictionary<int, int>();
                    // A warning pass is run first so auto-calculated cells that carry a warning
                    // level keep their warning colour instead of the auto-calc colour.
                    if (_hasWarnningFmls) {
                        var formulaRunUtil = new FormulaRunUtil(_studio, _context);
                        formulaRunUtil.FormulaCheck(new List<int>() { _defaultSchemeId }, new List<int>() { formId }, "预警审核", CheckJobKind.Warn, false, true, true, _isWorkFlow, _workFlowCheckOptions);
                        warningDataLinks = formulaRunUtil.WarningCheckDataLinks;
                    }
                    List<int> autoCalcLinks = _dataAssist.GetAutoCalcDataLinks(_taskId, _defaultSchemeId, formId);
                    foreach (int dataLinkId in autoCalcLinks) {
                        _studio.CurFormEditor.SetDataLinkReadOnly(dataLinkId, true);
                        // A cell with no warning level, or level 0, gets the auto-calc colour;
                        // every auto-calc cell becomes read-only either way.
                        if (!warningDataLinks.ContainsKey(dataLinkId) || warningDataLinks[dataLinkId] == 0) {
                            _studio.CurFormEditor.ChangeDataLinkColor(dataLinkId, (string)null, _autoCalcColor);
                        }
                    }
                    // With field authority on, every linked field the user may not write becomes
                    // read-only across all regions of the form.
                    if (DataOptions.EnableFieldAuthority) {
                        IRunTimeViewController rtvc = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                        IList<DataRegionDefine> regions = rtvc.GetAllRegionsInForm(formId);
                        if (regions != null) {
                            foreach (DataRegionDefine region in regions) {
                                Dictionary<int, FieldDefine> fields = rtvc.GetFieldsDictionaryByLinksInRegion(region.ID);
                                foreach (KeyValuePair<int, FieldDefine> entry in fields) {
                                    FieldDefine field = entry.Value;
                                    if (field != null && !DataAuthority.CanWriteField(_context, field)) {
                                        _studio.CurFormEditor.SetDataLinkReadOnly(entry.Key, true);
                                    }
                                }
                            }
                        }
                    }
                }
                // Extraction cells are coloured only when the extraction URL option is set; they
                // also become read-only unless the all-edit option is on.
                if (!string.IsNullOrEmpty(EfdcSysOption.EfdcHttpUrl)) {
                    if (cwExtractionApi == null) {
                        cwExtractionApi = ExtractionFactory.CreateExtractionHelper();
                    }
                    cwExtractionApi.ExtractionContext = _context;
                    List<int> cwDataLinks = cwExtractionApi.GetCwDataLinks(_taskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[0].ToString(), formId);
                    if (cwDataLinks != null && cwDataLinks.Count > 0) {
                        foreach (int dataLinkId in cwDataLinks) {
                            _studio.CurFormEditor.ChangeDataLinkColor(dataLinkId, (string)null, CheckSysOption.EfdcColor);
                            if (!EfdcSysOption.EfdcCellAllEdit) {
                                _studio.CurFormEditor.SetDataLinkReadOnly(dataLinkId, true);
                            }
                        }
                    }
                }
                // Entity write permission is stored as "1" or "0" text in UserData.
                UserData["IsEntityWritable"] = DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId) ? "1" : "0";
            } catch (Exception) {
                // Any failure above is logged with the default scheme's title when that scheme can
                // be found, and is not rethrown, so the remaining cell states are left unapplied.
                string logInfo = "公式执行错误";
                if (_defaultSchemeId > 0) {
                    FormulaSchemeDefine scheme = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(_context).QueryFormulaScheme(_defaultSchemeId);
                    if (scheme != null) {
                        logInfo = "公式方案为[" + scheme.Title + "]出错，详细信息为：";
                    }
                }
                LogInfo log = LogUtils.NewLogInfo(LogKind.Error, "公式解析错误", logInfo, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
                _context.LogOutsideTransaction(log);
            }
        }


        /// <summary>
        /// Created at each RunFormulas call; LogCheckError evaluates upload blocking only while it
        /// is set.
        /// </summary>
        private ICheckDataAccess _checkAccess;
        /// <summary>
        /// Set from the studio in RunFormulas, or forced to true by CheckBeforeUpload when the
        /// message carries action contexts; later checks, such as after a save, reuse the last
        /// value.
        /// </summary>
        private bool _isWorkFlow;
        /// <summary>
        /// Flag set of check kinds for which the workflow allows upload after explanation; read by
        /// CanUploadIfExplainedInWorkflow.
        /// </summary>
        private FormulaCheckKind _workFlowCheckOptions;

        /// <summary>
        /// Reads the task configuration for the first entity key, queries that unit's workflow
        /// items and returns the check option of the first item; with no items it returns Normal.
        /// </summary>
        private FormulaCheckKind GetFormulaCheckKindForWorkFlowSetting()
        {
            var workflow=new WorkflowController();
            var tcc=new TaskConfigController(_context);
            var taskConfig = tcc.QueryConfigByTaskIdAndUnit(_studio.Services.WorkingTask.ID,_studio.EntitySelector.EntityKeys[0].ToString() , _studio.Services.WorkPeriod);
            var workItems = workflow.QueryUnitProcessInfo(_studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod,
                                                          taskConfig.WORKFLOWID, _studio.EntitySelector.EntityKeys[0].ToString());

            if (workItems == null || workItems.Count == 0)
            {
                return FormulaCheckKind.Normal;
            }
            var itemDecoder = new WorkItemDecoder(workItems[0]);
            return itemDecoder.CheckOption;


        }

        /// <summary>
        /// Task submit level captured at each RunFormulas call; LogCheckError uses it to decide
        /// which error kinds may be ignored.
        /// </summary>
        private TaskSubmitCheckLevel _submitCheckLevel;
        /// <summary>
        /// 根据不同按钮运行不同公式
        /// </summary>
        /// <param name="code"></param>
        public void RunFormulas(string code) {
			// Per-run state is refreshed before any guard, so the workflow flags and submit level
			// change even when the click is then refused.
			string actionDesc = null;
            _isWorkFlow = _studio.Services.IsSupportWorkflow;
            _checkAccess = new CheckDataAccessImpl(_context.Dao);
            _submitCheckLevel = _studio.Services.WorkingTask.SubmitCheckLevel;
            if (_isWorkFlow)
            {
                _workFlowCheckOptions= GetFormulaCheckKindForWorkFlowSetting();
            }
            string temp = null;
            try {
				if (_studio.CurFormEditor == null || _studio.EntitySelector.EntityKeys.Count == 0) {
					return;
				}
				// An unsaved form blocks every formula action; the stored flag must be a bool or
				// this cast throws.
				if (UserData.ContainsKey("IsDataSaved") && !((bool)UserData["IsDataSaved"])) //判断数据是否未保存
				{
					_studio.Services.EvalScript("jAlert('数据未保存，不允许此操作！','系统提示',null);");
					return;
				}
				// Each run starts with an empty error cache.
				_errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
				FmlButtonParam param;
				// Codes that were never registered are ignored.
				if (!this._buttonClickParams.TryGetValue(code, out param)) {
					return;
				}
				int formId = _studio.FormSelector.ActiveFormId;
				int schemeId = param.SchemeId;
				bool isCalculate = true;
				// CalcForm and CheckForm work on the active form, while CalcAll and CheckAll pass
				// -1 for all forms; any other action, including warning and view, returns here.
				switch (param.Action) {
					case FmlButtonAction.CalcForm:
						actionDesc = "单表运算";
						break;
					case FmlButtonAction.CalcAll:
						actionDesc = "全部运算";
						formId = -1;
						break;
					case FmlButtonAction.CheckForm:
						actionDesc = "单表审核";
						isCalculate = false;
						break;
					case FmlButtonAction.CheckAll:
						actionDesc = "全部审核" + System.DateTime.Now.ToString();
						isCalculate = false;
						formId = -1;
						break;
					default:
						return;
				}

				//根据权限租户校验是否有操作权限
				if (isCalculate && !DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId)) {
					// Calculation needs write permission on the entity; without it the click is
					// dropped with no message.
					return;
				}
				if (isCalculate) {
					FormulaCalc(schemeId, formId, actionDesc, code);
				}
				else {
					FormulaCheck(schemeId, formId, actionDesc);
				}
			} catch (ExpressionException ex) {
				// Expression errors show their own message, any other failure shows a generic one,
				// and both are logged outside the transaction.
				this.ShowMessage("公式执行错误", ex.Message);
				LogInfo log = LogUtils.NewLogInfo(LogKind.Error, actionDesc, temp, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
				_context.LogOutsideTransaction(log);
			} catch {
				ShowMessage("公式执行错误", "公式执行出错，请核实公式是否正确！");
				LogInfo log = LogUtils.NewLogInfo(LogKind.Error, actionDesc, temp, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
				_context.LogOutsideTransaction(log);
			}
		}

		/// <summary>
		/// 公式运算（全部、本表）
		/// </summary>
		/// <param name="schemeId"></param>
		/// <param name="formId"></param>
		private void FormulaCalc(int schemeId, int formId, string actionDesc, string itemCode) {
			// The steps run in order: the form-state guard and log, then the permission check and
			// form selection, then the optional variable-input window, then the run itself.
			bool isCalculate = CanCalculatingFormulas(schemeId, formId, actionDesc);
			if (!isCalculate) {
				return;
			}

			var fmlCalcParams = new FmlCalcParams(_taskId, schemeId);

			bool hasAnalFormula;
			bool ok = PrepareFormulaParams(fmlCalcParams, formId, out hasAnalFormula);
			if (!ok) {
				return;
			}

			bool needVarInput = false;
			// Every button name that contains Prefix+"Calc" can open the window, which covers
			// CalcForm, CalcAll and every Calc<id> button. Variables are looked up for the single
			// form, or for every form the run covers.
			if (itemCode != null && itemCode.Contains(ButtonNamePrefix + "Calc")) {
				var schemeIds = new List<int>() { fmlCalcParams.FormulaSchemeId };
				List<int> formIds = formId >= 0 ? new List<int>() { formId } : fmlCalcParams.RunFormIds;
				needVarInput = PopupFmlVarWindow(schemeIds, formIds, itemCode);
			}
			//[[定量公式运算有问题
			//第一次进入公式方案，点击定量公式运算，此时应该出现参数设置窗口，但是没有出现，而是直接进行了运算。
			if (needVarInput) {
				// When the window opens, the run stops here; OnSetFormulaVarInput restarts it once
				// values come back carrying the same button code.
				return;
			}
			//]]

			FormulaCalc(schemeId, formId, fmlCalcParams, hasAnalFormula);
		}

		/// <summary>
		/// Refuses runs that would touch uploaded or confirmed forms, then logs the run. The
		/// form-state check applies only to all-form runs or non-default schemes, so a
		/// default-scheme run on one form skips it.
		/// </summary>
		private bool CanCalculatingFormulas(int schemeId, int formId, string actionDesc) {
			string entityDim = DataInputCommon.GetEntityDimName(_context, _studio.Services.WorkingTask.ID, false);
			string entityKey = _studio.EntitySelector.EntityKeys[entityDim].ToString();
			IRunTimFormulaWithAuthority rtvca = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(_context);
			FormulaSchemeDefine scheme = rtvca.QueryFormulaScheme(schemeId);
            if (formId < 0 || !schemeId.Equals(_defaultSchemeId))
            {
                Dictionary<int, RolDataState> formDataState = new Dictionary<int,RolDataState>();
                bool canEditNowByFormState = DataInputCommon.CanEditDataByFormState(this._taskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, entityKey, ref formDataState);
                if (!canEditNowByFormState)
                {
                    if (!schemeId.Equals(_defaultSchemeId))
                    {
                        // The alert names the scheme as "id | title" when the scheme and its title
                        // are known, and by id alone otherwise.
                        string schemeString = scheme != null && scheme.Title != null ? schemeId + " | " + scheme.Title : schemeId + "";
                        _studio.Services.EvalScript(string.Format("jAlert('当前部分表单处于" + StaticName.Upload + "或" + StaticName.Confirm + "状态，不允许按方案【{0}】进行运算','系统提示',null);", schemeString));
                        return false;
                    }
                    else
                    {
                        _studio.Services.EvalScript(string.Format("jAlert('当前部分表单处于" + StaticName.Upload + "或" + StaticName.Confirm + "状态，不允许进行【{0}】','系统提示',null);", "全部运算"));
                        return false;
                    }
                }
             }
            //[[日志记录
            string logInfo = "录入运算信息："+_studio.EntitySelector.EntityTitle+"["+entityKey+"], 任务-"+_studio.Services.WorkingTask.Title+"["+_taskId+"],时期－"+_studio.Services.WorkPeriod.ToString();
			// Only a positive form id adds the active form's title and code; 0 and -1 are both
			// logged as all forms.
			if (formId > 0) {
				logInfo = logInfo + ", 表单" + _studio.FormSelector.ActiveFormDefine.Title + "[" + _studio.FormSelector.ActiveFormDefine.Code + "]";
			} else {
				logInfo = logInfo + "所有表单";
			}
			LogInfo log = LogUtils.NewLogInfo(LogKind.Error, actionDesc, logInfo, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
			_context.LogOutsideTransaction(log);
			//]]
            return true;
        }

		/// <summary>
		/// Sets which forms the run covers and runs embedded analysis on them first. It returns
		/// false only when a single form is requested and the user cannot write to it, and
		/// hasAnalFormula reports whether analysis ran.
		/// </summary>
		private bool PrepareFormulaParams(FmlCalcParams fmlCalcParams, int formId, out bool hasAnalFormula) {
			hasAnalFormula = false;

			//如果当前的公式运算目标是定功能表单，那么，就要看当前工作的数据流是否有权限
			if (formId >= 0) {
				// A single form needs, under a workflow, admin rights or a current work item whose
				// work can be edited, and, without a workflow, write permission on the form.
				var supportsWorkflow = _studio.Services.IsSupportWorkflow;
				if ((supportsWorkflow && !_studio.Services.IsDataAdmin && (_studio.Services.CurrentWorkItem==null || !_studio.Services.CurrentWork.CanEdit))
					||
					(!supportsWorkflow && !DataAuthority.CanWriteForm(_context, formId))) {
					ShowMessage("公式运算", "对当前表单没有写权限，不能进行运算！");
					return false;
				}
				fmlCalcParams.RunFormId = formId;
				hasAnalFormula = TryAnalBeforeCalculate(new[] { formId });
			} else {
				// For non-admin workflow users, the forms come from the current work; when there
				// is none, RunFormIds is left as FmlCalcParams set it.
				if (_studio.Services.IsSupportWorkflow && !_studio.Services.IsDataAdmin) {
				   var items = _studio.Services.CurrentWork;
				   if (items!=null) {
						fmlCalcParams.RunFormIds = items.GetAllForms();

						// 以防万一，别忘了任务级别的公式
						if (DataAuthority.CanOperateTask(_context, _taskId, (int)DataInputType.Input)) {
							// Form id 0 is added for task-level formulas, but only when the user
							// may operate the task for input.
							fmlCalcParams.RunFormIds.Add(0);
						}
					}
				} else {
					// 用户未操作标志的表单，不允许计算/审核
					fmlCalcParams.RunFormIds = DataAuthority.GetCanOperateFormsInTask(_context, _taskId, (int)DataInputType.Input);
				}
				// Analysis runs only when a form list was found.
				if (fmlCalcParams.RunFormIds != null) {
					hasAnalFormula = TryAnalBeforeCalculate(fmlCalcParams.RunFormIds);
				}
			}
			return true;
		}

		/// <summary>
		/// Builds the runner, which fires the before-run script hook, prepares it for the data area
		/// and period, executes it against the current entity keys and reloads the form. Both
		/// handled failures show a message and return before the reload.
		/// </summary>
		private void FormulaCalc(int schemeId, int formId, FmlCalcParams fmlCalcParams, bool hasAnalFormula) {
			IFormulaRunner fmlRunner = (IFormulaRunner)GetFormulaRunner();
			fmlRunner.Prepare(_dataAreaCode, fmlCalcParams, (String)_studio.EntitySelector.EntityKeys["时期"]);
			// When there is nothing to calculate but analysis has already run, execution is
			// skipped and the form is still reloaded so the analysis results appear.
			if (!fmlRunner.HasFormula) {
				if (!hasAnalFormula) {
					ShowMessage("公式运算", "没有可用运算公式！");
					return;
				}
			} else {
				try {
					fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
					// The after-run script hook fires only after a successful Execute.
					FormulaRunAfter();
				} catch (DaException ce) {
					LogInfo log = LogUtils.NewLogInfo(LogKind.DyanmicOracleError, ce.Message, ce.Message, Context.GetRolContext(_context).UserID, "数据管理");
					_context.LogOutsideTransaction(log);
					this.ShowMessage(null, "公式执行错误：请检查参数设置是否正确！");
					return;
				} catch (InvalidDataValueException) {
					this.ShowMessage("公式执行错误", "系统中当前正在运算和审核的用户达到最大人数，请稍候重新尝试。");
					return;
				}
			}
			_studio.CurFormEditor.LoadData();
			IRunTimFormulaWithAuthority rtvca = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(_context);
			FormulaSchemeDefine scheme = rtvca.QueryFormulaScheme(schemeId);
			if (scheme != null) {
				// Schemes whose title contains a prior-year phrase get their own success message
				// instead of the usual completion text.
				if (scheme.Title.Contains("提上年数") || scheme.Title.Contains("提取上年数")) {
					ShowMessage("数据提取", "上年数据提取成功！");
					return;
				}
			}
			ShowMessage("公式运算", (formId >= 0 ? "" : "全部") + "运算已完成！");
		}

		/// <summary>
		/// Opens the variable window only when at least one variable needs a value for these
		/// schemes and forms; identify travels with the window and comes back as the message flag.
		/// </summary>
		private bool PopupFmlVarWindow(List<int> formulaSchemeIds, List<int> formIds, string identify) {
			int taskId = _studio.Services.WorkingTask.ID;

			var access = DefaultDataAccessProvider.NewFormulaVarAssist(_context);
			var varCodes = access.GetVarCodesForSetting(_context, taskId, formulaSchemeIds, formIds);
			if (varCodes.Count > 0) {
				IVarInput window = new VariableInput();
				window.OpenWindow(taskId, varCodes, (Model<IFormSelectorProvider>)_studio.FormSelector, identify);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Second half of a calculation that waited for variables: the values are stored for the
		/// task, the button is looked up again by its code and the run is prepared and executed.
		/// CalcForm uses the form active when the message arrives.
		/// </summary>
		private void OnSetFormulaVarInput(object sender, FormulaVarInputMsg msg) {
			if (!msg.MsgFlag.Contains(ButtonNamePrefix + "Calc")) {
				return;
			}
			var access = DefaultDataAccessProvider.NewFormulaVarAssist(_context);
			access.SetVariablesValues(_context, _studio.Services.WorkingTask.ID, msg.Values);

			int formId = _studio.FormSelector.ActiveFormId;
			FmlButtonParam param;
			if (!_buttonClickParams.TryGetValue(msg.MsgFlag, out param)) {
				return;
			}
			if (param.Action == FmlButtonAction.CalcAll ) {
                formId = -1;
			}
			int schemeId = param.SchemeId;

			var fmlCalcParams = new FmlCalcParams(_taskId, schemeId);

			bool hasAnalFormula;
			bool ok = PrepareFormulaParams(fmlCalcParams, formId, out hasAnalFormula);
			if (!ok) {
				return;
			}

			FormulaCalc(schemeId, formId, fmlCalcParams, hasAnalFormula);
		}

		/// <summary>
		/// 公式审核（全部、本表）
		/// </summary>
		/// <param name="schemeId"></param>
		/// <param name="formId"></param>
		private void FormulaCheck(int schemeId, int formId, String actionDesc) {
			// The final-accounts rule may add schemes to the list; a form id of -1 becomes a null
			// list, which covers all forms.
			var formulaRunUtil = new FormulaRunUtil(_studio, _context);

			var fmlSchemeIds = new List<int>() { schemeId };
			DealFinalAccountSchemes(ref fmlSchemeIds);
			var fmlIds = formId.Equals(-1) ? null : new List<int> { formId };
			formulaRunUtil.FormulaCheck(fmlSchemeIds, fmlIds, actionDesc, CheckJobKind.Check, false, false, false,_isWorkFlow,_workFlowCheckOptions);
		}

		/// <summary>
		/// 决算表由于每种报表类型的取数种类对应的公式方案不一样，需要根据决算相关开关判断当前操作的单位是否需要特殊处理公式方案
		/// </summary>
		private void DealFinalAccountSchemes(ref List<int> fmlSchemeIds)
		{
			// Adds the configured non-default schemes for final-accounts tasks. It returns early
			// unless the entity data has the BBLX entry, its value is not on the ignore list, the
			// config has both keys and the task sign matches the audit sign.
			var financeAudit = BLL.FinalAccountsAudit.FinalAccountsFactory.GetServiceForFinalAccounts();
			
			// Tasks for which IsRescriptumTask returns true are left alone.
			bool isFinalAccountsTaskDefine = !financeAudit.IsRescriptumTask(_taskId);
			if (!isFinalAccountsTaskDefine) //不是决算公式的不处理
				return;

			Dictionary<string, List<string>> keyValues = financeAudit.GetNonDefaultFormulaParamsForFinalAccounts();
			var entityData = (Dictionary<string, object>)_studio.EntitySelector.EntityData;
			if (entityData!=null&&entityData.ContainsKey("BBLX")
				&& keyValues.ContainsKey("IngoreBBLX") && keyValues.ContainsKey("NonDefaultFormulas"))
			{
				var entityKeyValue = entityData["BBLX"];
				if (entityKeyValue == null || keyValues["IngoreBBLX"].Contains(entityKeyValue.ToString())) {
					return;
				}
				if (!_studio.Services.WorkingTask.TaskSign.Equals(FinalAccountsParasHelper.GetInstace().AuditTaskSign)) {
					return;
				}
				// Titles are resolved through _formulaDic; unknown titles and ids already present
				// are skipped. For example, [5] with a configured title mapped to 7 becomes [5,
				// 7].
				foreach (string scheme in keyValues["NonDefaultFormulas"])
				{
					int schemeID;
					if (_formulaDic.TryGetValue(scheme, out schemeID))
					{
						if (!fmlSchemeIds.Contains(schemeID))
							fmlSchemeIds.Add(schemeID);
					}
				}

			}
		}


		/// <summary>
		/// 公式执行后处理
		/// </summary>
		private void FormulaRunAfter()
		{
			// Calls the task script's OnAfterFmlRun through reflection with the studio as its only
			// argument. A missing script or method does nothing, and an exception from the script
			// arrives wrapped in a TargetInvocationException.
			IScriptManager scripts = (IScriptManager)Context.GetRolContext(_context).Instance.ScriptCache;
			var scriptOnAfter = scripts.GetScriptInstance(_context, _taskId, "OnAfterFmlRun");
			if (scriptOnAfter != null)
			{
				MethodInfo afterRun = scriptOnAfter.GetType().GetMethod("OnAfterFmlRun");
				if (afterRun != null)
				{
					afterRun.Invoke(scriptOnAfter, new object[] { _studio });
				}
			}
		}
        /// <summary>
        /// 保存数据后
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="masterKeys"></param>
        private void OnAfterDataSave(int formId, NameValueSet masterKeys) {
            // Runs after a save, and only with a default scheme. Auto-calculation and the
            // save-time check each depend on their own option.
            if (_defaultSchemeId <= 0) {
                return;
            }
            // 保存数据后运算公式
            if (DataOptions.RunAutoCalcOnFormSave) {
                // Auto-calculation after a save runs on the saved form with RunManualCalc off. The
                // before-run hook fires through GetFormulaRunner, but the after-run hook is not
                // called, and runner exceptions are not caught here.
                IFormulaRunner fmlRunner = (IFormulaRunner)GetFormulaRunner();
                FmlCalcParams fmlCalParams = new FmlCalcParams(_taskId, _defaultSchemeId);
                fmlCalParams.RunFormId = formId;
                fmlCalParams.RunManualCalc = false;
                fmlRunner.Prepare(_dataAreaCode, fmlCalParams, (String)_studio.EntitySelector.EntityKeys["时期"]);
                fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
            }
            //保存数据后审核公式
            DataOptions aop = new DataOptions(_taskId);
            // The save-time check reuses _isWorkFlow and _workFlowCheckOptions as the last
            // RunFormulas or upload check left them.
            if (aop.VerifyOnFormSave) {
                FormulaRunUtil fmlUtil = new FormulaRunUtil(_studio, _context);
                var fmlSchemeIds = new List<int>() { _defaultSchemeId };
                DealFinalAccountSchemes(ref fmlSchemeIds);
                fmlUtil.FormulaCheck(fmlSchemeIds, new List<int>() { formId }, "表单保存后执行审核", CheckJobKind.Check, false, false, false,_isWorkFlow,_workFlowCheckOptions);
            }
        }

        /// <summary>
        /// 执行表单审核
        /// </summary>
        private void ExcuteCheck(int formId, IFormulaRunner fmlRunner) {
            // Creates empty cache entries for form 0 and for the given form before running, so
            // LogCheckError can index both. A formId of 0 makes the second Add throw, because that
            // key already exists.
            var fmlCheckParams = new FmlCheckParams(_taskId, _defaultSchemeId);
            fmlCheckParams.RunFormId = formId;
            fmlCheckParams.RunJobKind = CheckJobKind.Check;
            _errorCache.Add(0, new SortedList<string, List<CheckErrorData>>());
            _errorCache[0].Add(SystemFormulaTag, new List<CheckErrorData>());
            _errorCache.Add(formId, new SortedList<string, List<CheckErrorData>>());
            _errorCache[formId].Add(SystemFormulaTag, new List<CheckErrorData>());
            _isAllCheck = false;
            _errorCount = 0;
            _studio.InfoViewer.CloseView("FormCheck");
            _studio.InfoViewer.CloseView("TaskCheck");
            fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
        }

        /// <summary>
        /// 表单切换事件
        /// </summary>
        /// <param name="oldFormId"></param>
        /// <param name="newFormId"></param>
        private void AfterFormChange(int oldFormId, int newFormId) {
            // A repeated change to the same form is ignored.
            if (_lastFormId == newFormId) {
                return;
            }
            _lastFormId = newFormId;
            //注意：此清空存储在单元格信息值，不是为了真正重新回到当前活动表单状态，而是仅仅将输入值清除避免加载时仍然为当期表单输入值
            if ((bool)UserData["IsViewHistoryDataVer"]) {
                // IsViewHistoryDataVer must already be in UserData, or this cast throws;
                // OnEntitySelect and the version handlers set it.
                _studio.InfoViewer.CloseView("DataVerIncrmtDetail");
                UserData["FloatRegId"] = 0; //切换表单时保证单击浮动区域出现的是增加值
            }
            if (_defaultSchemeId <= 0) {
                return;
            }
            if (_studio.CurFormEditor == null) {
                return;
            }
            bool isLocateError = UserData.ContainsKey("LocatingCheckErrorCell") && (bool)UserData["LocatingCheckErrorCell"];
            bool isPaging = UserData.ContainsKey("IsPaging") && (bool)UserData["IsPaging"];
            //这儿由于切换表单之后会加载主表数据，Paging时不需要关闭审核或公式界面
            if (!isLocateError && !isPaging) {
                // Result panes stay open while locating an error cell or paging, because those
                // actions also change the form.
                _studio.InfoViewer.CloseView("FormCheck");
                _studio.InfoViewer.CloseView("FmlView");
            }
        }
        private void OnToolBarRefresh() {
            RefreshButtonState();
        }

        /// <summary>
        /// 公式运行前回调的接口
        /// </summary>
        private IFormulaRunner GetFormulaRunner() {
            // Every runner created here first fires the task script's OnBeforeFmlRun with the
            // studio, so any calculation path that builds a runner triggers the hook.
            IScriptManager scripts = (IScriptManager)Context.GetRolContext(_context).Instance.ScriptCache;
            var scriptOnBefore = scripts.GetScriptInstance(_context, _taskId, "OnBeforeFmlRun");
            if (scriptOnBefore != null) {
                MethodInfo beforeRun = scriptOnBefore.GetType().GetMethod("OnBeforeFmlRun");
                if (beforeRun != null) {
                    beforeRun.Invoke(scriptOnBefore, new object[] { _studio });
                }
            }
            IFormulaRunner fmlRunner = (IFormulaRunner)DefaultDataAccessProvider.NewFormulaRunner(_context);
            return fmlRunner;
        }


		/// <summary>
		/// 公式预警检查
		/// </summary>
        public void RunWarnningFormulas(string code) {

            // Runs a warning check for all forms with the button's scheme, or with the default
            // scheme when the button's scheme id is 0. Nothing happens without an editor, entity
            // keys or warning formulas.
            if (_studio.CurFormEditor == null || _studio.EntitySelector.EntityKeys.Count == 0) {
                return;
            }
            if(!_hasWarnningFmls){
                return;
            }

            _errorCache = new Dictionary<int, SortedList<string, List<CheckErrorData>>>();
            FmlButtonParam param;
            if (!this._buttonClickParams.TryGetValue(code, out param) && !_isLoadCheck) {
                return;
            }
            // A scheme id of 0 falls back to the default scheme.
            var fmlSchemeIds = new List<int> { param.SchemeId == 0 ? _defaultSchemeId : param.SchemeId };
            var formulaRunUtil = new FormulaRunUtil(_studio, _context);
            formulaRunUtil.FormulaCheck(fmlSchemeIds, null, "预警审核", CheckJobKind.Warn, false, false, true,_isWorkFlow,_workFlowCheckOptions);

        }
        /// <summary>
        /// Starts a stored check run: creates the check storage, draws a new check id and writes
        /// the base record for the scheme and period. A scheme id of 0 only shows an alert and
        /// leaves CheckDataAccess as it was.
        /// </summary>
        private void PrepareBaseInfor(int schemeId) {

            if (schemeId == 0) {
                _studio.Services.EvalScript("jAlert('默认公式方案不存在，不允许操作！','系统提示',null);");
                return;
            }
            CheckDataAccess = new CheckDataAccessImpl(_context.Dao);
            _checkId = CheckDataAccess.GetCheckId();
            IFormulaDefinitionsController formulaDef = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            FormulaSchemeDefine scheme = formulaDef.QueryFormulaSchemeDefine(schemeId);
            var periodWrapper = new com.miletra.period.PeriodWrapper();
            periodWrapper.parseString(_studio.Services.WorkPeriod);
            // In the label argument, + binds tighter than ?:, so only the non-warning label gets
            // the timestamp appended.
            CheckBaseInfoImpl checkBaseInfo = new CheckBaseInfoImpl(
            _checkId,
            System.DateTime.Now,
            _studio.Services.WorkingTask.ID,
            _isWarnning ? "预警审核" : "全部审核" + System.DateTime.Now.ToString(),
            scheme.ID,
            scheme.Title,
            string.Empty,
            Context.GetRolContext(_context).UserID,
            _studio.Services.DataAreaCode,
            "1/1",
            string.Empty,
            periodWrapper.toTitleString(),
            _studio.Services.WorkPeriod,
            "111",
            scheme.ID.ToString()
            );
            CheckDataAccess.WriteCheckBaseInfo(checkBaseInfo);

        }
        
		//全算跳转到审核信息查看页面
		private void OnCheckTypeSet(object sender, BatchCheckMsg msg) {
			// Runs an asynchronous check over child units for check types up to 2. Type 1 covers
			// all descendants, anything else only direct children, and the job's progress is then
			// polled through a timer message.
			if (msg.CheckType <= 2) {
				FmlCheckParams fmlCheckParams = new FmlCheckParams(_taskId, _defaultSchemeId);
				fmlCheckParams.RunErrorCheck = msg.IsCheckError;
				fmlCheckParams.RunInfoCheck = msg.IsCheckWarnning;
				fmlCheckParams.RunWarnningCheck = msg.IsCheckInfor;
				fmlCheckParams.RunFormIds = null;
				fmlCheckParams.RunJobKind = CheckJobKind.Check;
				List<int> scheme = new List<int>(1) { _defaultSchemeId };
				bool isAllCheck = msg.CheckType == 1;
				string desc = isAllCheck ? "审核所有下级" : "审核直接下级";
				var entitySelectorModel = (Model<IEntitySelectorProvider>)_studio.EntitySelector;
				int entityViewId = entitySelectorModel.Provider.EntityViewId;
				int entityGroupId = entitySelectorModel.Provider.EntityGroupId;
				var entitys = CheckFactory.NewCheckEntityForSequence(_context, _taskId, entityViewId, entityGroupId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys[0].ToString(), isAllCheck);
				var forms = CheckFactory.NewCheckForms();

				var runCheck = CheckFactory.NewAsycCheck(_taskId, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode, forms, scheme, desc, CheckJobKind.Check,
					0, msg.IsCheckError, msg.IsCheckWarnning, msg.IsCheckInfor);
				CheckErrorProcessBase checkErrorProcess = CheckFactory.NewCheckErrorProcesserWithDb(runCheck);
				_context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Info, "单位：" + _studio.EntitySelector.EntityTitle + ";时期：" + _studio.Services.WorkPeriod, desc, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode));
				try {
					// The job runs in the background; the progress window opens, and the timer
					// message carries the interval and the job guid.
					JobState jobState = runCheck.BatchRunCheck(_context, entitys, checkErrorProcess);
					ShowProcess();

					var detils = new MsgTimerStartEnd(500, jobState.Guid);
					_studio.Services.SendMessage(detils);
				} catch (NoFormulaException ex) {
					ShowMessage("审核", ex.Message);
				}
			}
		}
		/// <summary>
		/// Scans the task's master entities and returns the last period view found, or the last
		/// non-period one, depending on isPeriod; it returns 0 when none matches.
		/// </summary>
		private int GetEntityId(TaskDefine task, bool isPeriod) {
			int entityId = 0;
			int periodId = 0;
			for (int i = 0; i < task.MasterEntitiesID.Length; i++) {
				if (EntityUtil.IsPeriodView(_context, task.MasterEntitiesID[i])) {
					periodId = task.MasterEntitiesID[i];
				} else {
					entityId = task.MasterEntitiesID[i];
				}
			}
			if (isPeriod) {
				return periodId;
			} else {
				return entityId;
			}
		}
		private void ShowProcess() {
			string strURL = string.Format(@"~/Modules/DataInput/DataInput/ProcessCtrl.ascx");
			WebWindowDefine form = new WebWindowDefine("进度查看", strURL, true);
			form.Height = 100;
			form.Width = 200;
			form.Resizable = true;
			_studio.Services.OpenWindow(form);
		}
		/// <summary>
		/// The authority filter is switched off and then on again before the query runs, so the
		/// query is filtered. Rows are scanned until one whose key text equals title is found; its
		/// caption is returned, or null when none matches.
		/// </summary>
		public string GetEntityCaption(EntityViewDefine entityViewDefine, bool allColumns, string title) {
			IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
			IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(_context);
			query.FilterRowByAuthority = false;
			query.QueryVersionDate = TableDefine.DateVersionForAll;
			if (allColumns) {
				IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();
				ICollection<FieldDefine> collection = controller.GetAllFieldsInTable(entityViewDefine.TableID);
				foreach (FieldDefine define in collection) {
					query.AddColumn(define);
				}
			}
			query.MasterKeys = new NameValueSet();
			query.LoadMode = EntityLoadMode.ALLOWHOLDER;
			query.FilterRowByAuthority = true;
			query.EntityView = entityViewDefine;
			IEntityTable table = query.ExecuteQuery(_context);
			if ((table != null) && (table.Count > 0)) {
				ICollection<IDataRow> allRows = table.GetAllRows();
				foreach (IDataRow row in allRows) {
					if ((row.EntityKey).ToString() == title) {
						return row.RowCaption;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 获取当前任务任务状态
		/// </summary>
		/// <param name="guid">当天任务的任务唯一标识</param>
		public String GetCurProcess(Guid guid, int taskId) {
			// Polls the job state in a loop with no pause until the job reports an error, which is
			// returned at once, or finishes. The calling thread stays busy for the whole wait.
			string result = null;
			JobState jobState;
			//获取当前任务的标识
			while (true) {
				jobState = JobStateManager.GetJobState(guid);//采集状态
				if (jobState.ErrorException != null) {
					result = jobState.ErrorException.Message;
					return result;
				}
				if (jobState.IsFinished) {
					break;
				}
			}
			if (jobState.ErrorException != null) {
				result = jobState.ErrorException.Message;
			}
			// When the finished job carries no error, the formatted gather errors of the task are
			// returned instead.
			if (string.IsNullOrEmpty(result)) {
				//先假设是统计和汇总
				result = ShowGatherError(taskId);
			}
			return result;
		}

		public string ShowGatherError(int taskId) {
            var result = Gather.GatherMgr.GetFormatedErrors(_context, taskId);
			return result;
		}

		#region 审核
		/// <summary>
		/// Keeps the option between 100 and 1000, with any value under 10 raised to 100, then
		/// multiplies the limit by 10 for each time the viewer asked for more. For example, an
		/// option of 5 gives 100, and with two requests the limit becomes 10000.
		/// </summary>
		protected int MaxErrorCount {
			get {
				_maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
				if (_maxErrorCount < 10) {
					_maxErrorCount = 100;
				}
				if (_maxErrorCount > 1000) {
					_maxErrorCount = 1000;
				}
				int inform=_studio.InfoViewer.GetRequestTimes();
				if (inform > 0) {
					int mul = _maxErrorCount;
					for (; inform > 0; inform--) {
						mul *= 10;
					}
					return mul;
				}
				return _maxErrorCount;
			}

		}
		/// <summary>
		/// Opens the result window titled for error explanations.
		/// </summary>
		public void ViewErrorExpler(string code) {
			ShowCheckResult("查看错误说明", true);
		}
		/// <summary>
		/// 弹出审核信息
		/// </summary>
		/// <param name="title"></param>
		/// <param name="isShowError"></param>
		private void ShowCheckResult(string title, bool isShowError) {

			// The URL comes from the check-result factory with all flags off and no write-back
			// button, for the current task, period and data area.
			string url = CheckFactory.GetCheckResultInstance().GetCheckResultUrl(false, false, WriteBackButtonStyle.None, false, _studio.Services.WorkingTask.ID, _studio.Services.WorkPeriod, _studio.Services.DataAreaCode);
			WebWindowDefine form = new WebWindowDefine(title, url, true);
			form.FullScreen = true;
			form.Buttons = "close";
			form.Resizable = true;
			_studio.Services.OpenWindow(form);
		}
		/// <summary>
		/// Without a default scheme the upload check is reported as an exception with no explained
		/// or unexplained errors; otherwise the real check runs.
		/// </summary>
		public void OnCheckBeforeUpload(object sender, ICheckMsg msg) {
			if (_defaultSchemeId <= 0) {
				msg.HasExplainedError = false;
				msg.HasNotExplainedError = false;
				msg.HasCanNotUploadWithExplainedError = false;
				msg.HasCheckException = true;
				msg.CheckInfo = "默认公式方案不存在，审核失败！";
			} else {
				CheckBeforeUpload(msg);
			}
		}

		/// <summary>
		/// Asking for more results reruns the button's action; the viewer's request count raises
		/// MaxErrorCount, so more errors are kept on this pass.
		/// </summary>
		public void OnGetMoreCheckInfo(object sender, GetMoreCheckInfoMsg msg) {
			if (msg==null||string.IsNullOrEmpty(msg.OperationType)) {
				return;
			}
			RunFormulas(msg.OperationType);
		}

		/// <summary>
		/// Runs a check-only Submit pass that collects every result and exports it as Excel, PDF or
		/// text; an unknown export type produces nothing. CheckAll covers all forms, and any other
		/// action uses the active form.
		/// </summary>
		private void OnExportCheckResult(object sender, ExportCheckResultMsg msg) {
			if (_studio.CurFormEditor == null || _studio.EntitySelector.EntityKeys.Count == 0) {
				return;
			}
			if (UserData.ContainsKey("IsDataSaved") && !((bool)UserData["IsDataSaved"])) {
				_studio.Services.EvalScript("jAlert('数据未保存，不允许此操作！', '系统提示', null);");
				return;
			}
			FmlButtonParam param;
			if (!_buttonClickParams.TryGetValue(msg.OperationType, out param)) {
				return;
			}
			var formId = _studio.FormSelector.ActiveFormId;
			var schemeId = param.SchemeId;

			if (param.Action == FmlButtonAction.CheckAll) {
				formId = -1;
			}
			var fmlSchemeIds = new List<int> { schemeId };
			DealFinalAccountSchemes(ref fmlSchemeIds);
			var fmlIds = formId.Equals(-1) ? null : new List<int> { formId };

			var formulaRunUtil = new FormulaRunUtil(_studio, _context) {
				IsCheckOnly = true,// 审核中只执行审核公式
				IsGettingAllCheckResult = true
			};

			formulaRunUtil.FormulaCheck(fmlSchemeIds, fmlIds, "审核结果导出", CheckJobKind.Submit, false, false, false, _isWorkFlow, _workFlowCheckOptions);
			List<string> summaryItems;
			this.OrganizeExportSummaryInfo(formulaRunUtil.CheckErrorDatas, schemeId, formId, out summaryItems);

			switch (msg.ExportType) {
				case "Excel":
					this.ExportCheckResultToExcel(formulaRunUtil.CheckErrorDatas, summaryItems);
					break;
				case "PDF":
					this.ExportCheckResultToPDF(formulaRunUtil.CheckResultStr, summaryItems);
					break;
				case "Text":
					this.ExportCheckResultToText(formulaRunUtil.CheckResultStr, summaryItems);
					break;
			}
		}

		/// <summary>
		/// Builds the header lines of the export: time, scheme title, period title, unit, form
		/// scope and per-kind counts. Null data leaves the list empty, and a period missing from
		/// the task's list prints an empty title.
		/// </summary>
		private void OrganizeExportSummaryInfo(List<CheckErrorData> checkErrorDatas, int schemeId, int formId, out List<string> summaryItems) {
			summaryItems = new List<string>();
			if (checkErrorDatas == null) {
				return;
			}

			summaryItems.Add(string.Format("审核时间：{0}", DateTime.Now.ToString(CultureInfo.InvariantCulture)));
			var formulaScheme = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaSchemeDefine(schemeId);
			summaryItems.Add(string.Format("公式方案：{0}", formulaScheme.Title));

			var periods = DataInputCommon.GetPeriodsByTask(_context, this._taskId);
			string periodTitle;
			periods.TryGetValue(_studio.Services.WorkPeriod, out periodTitle);
			summaryItems.Add(string.Format("审核时期：{0}", periodTitle));

            summaryItems.Add(string.Format("审核单位：{0}", _studio.EntitySelector.EntityTitle + "[" + base.EntityKey + "]"));
			var formStr = formId > 0 ? "表单【[" + _studio.FormSelector.ActiveFormDefine.Code + "]" + _studio.FormSelector.ActiveFormDefine.Title + "】" : "所有表单";
			summaryItems.Add(string.Format("审核{0}，包括：{1}公式、{2}公式、{3}公式", formStr, CheckSysOption.ErrorTitle, CheckSysOption.WarningTitle,CheckSysOption.PromptTitle));

			int errorCount, warningCount, hintCount;
			this.TraverseCheckErrorDatas(checkErrorDatas, out errorCount, out warningCount, out hintCount);
			summaryItems.Add(string.Format("共有{0}审核问题 {1} 条；共有{2}问题 {3} 条；共有{4}问题 {5} 条；", CheckSysOption.ErrorTitle, errorCount, CheckSysOption.WarningTitle, warningCount,CheckSysOption.PromptTitle,hintCount));
		}

		/// <summary>
		/// Counts results by kind; kinds other than failed, hint and warning are not counted.
		/// </summary>
		private void TraverseCheckErrorDatas(List<CheckErrorData> checkErrorDatas, out int errorCount, out int warningCount, out int hintCount) {
			errorCount = warningCount = hintCount = 0;

			if (checkErrorDatas == null || checkErrorDatas.Count == 0) {
				return;
			}

			foreach (var error in checkErrorDatas) {
				switch (error.Kind) {
					case FormulaCheckKind.Failed:
						errorCount++;
						break;
					case FormulaCheckKind.Hint:
						hintCount++;
						break;
					case FormulaCheckKind.Warning:
						warningCount++;
						break;
				}
			}
		}
		private void ExportCheckResultToExcel(List<CheckErrorData> checkErrorDatas, List<string> summaryItems) {
			if (checkErrorDatas == null || summaryItems == null) {
				return;
			}

			// Export files go to Data/TmpFile under the application base directory; the download
			// link is built to delete only the file afterwards.
			var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
			filePath = Path.Combine(filePath, "TmpFile");

			var checkResultExportExcel = new CheckResultExportExcel();
			checkResultExportExcel.CreateExcel(filePath, _context, checkErrorDatas, summaryItems);

			var urlInfo = new DownloadUrlInfo(Path.Combine(filePath, checkResultExportExcel.FileName), "审核结果" + checkResultExportExcel.Suffix, DeleteType.FileOnly);
			var url = _studio.Services.ResolveUrl(DownLoadConst.GetDownLoadUrl(urlInfo, HttpContext.Current));
			_studio.Services.EvalScript(string.Format("window.location='{0}';", url));
		}

		private void ExportCheckResultToPDF(string checkResultStr, List<string> summaryItems) {
			if (string.IsNullOrEmpty(checkResultStr) || summaryItems == null) {
				return;
			}

			// The text is the header lines, a blank line, then the HTML-decoded result text, so
			// encoded characters print as themselves.
			var builder = new StringBuilder();
			foreach (var item in summaryItems) {
				builder.Append(item).Append("\r\n");
			}
			builder.Append("\r\n").Append(HttpUtility.HtmlDecode(checkResultStr));

			const string fileName = "CheckResult";
			var guid = Guid.NewGuid().ToString();
			string pdfFile = fileName + guid + ".pdf";
			string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
			filePath = Path.Combine(filePath, "TmpFile");
			// A4 pages with 24-point side margins and 36-point top and bottom margins; the file
			// name carries a new guid so concurrent exports do not collide.
			var doc = new Document(PageSize.A4, 24f, 24f, 36f, 36f);
			PdfWriter.GetInstance(doc, new FileStream(filePath + "/" + pdfFile, FileMode.Create));
			doc.Open();

			var appData = Environment.GetEnvironmentVariable("windir");
			// The font is the second face of the simsun collection in the Windows fonts folder,
			// located through the windir variable; Identity-H encoding lets the PDF show CJK text.
			string ttfFile = appData + "\\Fonts\\simsun.ttc,1";
			var bfChinsese = BaseFont.CreateFont(ttfFile, "Identity-H", false);
			var fontChinese = new Font(bfChinsese);
			doc.Add(new Paragraph(builder.ToString(), fontChinese));
			doc.Close();
			_studio.Services.EvalScript(CheckCalInfo.GetCheckResultDownloadUrl(System.Web.HttpContext.Current.Request, pdfFile, "CheckResult.pdf"));
		}


		private void ExportCheckResultToText(string checkResultStr, IEnumerable<string> summaryItems) {
			if (string.IsNullOrEmpty(checkResultStr) || summaryItems == null) {
				return;
			}

			var builder = new StringBuilder();
			foreach (var item in summaryItems) {
				builder.Append(item).Append("\r\n");
			}
			builder.Append("\r\n").Append(HttpUtility.HtmlDecode(checkResultStr));

			var fileName = "CheckResult" + Guid.NewGuid() + ".txt";
			var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
			filePath = Path.Combine(filePath, "TmpFile");
			filePath = Path.Combine(filePath, fileName);
			// File.WriteAllText writes UTF-8 without a byte-order mark.
			File.WriteAllText(filePath, builder.ToString());
			_studio.Services.EvalScript(CheckCalInfo.GetCheckResultDownloadUrl(System.Web.HttpContext.Current.Request, fileName, "CheckResult.txt"));
		}

		/// <summary>
		/// 检查后是否允许上报
		/// </summary>
		private void CheckBeforeUpload(ICheckMsg msg) {
			// A scheme list that comes with the message is changed in place, with the default
			// scheme added even if it is already there. The final-accounts rule may add more
			// schemes.
			List<int> formulaSchemeIds = msg.RunSchemeIds ?? new List<int>();
			formulaSchemeIds.Add(_defaultSchemeId);   //默认公式方案
			DealFinalAccountSchemes(ref formulaSchemeIds);
			var checkJodkind = CheckJobKind.Submit;
			// Action contexts switch to workflow mode with the message's check option. Both "must
			// succeed" flags give Submit, only the error flag gives Check, only the warning flag
			// gives Warn, and neither keeps Submit.
			if (msg.ActionContexts != null)
			{
				_isWorkFlow = true;
				_workFlowCheckOptions = msg.CheckOption;
				if (msg.ActionContexts.IsMustCheckSucceeded && msg.ActionContexts.IsMustWarnCheckSucceeded)
				{
					checkJodkind = CheckJobKind.Submit;
				}
				else if (msg.ActionContexts.IsMustCheckSucceeded && !msg.ActionContexts.IsMustWarnCheckSucceeded)
				{
					checkJodkind = CheckJobKind.Check;
				}
				else if (!msg.ActionContexts.IsMustCheckSucceeded && msg.ActionContexts.IsMustWarnCheckSucceeded)
				{
					checkJodkind = CheckJobKind.Warn;
				}
			}
			var formIds = new List<int>();
			var fls = DataInputCommon.GetCanOperFormsByActiveCond(
				_context,
				_studio.EntitySelector.EntityKeys,
				DataArea, 
				TaskId, 
				0,
				(Dictionary<String, Object>)this.FormSelectorProvider.FormHidden);
			// The forms requested by the message come first, then every form operable under the
			// active condition; duplicates are not removed.
			if (msg.FormIds != null && msg.FormIds.Count > 0) {
				formIds.AddRange(msg.FormIds);
			}
			formIds.AddRange(fls);
			var fmlCheckUtil = new FormulaRunUtil(_studio, _context);
			fmlCheckUtil.FormulaCheck(formulaSchemeIds, formIds, "数据上报前执行审核", checkJodkind, true, false, false,_isWorkFlow,_workFlowCheckOptions);

			// The outcome flags are copied from the check utility back onto the message for the
			// caller.
			msg.HasExplainedError = fmlCheckUtil.HasExplainedError;
			msg.HasNotExplainedError = fmlCheckUtil.HasNotExplainedError;
			msg.CanUploadIfExplained = fmlCheckUtil.CanUploadIfExplained;
			msg.HasCanNotUploadWithExplainedError = fmlCheckUtil.HasCanNotUploadWithExplainedError;
		}
		/// <summary>
		/// 根据上报审核级别设置审核参数
		/// </summary>
		/// <param name="param"></param>
		/// <param name="actionContexts"></param>
		private void SetCheckParam(ref FmlCheckParams param, ActionContextCollection actionContexts) {

			// Action contexts turn all three checks on; otherwise the task's submit level decides,
			// and levels not listed leave the parameters unchanged.
			if (actionContexts != null) {
				param.RunErrorCheck = true;
				param.RunInfoCheck = true;
				param.RunWarnningCheck = true;
				return;
			}
			switch (_studio.Services.WorkingTask.SubmitCheckLevel) {
				case TaskSubmitCheckLevel.NotCheck:
					param.RunErrorCheck = false;
					param.RunInfoCheck = false;
					param.RunWarnningCheck = false;
					break;
				case TaskSubmitCheckLevel.All:
					param.RunErrorCheck = true;
					param.RunInfoCheck = true;
					param.RunWarnningCheck = true;
					break;
				case TaskSubmitCheckLevel.ErrCheck_WarnCheck:
					param.RunErrorCheck = true;
					param.RunInfoCheck = false;
					param.RunWarnningCheck = true;
					break;
				case TaskSubmitCheckLevel.ErrCheck_HintCheck:
					param.RunErrorCheck = true;
					param.RunInfoCheck = false;
					param.RunWarnningCheck = false;
					break;
			}
		}
		/// <summary>
		/// 查看公式
		/// </summary>
		public void ShowRelatedFormulas(string code) {
			// Lists every formula that writes or reads the current cell in the FmlView pane,
			// followed by the matching extraction formula if there is one. All entries share one
			// explanation list holding an empty string.
			List<string> errorExplain = new List<string>();
			errorExplain.Add(string.Empty);
			if (_studio.CurFormEditor == null) {
				return;
			}
			int dataLinkId = _studio.CurFormEditor.CurrentDataLink;
			if (dataLinkId <= 0) {
				return;
			}
			RelatedFormulas result;
			FormulaDefine fmlFinaceDefine = null;
			// A lookup failure closes the pane and shows the exception message; finding nothing at
			// all shows a "no related formulas" message.
			try {
				result = _dataAssist.GetRelatedFormulas(this._taskId, _defaultSchemeId, dataLinkId);
				if (!string.IsNullOrEmpty(EfdcSysOption.EfdcHttpUrl)) {
					if (cwExtractionApi == null) {
						this.cwExtractionApi = CWExtractionInterface.Extraction.ExtractionFactory.CreateExtractionHelper();
					}
					this.cwExtractionApi.ExtractionContext = _context;
					fmlFinaceDefine = 
						cwExtractionApi.GetRelatedFormulas(
						    this._taskId, _studio.Services.WorkPeriod, 
							_studio.Services.DataAreaCode,
							_studio.EntitySelector.EntityKeys[0].ToString(), 
							_studio.FormSelector.ActiveFormDefine.ID,
							dataLinkId);
				}
			} catch (Exception ex) {
				_studio.InfoViewer.CloseView("FmlView");
				ShowMessage("相关公式查找", ex.Message);
				return;
			}
			if (result == null && fmlFinaceDefine == null) {
				_studio.InfoViewer.CloseView("FmlView");
				ShowMessage("相关公式查找", "当前单元格没有任何相关公式！");
				return;
			}

			int i = 1;
			if (result != null) {
				var fmlDefinesCtrller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
				// Negative ids are system formulas and are skipped. Numbering continues across the
				// write, read and extraction entries.
				foreach (Int32 id in result.WriteFormulaIds) {
					if (id < 0) {
						//系统公式不能查看
						continue;
					}
					var formulaDefine = fmlDefinesCtrller.QueryFormulaDefine(id);
					if (formulaDefine != null) {
						CheckErrorData fmlw = new CheckErrorData();
						fmlw.Title = string.Format("【{0}】　", i++);
						if (formulaDefine.FormID > 0) {
							var formDifine = _formController.QueryFormById(formulaDefine.FormID);
							fmlw.Title += string.Format("[{0}] {1}", formDifine.Code, formDifine.Title);
						} else {
							fmlw.Title += "（表间)";
						}
						// Labels are tested in order: an expression containing GradeWarning is
						// labelled a warning formula before the calc and check flags are
						// considered.
						if (formulaDefine.Expression.Contains("GradeWarning")) {
							fmlw.Title += " — 预警公式";
						} else if (formulaDefine.UseCalculate && formulaDefine.UseCheck) {
							fmlw.Title += " — 运算、审核公式";
						} else if (formulaDefine.UseCalculate) {
							fmlw.Title += " — 运算公式";
						} else if (formulaDefine.UseCheck) {
							fmlw.Title += " — 审核公式";
						}
						fmlw.Title += "　◆◆修改◆◆";
						fmlw.Kind = formulaDefine.CheckType;
						fmlw.Expression = formulaDefine.Code + "：" + formulaDefine.Expression;
						fmlw.Description = formulaDefine.Description;
						fmlw.ContextData = null;
						fmlw.GroupId = _dataAssist.GetFormInGroupFromCache(this._taskId, formulaDefine.FormID);
						fmlw.FormId = formulaDefine.FormID;
						fmlw.DataKeyInfo = null;
						fmlw.ErrorExplain = errorExplain;
						this._studio.InfoViewer.SendInformation(new Information("FmlView", fmlw, true));
					}
				}

				foreach (Int32 id in result.ReadFormulaIds) {
					if (id < 0) {
						//系统公式不能查看
						continue;
					}
					var formulaDefine = fmlDefinesCtrller.QueryFormulaDefine(id);
					CheckErrorData fmlw = new CheckErrorData();
					// In the read list the number is used before the null check, so a missing
					// definition leaves a gap in the numbering.
					fmlw.Title = string.Format("【{0}】　", i++);
					if (formulaDefine != null) {

						if (formulaDefine.FormID > 0) {
							var formDifine = _formController.QueryFormById(formulaDefine.FormID);
							fmlw.Title += string.Format("[{0}] {1}", formDifine.Code, formDifine.Title);
						} else {
							fmlw.Title += "（表间)";
						}
						if (formulaDefine.Expression.Contains("GradeWarning")) {
							fmlw.Title += " — 预警公式";
						} else if (formulaDefine.UseCalculate && formulaDefine.UseCheck) {
							fmlw.Title += " — 运算、审核公式";
						} else if (formulaDefine.UseCalculate) {
							fmlw.Title += " — 运算公式";
						} else if (formulaDefine.UseCheck) {
							fmlw.Title += " — 审核公式";
						}
						fmlw.Title += "　◇◇读取◇◇";
						fmlw.Kind = formulaDefine.CheckType;
						fmlw.Expression = formulaDefine.Code + "：" + formulaDefine.Expression;
						fmlw.Description = formulaDefine.Description;
						fmlw.ContextData = null;
						fmlw.ErrorExplain = errorExplain;
						fmlw.GroupId = _dataAssist.GetFormInGroupFromCache(this._taskId, formulaDefine.FormID);
						fmlw.FormId = formulaDefine.FormID;
						fmlw.DataKeyInfo = null;
						this._studio.InfoViewer.SendInformation(new Information("FmlView", fmlw, true));
					}
				}
			}

			if (fmlFinaceDefine != null) {
				CheckErrorData fmlw = new CheckErrorData();
				fmlw.Title = string.Format("【{0}】　", i++);
				fmlw.Title += string.Format("[{0}] {1}", _studio.FormSelector.ActiveFormDefine.Code, _studio.FormSelector.ActiveFormDefine.Title);
				fmlw.Title += string.Format("{0}", " — 财务公式");
				fmlw.Kind = fmlFinaceDefine.CheckType;
				fmlw.Expression = fmlFinaceDefine.Code + "：" + fmlFinaceDefine.Expression;
				fmlw.Description = fmlFinaceDefine.Description;
				fmlw.ContextData = null;
				fmlw.GroupId = _dataAssist.GetFormInGroupFromCache(this._taskId, _studio.FormSelector.ActiveFormDefine.ID);
				fmlw.FormId = _studio.FormSelector.ActiveFormDefine.ID;
				fmlw.DataKeyInfo = null;
				fmlw.ErrorExplain = errorExplain;
				this._studio.InfoViewer.SendInformation(new Information("FmlView", fmlw, true));
			}
		}
		/// <summary>
		/// Tests whether the workflow's flag set contains the error's kind; with no flags it
		/// returns false, and a kind not listed returns true. For example, options Failed|Warning
		/// with a Hint error return false.
		/// </summary>
		private bool CanUploadIfExplainedInWorkflow(FormulaCheckKind fmlCheckType) {
			if (_workFlowCheckOptions == 0)
			{
				return false;
			}
			switch (fmlCheckType) {
				case FormulaCheckKind.Failed:
					return (_workFlowCheckOptions & FormulaCheckKind.Failed) == FormulaCheckKind.Failed;
				case FormulaCheckKind.Warning:
					return (_workFlowCheckOptions & FormulaCheckKind.Warning) == FormulaCheckKind.Warning;
				case FormulaCheckKind.Hint:
					return (_workFlowCheckOptions & FormulaCheckKind.Hint) == FormulaCheckKind.Hint;
			}
			return true;
		}

		/// <summary>
		/// 显示审核写的话
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="information"></param>
		private void OnInformation(object sender, Information information) {

		}

		/// <summary>
		/// 组织审核错误说明，返回错误说明内容及带说明链接的标题
		/// </summary>
		private string[] AppendErrorExplain(IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo, string entityDimension) {
			// Returns two entries. The first is the explanation HTML: one span per explanation,
			// wrapped every 22 characters. The second is the old title followed by a link for
			// adding or editing an explanation.
			var titles = new List<string>();
			var isShowAll = CheckSysOption.IsShowAllUserErrorExplain;

			ICheckDataAccess checkerAccess = new CheckDataAccessImpl(context.Dao);
			// With no dimension values the entity key is empty; otherwise it is the value of the
			// entity dimension.
			var keyValue = entityKeyInfo.Count == 0 ? "" : entityKeyInfo[entityDimension].ToString();
			var explains = checkerAccess.GetErrorExplain(keyValue, fmlId, entityKeyInfo.ToString(), wildcardNumInfo, isShowAll);
			string titleStr = "";
			var flag = false;
			var sepError = "添加";
			int iloc = 0;
			foreach (CheckErrorExplainInfo item in explains.Values) {
				if (item != null) {
					var titleCss = "othererror";
					var actor = Default.ActorManager.findUser(1, item.UserCode);
					var title = actor == null ? "未知用户" : actor.Title;
					if (actor != null) {
						// && binds tighter than ||. The item is shown as the current user's when
						// the actor is the current user and it is the first item, or whenever not
						// every user's explanations are shown. Only the first such item gets the
						// default style.
						if (actor.Key == Context.GetRolContext(context).UserID && iloc == 0 || !isShowAll) {
							if (!flag) {
								titleCss = "defaulterror";
							}

							flag = true;
							title = "当前用户";
							sepError = "修改";
						}

					}

					string errDesc = "(" + title + ")出错说明：" + item.ErrorDesc;
					string _errorReason = "";
					if (errDesc != null) {
						// The text is cut into 22-character pieces, each HTML-encoded after a
						// break. For example, 50 characters give three pieces (22, 22, 6), and
						// exactly 44 characters give a third, empty piece, which still adds a
						// break.
						int iLen = Convert.ToInt32(errDesc.Length / 22) + 1;
						for (int i = 0; i < iLen; i++) {
							int indexstr = i * 22;
							if (indexstr > errDesc.Length) {
								break;
							}
							int substrL = 22;
							if (substrL > (errDesc.Length - indexstr)) {
								substrL = (errDesc.Length - indexstr);
							}
							string inputstr = errDesc.Substring(indexstr, substrL);
							_errorReason = _errorReason + "<br />" + HttpUtility.HtmlEncode(inputstr);
						}
					}

					titleStr = titleStr + "<br/><span usercode='" + HttpUtility.HtmlAttributeEncode(item.UserCode) + "' addtime='" + item.AddTime.ToString("yyyy-MM-dd HH:mm:ss") + "' class='" + titleCss + "' >"
					+ _errorReason + "</span>";
				}
				// iloc also counts null entries, so "first item" refers to the first position in
				// the result, not the first non-null one.
				iloc++;
			}
			// Without the user's own explanation, an empty default-style span for the login name
			// is placed first, so a current-user entry is always present.
			if (!flag) {
				titleStr = "<span usercode='" + Context.GetLoginName(context) + "' addtime='' class='defaulterror' ></span>"
				+ titleStr;
			}
			var linkTitle = sepError + (_isWarnning ? "预警" : "出错") + "说明";
			titles.Add(titleStr);
			StringBuilder errLink = new StringBuilder(oldTitle);
			errLink.Append("   ");
			// System formulas get no explanation link; the link carries the formula id, key text
			// and wildcard as attributes.
			if (!FormulaDefine.IsSystemFormula(fmlId)) {
				errLink.Append(String.Format("<span name='PopErrorExplain' style='margin-left:10px;' fmlId='{0}' entityKeyInfo='{1}' wildcardNumInfo='{2}' >",
				   fmlId, entityKeyInfo.ToString(), wildcardNumInfo)).Append(
				@"<a href='javascript:void(0);' style='text-decoration:underline; color:Blue;' >")
				.Append(HttpUtility.HtmlEncode(linkTitle)).Append("</a></span>");
			}
			titles.Add(errLink.ToString());
			return titles.ToArray();
		}

		/// <summary>
		/// Reads the first ERROR_DESC for the key, entity, formula and wildcard, with an empty
		/// wildcard matched as "0"; it returns "" when no row matches. Text values are embedded as
		/// quoted literals after quote doubling.
		/// </summary>
		private string GetErrorExplainStr(IContext context, string entityKey, int fmlId, string dataKeyInfo, string wildcard) {
			StringBuilder sql = new StringBuilder("SELECT ERROR_DESC FROM SYS_CHECK_ERROREXPLAIN ");
            sql.Append("WHERE DATAKEYINFO = '" + EscapeSqlLiteral(dataKeyInfo) + "' AND ENTITY_KEY='"
                + EscapeSqlLiteral(entityKey) + "' AND FML_ID='" + fmlId + "' AND WILDCARDNUMINFO = '"
                + (string.IsNullOrEmpty(wildcard) ? "0" : EscapeSqlLiteral(wildcard)) + "'");
			string str = null;
            IDataReader reader = null;
			using (IDaReader dr = context.Dao.ExecuteReader(sql.ToString())) {
				reader = dr;
				if (reader.Read()) {
					str = reader["ERROR_DESC"].ToString();
				} else {
					str = "";
				}
			}
			return str;
		}

		/// <summary>
		/// Doubles each single quote, so a'b becomes a''b. Null is returned as null, which the
		/// concatenation above turns into an empty string.
		/// </summary>
		private static string EscapeSqlLiteral(string value) {
			return value == null ? null : value.Replace("'", "''");
		}
		#endregion

		#region 嵌入式分析
		/// <summary>
		/// The definition is looked up once, from the form active at first access; while no form is
		/// active it stays null and is tried again on the next access.
		/// </summary>
		private FormAnalDefine FormAnalDefine {
			get {
				if (this._formAnalDefine == null) {
					FormDefine formDefine = this._studio.FormSelector.ActiveFormDefine;
					if (formDefine != null) {
						this._formAnalDefine = EmbeddedAnalUtil.GetFormAnalDefine(formDefine);
					}
				}
				return this._formAnalDefine;
			}
		}

		//嵌入式分析及时显示分析按钮
		private void UpDateAnalStateAfterFormChange(int oldFormId, int newFormId) {
			UpDateAnalState();
		}

		/// <summary>
		/// The analysis button gets the mode's caption and the visible flag when analysis is
		/// allowed; otherwise it gets the default caption and the flag is cleared.
		/// </summary>
		private void UpDateAnalState() {
			string showCaption;
			if (AllowShowAnalFunc(out showCaption)) {
				UserData["DataInputAnalVisibleState"] = true;
				_studio.ToolBar.UpdateItemTitle(ButtonNamePrefix + "AnalForm", showCaption);
			} else {
				_studio.ToolBar.UpdateItemTitle(ButtonNamePrefix + "AnalForm", "分析");
				UserData["DataInputAnalVisibleState"] = false;
			}
		}

		/// <summary>
		/// Needs entity keys, an active form, write permission on both, and a DataSourceOnly
		/// analysis mode; showCaption is filled by the mode check.
		/// </summary>
		private bool AllowShowAnalFunc(out string showCaption) {
			showCaption = null;
			if (_studio.EntitySelector.EntityKeys == null || _studio.EntitySelector.EntityKeys.Count == 0 ||
				_studio.FormSelector.ActiveFormDefine == null) {
				return false;
			}

			bool allow = DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId);
			if (allow) {
				allow = DataAuthority.CanWriteForm(_context, _studio.FormSelector.ActiveFormId);
			}
			if (allow) {
				int taskId = _studio.Services.WorkingTask.ID;
				string masterKey = DataInputCommon.GetEntityFieldKey(_context, taskId, false);
				string unitKey = _studio.EntitySelector.EntityKeys[masterKey].ToString();
				allow = EmbeddedAnalMode.DataSourceOnly == EmbeddedAnalUtil.JudgeEmbeddedAnalMode(_context, taskId,
					_studio.Services.WorkPeriod, unitKey, this.FormAnalDefine, out showCaption);
			}
			return allow;
		}

		//判断当前填报方案下是否有嵌入式分析表
		private bool HaveAnalForm() {
			// Returns true at the first form whose analysis mode is DataSourceOnly for the current
			// unit. Without entity write permission allow never becomes true, so the result is
			// false.
			IRunTimeViewController formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			IList<FormDefine> formDefines = formController.QueryAllFormDefinesByTask(_taskId);
			bool hasWritePermission = DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId);
			string showCaption = "";
			bool allow = false;
			foreach (FormDefine f in formDefines) {
				if (hasWritePermission)
					allow = DataAuthority.CanWriteForm(_context, f.ID);
				if (allow) {
					int taskId = _studio.Services.WorkingTask.ID;
					string masterKey = DataInputCommon.GetEntityFieldKey(_context, taskId, false);
					string unitKey = _studio.EntitySelector.EntityKeys[masterKey].ToString();
					FormAnalDefine analDefine = EmbeddedAnalUtil.GetFormAnalDefine(f);
					allow = EmbeddedAnalMode.DataSourceOnly == EmbeddedAnalUtil.JudgeEmbeddedAnalMode(_context, taskId,
						_studio.Services.WorkPeriod, unitKey, analDefine, out showCaption);
				}
				if (allow)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the active form's analysis on its own, with the same entity and form permission
		/// rules as a single-form calculation. It then recalculates that form with the CalcForm
		/// scheme, reloads it, and reports completion or the exception message.
		/// </summary>
		private void OnAnalForm(string name) {
			string analShowCaption = EmbeddedAnalUtil.GetEmbeddedAnalShowCaption(FormAnalDefine);
			int formId = _studio.FormSelector.ActiveFormId;
			if (!DataAuthority.CanWriteEntitys(_context, _studio.Services.DataAreaCode, _studio.EntitySelector.EntityKeys, _taskId)) {
				ShowMessage(analShowCaption, "对当前单位没有写权限，不能进行" + analShowCaption + "！");
				return;
			}
			if (_studio.Services.IsSupportWorkflow) {
				if (!_studio.Services.IsDataAdmin && (_studio.Services.CurrentWorkItem == null || !_studio.Services.CurrentWork.CanEdit)) {
					ShowMessage(analShowCaption, "对当前表单没有写权限，不能进行" + analShowCaption + "！");
					return;
				}
			} else if (!DataAuthority.CanWriteForm(_context, formId)) {
				ShowMessage(analShowCaption, "对当前表单没有写权限，不能进行" + analShowCaption + "！");
				return;
			}
			try {
				WriteAnalFormLog();
				int[] formIds = new int[] { formId };
				AnalUntilFinish(formIds);
				CalculateAfterAnalUntilFinish(formIds);
				_studio.CurFormEditor.LoadData();
				_studio.ToolBar.SetMessage(analShowCaption + "已完成！");
			} catch (Exception ex) {
				_studio.CurFormEditor.LoadData();
				_studio.ToolBar.SetMessage(ex.Message);
			}
		}

		/// <summary>
		/// Logs the run, analyses the listed forms, reloads and reports completion; any exception
		/// message goes to the toolbar.
		/// </summary>
		private void OnAnalAllForm(string name) {
			List<int> formIds = new List<int>();
			try {
				WriteAnalAllFormLog();
				AnalUntilFinish(formIds);
				_studio.CurFormEditor.LoadData();
				_studio.ToolBar.SetMessage("全部" + EmbeddedAnalUtil.GetEmbeddedAnalShowCaption(FormAnalDefine) + "已完成");
			} catch (Exception ex) {
				_studio.ToolBar.SetMessage(ex.Message);
			}
		}

		/// <summary>
		/// 尝试分析目标表单，分析成功返回 true，否则返回 false。
		/// </summary>
		/// <param name="canCalculateformIds">可被公式执行到的表单Id。</param>
		/// <returns>成功返回 true，否则返回 false。</returns>
		private bool TryAnalBeforeCalculate(IEnumerable<int> canCalculateformIds) {
			// Only forms in Combine mode are analysed before a calculation; DataSourceOnly forms
			// are left to the separate analysis button. Ids with no form definition, such as 0,
			// are skipped.
			List<int> formIdsToAnal = new List<int>(canCalculateformIds.Count());
			int taskId = _studio.Services.WorkingTask.ID;
			IRunTimeViewController formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			foreach (var formId in canCalculateformIds) {
				FormDefine formDefine = formController.QueryFormById(formId);
				if (formDefine != null) {
					FormAnalDefine analDefine = EmbeddedAnalUtil.GetFormAnalDefine(formDefine);
					string masterKey = DataInputCommon.GetEntityFieldKey(_context, taskId, false);
					string unitKey = _studio.EntitySelector.EntityKeys[masterKey].ToString();
					if (EmbeddedAnalMode.Combine == EmbeddedAnalUtil.JudgeEmbeddedAnalMode(_context, taskId, _studio.Services.WorkPeriod, unitKey, analDefine)) {
						formIdsToAnal.Add(formId);
					}
				}
			}
			return this.TryAnalUntilFinish(formIdsToAnal);
		}

		/// <summary>
		/// An empty list does nothing. Otherwise it throws when no form has a source unit or no
		/// runner has formulas, then runs the runners and waits for them all.
		/// </summary>
		private void AnalUntilFinish(IEnumerable<int> formIds) {
			if (formIds.Count() == 0) {
				return;
			}

			int taskId = _studio.Services.WorkingTask.ID;
			string period = _studio.Services.WorkPeriod;
			string dataArea = _studio.Services.DataAreaCode;
			string masterKey = DataInputCommon.GetEntityFieldKey(_context, taskId, false);
			string unitKey = _studio.EntitySelector.EntityKeys[masterKey].ToString();

			var formIdAndRunners = PrepareFormsAnal(taskId, period, dataArea, unitKey, formIds);
			if (formIdAndRunners.Count == 0) {
				throw new ExecuteException("没有可用的分析数据来源单位。");
			}
			if (!HasFormula(formIdAndRunners.Values)) {
				throw new ExecuteException("没有可执行的分析公式。");
			}
			var jobStates = RunFormsAnal(formIdAndRunners);

			WaitAndDispose(jobStates);
		}

		/// <summary>
		/// Recalculates the analysed forms with the scheme registered for the CalcForm button, with
		/// both script hooks; it does nothing when that button was never added.
		/// </summary>
		private void CalculateAfterAnalUntilFinish(IEnumerable<int> formIds) {
			FmlButtonParam param;
			if (!_buttonClickParams.TryGetValue(ButtonNamePrefix + "CalcForm", out param)) {
				return;
			}

			var fmlRunner = GetFormulaRunner();
			var fmlCalcParams = new FmlCalcParams(_taskId, param.SchemeId);
			fmlCalcParams.RunFormIds = new List<int>(formIds);
			fmlRunner.Prepare(_dataAreaCode, fmlCalcParams, (String)_studio.EntitySelector.EntityKeys["时期"]);
			if (fmlRunner.HasFormula) {
				fmlRunner.Execute(_studio.EntitySelector.EntityKeys);
				FormulaRunAfter();
			}
		}

		/// <summary>
		/// Same steps as AnalUntilFinish, but it returns false instead of throwing when nothing can
		/// run, so a calculation can continue without analysis.
		/// </summary>
		private bool TryAnalUntilFinish(IEnumerable<int> formId) {
			if (formId.Count() == 0) {
				return false;
			}

			int taskId = _studio.Services.WorkingTask.ID;
			string period = _studio.Services.WorkPeriod;
			string dataArea = _studio.Services.DataAreaCode;
			string masterKey = DataInputCommon.GetEntityFieldKey(_context, taskId, false);
			string unitKey = _studio.EntitySelector.EntityKeys[masterKey].ToString();

			var formIdAndRunners = PrepareFormsAnal(taskId, period, dataArea, unitKey, formId);
			if (!HasFormula(formIdAndRunners.Values)) {
				return false;
			}
			var jobStates = RunFormsAnal(formIdAndRunners);

			WaitAndDispose(jobStates);
			return true;
		}

		/// <summary>
		/// Forms whose preparation fails are logged and skipped, and forms without a source unit
		/// are left out of the result.
		/// </summary>
		private IDictionary<int, EmbeddedAnalRunner> PrepareFormsAnal(int taskId, string period, string dataArea, string unitKey, IEnumerable<int> formIds) {
			var formIdAndRunners = new Dictionary<int, EmbeddedAnalRunner>(formIds.Count());
			foreach (var formId in formIds) {
				try {
					var runner = new EmbeddedAnalRunner();
					runner.Prepare(_context, taskId, period, dataArea, unitKey, formId);
					if (runner.HasSourceEntity) {
						formIdAndRunners.Add(formId, runner);
					}
				} catch (Exception ex) {
					WriteAnalFormFailLog(formId, ex.Message);
				}
			}
			return formIdAndRunners;
		}

		private static bool HasFormula(IEnumerable<EmbeddedAnalRunner> runners) {
			foreach (var runner in runners) {
				if (runner.HasFormula) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Maps each started job to its runner so WaitAndDispose can dispose it; a runner whose
		/// Execute throws is logged and left out of the map.
		/// </summary>
		private Dictionary<JobState, IDisposable> RunFormsAnal(IEnumerable<KeyValuePair<int, EmbeddedAnalRunner>> formIdAndRunners) {
			var jobStatesAndResources = new Dictionary<JobState, IDisposable>(formIdAndRunners.Count());
			foreach (var entry in formIdAndRunners) {
				try {
					jobStatesAndResources.Add(entry.Value.Execute("嵌入式分析"), entry.Value);
				} catch (Exception ex) {
					WriteAnalFormFailLog(entry.Key, ex.Message);
				}
			}
			return jobStatesAndResources;
		}

		/// <summary>
		/// This polls without sleeping until every job has finished, and disposes each job's
		/// runner once its job has finished. The error of the first finished job carrying one is
		/// rethrown after all jobs have finished. Each finished job counts exactly once through the
		/// HashSet.
		/// </summary>
		private static void WaitAndDispose(Dictionary<JobState, IDisposable> jobStatesAndResources) {
			var disposedJobStates = new HashSet<JobState>();
			Exception error = null;
			// An empty map makes the two counts equal at once, so the loop never runs.
			while (disposedJobStates.Count != jobStatesAndResources.Count) {
				foreach (var stateAndRes in jobStatesAndResources) {
					var state = stateAndRes.Key;
					if (!disposedJobStates.Contains(state) && state.IsFinished) {
						disposedJobStates.Add(stateAndRes.Key);
						stateAndRes.Value.Dispose();
						if (error == null) {
							error = state.ErrorException;
						}
					}
				}
			}
			if (error != null) {
				throw error;
			}
		}

		/// <summary>
		/// Logs the start of a single-form analysis inside the current transaction, unlike the
		/// failure log, which is written outside it.
		/// </summary>
		private void WriteAnalFormLog() {
			string masterKey = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID, false);
			string logInfo = "录入分析信息：" + _studio.EntitySelector.EntityTitle + "[" + _studio.EntitySelector.EntityKeys[masterKey] +
				"], 任务-" + _studio.Services.WorkingTask.Title + "[" + _taskId + "], 时期-" + _studio.Services.WorkPeriod +
				", 表单-" + _studio.FormSelector.ActiveFormDefine.Title + "[" + _studio.FormSelector.ActiveFormDefine.Code + "]";
			LogInfo log = LogUtils.NewLogInfo(LogKind.Error, "表单分析", logInfo, Context.GetRolContext(_context).UserID,
				"数据管理", _taskId, _studio.Services.DataAreaCode);
			_context.LogInsideTransaction(log);
		}

		/// <summary>
		/// An unknown form id throws ArgumentException, and that exception escapes the catch block
		/// of the calling method. The message text names the active form and ends with the failure
		/// text.
		/// </summary>
		private void WriteAnalFormFailLog(int formId, string failMessage) {
			var formDefine = _formController.QueryFormById(formId);
			if (formDefine == null) {
				throw new ArgumentException("表单" + formId + "不存在。");
			}
			string masterKey = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID, false);
			string logInfo = "录入分析信息：" + _studio.EntitySelector.EntityTitle + "[" +
				_studio.EntitySelector.EntityKeys[masterKey] + "], 任务-" + _studio.Services.WorkingTask.Title + "[" + _taskId +
				"], 时期-" + _studio.Services.WorkPeriod + ", 表单-" + _studio.FormSelector.ActiveFormDefine.Title + "[" + _studio.FormSelector.ActiveFormDefine.Code +
				"] 失败信息：" + failMessage;
			LogInfo log = LogUtils.NewLogInfo(LogKind.SFAnal, "表单分析失败", logInfo, Context.GetRolContext(_context).UserID, "数据管理", _taskId, _studio.Services.DataAreaCode);
			_context.LogOutsideTransaction(log);
		}

		/// <summary>
		/// Logs the start of an all-forms analysis inside the current transaction.
		/// </summary>
		private void WriteAnalAllFormLog() {
			string masterKey = DataInputCommon.GetEntityFieldKey(_context, _studio.Services.WorkingTask.ID, false);
			string logInfo = "录入分析信息：" + _studio.EntitySelector.EntityTitle + "[" +
				_studio.EntitySelector.EntityKeys[masterKey] + "], 任务-" + _studio.Services.WorkingTask.Title + "[" + _taskId +
				"], 时期-" + _studio.Services.WorkPeriod + ", 表单-全部表单";
			LogInfo log = LogUtils.NewLogInfo(LogKind.Error, "表单分析", logInfo, Context.GetRolContext(_context).UserID,
				"数据管理", _taskId, _studio.Services.DataAreaCode);
			_context.LogInsideTransaction(log);
		}
		#endregion
	}
}
