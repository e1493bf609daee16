/*
 * Collects the results of one automatic formula-check run for a single unit and stores them as a
 * check record. The constructor copies the run parameters and at once writes a base record through
 * PrepareBaseInfor, which yields the check id that every later error, formula and entity record
 * carries. The formula runner then calls LogCheckError for each failed check: errors are counted,
 * buffered and written in batches, and explained blocking errors are taken back off the count.
 * CheckFinished must be called once at the end; it writes the unit summary and what is left in the
 * buffers, and always signals the AutoResetEvent a caller may be waiting on.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI2.DataFilter;
using CaltaFen.ROL.BLL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.miletra.expression.common;
using System.Threading;
using CaltaFen.Nep;
using NepContext = CaltaFen.Nep.Context;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
	/// <summary>
	/// One instance serves one run for one unit, because the check id, the error counter and both
	/// buffers belong to the instance and nothing resets them between runs.
	/// </summary>
	public class AutoCheckParent : ICheckErrorProcessor
	{
		public AutoCheckParent(AutoResetEvent resetEvent, IContext context, TaskDefine task, string period
			, string areaCode, int schemeId, INameValueProvider entityKeyData, string entityTitle)
		{
            // The event is signalled only in the finally block of CheckFinished.
            this._event = resetEvent;
			Context = context;
			_dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
			_formController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			Task = task;
			Period = period;
			AreaCode = areaCode;
			SchemeId = schemeId;
			EntityKeyData = entityKeyData;
			EntityTitle = entityTitle;
			// This call has to stay last, since it reads Context, Task, Period, AreaCode and
			// SchemeId, which are assigned above.
			PrepareBaseInfor();
		}

		/// <summary>
		///     运行的表单
		/// </summary>
		public IList<int> RunForms { get; set; }

		/// <summary>
		/// Set by PrepareBaseInfor in the constructor, so the null tests in LogCheckError and
		/// CheckFinished only matter if it is cleared later.
		/// </summary>
		private ICheckDataAccess CheckDataAccess { get; set; }

		/// <summary>
		/// Errors waiting to be written. WhriteCheckErrors writes the list and then empties it, so
		/// each record is written once.
		/// </summary>
		private readonly IList<ICheckErrorInfo> _checkErrorInfors = new List<ICheckErrorInfo>();

		/// <summary>
		///     数据校验结果
		/// </summary>
		private IDictionary<int, ICheckFormulaInfo> _checkFormulaInfors = new Dictionary<int, ICheckFormulaInfo>();

		/// <summary>
		/// Assigned once from CheckDataAccess.GetCheckId and stamped on the base, error, formula
		/// and entity records, which ties them together.
		/// </summary>
		private Guid _checkId { get; set; }

		public string LastErrorMsg{get{return _lastErrorMsg;}}

		public Exception LastException{ get { return _lastException; } }

		private IContext Context { get; set; }

		/// <summary>
		/// 上报任务
		/// </summary>
		public TaskDefine Task { get; set; }

		/// <summary>
		/// 上报时期
		/// </summary>
		public string Period { get; set; }

		/// <summary>
		/// 行值
		/// </summary>
		public INameValueProvider EntityKeyData { get; set; }


		/// <summary>
		/// 上报地区
		/// </summary>
		public string AreaCode { get; set; }

		/// <summary>
		/// 方案ID
		/// </summary>
		public int SchemeId { get; set; }
		private AutoResetEvent _event;
        /// <summary>
        /// Counts the errors that still block. UploadPlugin.AutoExcuteCheck reads it after the run
        /// and treats any value above 0 as a failed check.
        /// </summary>
        public int _errorCount { get; set; }

		public string EntityTitle { get; set; }

		string _lastErrorMsg;
		int _maxErrorCount;
		/// <summary>
		/// Reads the configured limit on every access and clamps it. Worked example: a setting of 5
		/// gives 100, because values under 10 are raised to 100 rather than to 10; 5000 gives 1000;
		/// 250 stays 250.
		/// </summary>
		protected int MaxErrorCount
		{
			get
			{
				_maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
				if (_maxErrorCount < 10)
				{
					_maxErrorCount = 100;
				}
				if (_maxErrorCount > 1000)
				{
					_maxErrorCount = 1000;
				}
				return _maxErrorCount;
			}
		}

		Exception _lastException;

		IDataAssist _dataAssist;
		IRunTimeViewController _formController;

		/// <summary>
		/// Gathers the data link ids of every field the expression reads, in field order. Ids
		/// shared by several fields appear more than once.
		/// </summary>
		private List<int> GetDataLinkIDs(ICollection<int> readFieldUIDs)
		{
			var dataAssist = DefaultDataAccessProvider.NewSimpleAccess(this.Context);
			var result = new List<int>(readFieldUIDs.Count);
			foreach (var fieldId in readFieldUIDs)
			{
				var dataLinkIds = dataAssist.GetDataLinkIdsByFieldUID(fieldId);
				result.AddRange(dataLinkIds);
			}
			return result;
		}

		public void LogCheckError(IContext context, INameValueProvider currentDimValues, com.miletra.expression.nodes.CheckExpression expression,
			string errorData)
		{
			try
			{
				if (CheckDataAccess == null)
				{
                    CheckDataAccess = new CheckDataAccessImpl(context.Dao);
				}

				var formulaInfo = (FormulaInfo)expression.ExtraInfo;
				// The limit is tested before the increment, so at most MaxErrorCount errors are
				// recorded. The TooManyError thrown here is caught by this method's own catch and
				// logged, so it does not leave LogCheckError.
				if(_errorCount >= MaxErrorCount)
				{
					throw new TooManyError();
				}

				_errorCount++;

                var checkErrorData = new CheckErrorData();
                var processDatas = CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData);
                // The context text is HTML-encoded before it is stored, so markup in data values
                // is kept as text when shown on a page.
                processDatas = HttpUtility.HtmlEncode(processDatas);
				checkErrorData.Title = formulaInfo.GetErrorTitle(this._errorCount + 1);
				checkErrorData.Kind = formulaInfo.CheckKind;
				checkErrorData.Expression = formulaInfo.FmlCode + "：" + expression.Expression;
				checkErrorData.Description = expression.Description;
				checkErrorData.ContextData = processDatas;
				checkErrorData.GroupId = _dataAssist.GetFormInGroupFromCache(Task.ID, formulaInfo.FormId);
				checkErrorData.FormId = formulaInfo.FormId;
				checkErrorData.RelatedDataLinks = GetDataLinkIDs(expression.ReadFieldUIDs);
				checkErrorData.DataKeyInfo = currentDimValues;
				// The row number comes from the "序号" dimension when present. Without it,
				// RowKeyInfo becomes "_" followed by the formula id, for example "_57".
				var rowKey = currentDimValues["序号"] != null ? currentDimValues["序号"].ToString() : "";
				checkErrorData.RowKeyInfo = rowKey + "_" + formulaInfo.FmlId;
				// Form id 0 is used for formulas across forms (ReturnFormTitle gives them a fixed
				// title), so only positive ids get the form code and title appended.
				if (checkErrorData.FormId > 0)
				{
					var form = _formController.QueryFormById(checkErrorData.FormId);
					checkErrorData.Title = checkErrorData.Title + string.Format("[{0}] {1}", form.Code, form.Title);
				}

				if (CheckDataAccess != null)
				{
					var entityDimensionName = DataInputCommon.GetEntityFieldKey(context, Task.ID, false);
					// The unit key is read from EntityKeyData under the task's entity dimension,
					// not from the current dimension values, so every error of the run points to
					// the unit under check.
					var checkErrorInfo = new CheckErrorInfoImpl(Guid.NewGuid(), this._checkId, checkErrorData.DataKeyInfo.ToString(), formulaInfo.FmlId, checkErrorData.Expression
						, 0, checkErrorData.ContextData, expression.Description, EntityKeyData[entityDimensionName].ToString(), expression.WildcardValue);
					this._checkErrorInfors.Add(checkErrorInfo);
				}

				//已经检查过的保存到公式集合
				var checkFormulaInfor = new CheckFormulaInfoImpl(this._checkId, formulaInfo.FmlId, formulaInfo.FormId,
					ReturnFormTitle(formulaInfo.FormId), formulaInfo.CheckKind);
				if (!this._checkFormulaInfors.ContainsKey(checkFormulaInfor.FormulaId))
				{
					this._checkFormulaInfors.Add(checkFormulaInfor.FormulaId, checkFormulaInfor);
				}

				//判断是否有校验说明，如果有取消错误
				if (CheckDataAccess != null)
				{
					var canUpload = false;
					// canUpload is true when the task's SubmitCheckLevel lets this kind of error
					// through. A kind not listed leaves it false, so that error blocks unless it
					// is explained.
					switch (formulaInfo.CheckKind)
					{
						case FormulaCheckKind.FkTotalFormula:
							canUpload = this.Task.SubmitCheckLevel <= UploadCanCheckErrorLevel.TotalFormula;
							break;
						case FormulaCheckKind.FkCreditCheck:
							canUpload = this.Task.SubmitCheckLevel <= UploadCanCheckErrorLevel.Credit;
							break;
						case FormulaCheckKind.FkBusinessCheck:
							canUpload = this.Task.SubmitCheckLevel <= UploadCanCheckErrorLevel.Business;
							break;
					}

					if (!canUpload)
					{
						DimensionSet masterColumns = _dataAssist.GetMasterDimensionsExceptPeriod(Task.ID);
						var entitykey = currentDimValues[masterColumns[0]];
						var explainFlag = DataOptions.CanUploadIfExplained(formulaInfo.CheckKind, Task.ID);
						Dictionary<string, CheckErrorExplainInfo> explainInfos = new Dictionary<string, CheckErrorExplainInfo>();
						if (explainFlag)
						{
							explainInfos = CheckDataAccess.GetErrorExplain(Convert.ToString(entitykey), formulaInfo.FmlId,
								currentDimValues.ToString(), expression.WildcardValue,true);
						}

                        // An error is taken off the count only when it blocks, explanations are
                        // allowed for its kind, and one is found. Its record stays in the buffer
                        // and is still written.
                        if (explainInfos.Count > 0)
                        {
                            if(explainFlag)
                             this._errorCount--;
                        }

					}
				}

				//查看的错误信息是否大于30个，保存到DB
				if (_checkErrorInfors.Count > 30)
				{
					WhriteCheckErrors();
				}
			}
			catch (Exception ex)
			{
				// Every failure, including reaching the error limit, is logged with the unit title
				// and swallowed, so the runner goes on with later checks.
				Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.FormulaError,
					"蓝海总任务自动审核错误", "单位：【"+this.EntityTitle + "】;错误" + ex.Message, NepContext.GetRolContext(Context).UserID, "总任务自动" + StaticName.Upload, Task.ID, this.AreaCode));
			}
		}

		private string ReturnFormTitle(int formId)
		{
			var runViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			if (formId == 0)
			{
				return "表间公式";
			}

			return runViewController.QueryFormById(formId).Title;
		}

		/// <summary>
		///     写入错误信息
		/// </summary>
		private void WhriteCheckErrors()
		{
			CheckDataAccess.WriteCheckErrorInfo(this._checkErrorInfors);
			this._checkErrorInfors.Clear();
		}

		public void CheckFinished(IContext context)
		{
			try
			{
				if (CheckDataAccess != null)
				{
					var masterEntityKey = DataInputCommon.GetEntityFieldKey(context, this.Task.ID, false);
					// The summary records the final _errorCount, after explained errors have been
					// taken off.
					var checkEntityInfo = new CheckEntityInfoImpl(this._checkId, EntityKeyData[masterEntityKey].ToString(), EntityTitle, "", _errorCount, 0, 0);
					CheckDataAccess.WriteCheckEntityInfo(context, Task.ID, Period, this.AreaCode
						, new List<ICheckEntityInfo> { checkEntityInfo });
					// The summary is written first, then the errors left in the buffer, then one
					// entry per checked formula. The formula buffer is cleared afterwards.
					WhriteCheckErrors();
					CheckDataAccess.WriteCheckFormulaInfo(this._checkFormulaInfors.Values.ToList());
					this._checkFormulaInfors.Clear();
				}
				Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Formula,
					"蓝海总任务自动审核成功", "单位：" + EntityTitle, NepContext.GetRolContext(Context).UserID, "总任务自动" + StaticName.Upload, Task.ID, this.AreaCode));
					
			}
			catch (Exception ex)
			{
				Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.FormulaError,
					"蓝海总任务自动审核完成时错误", "单位：【" + EntityTitle + "】;错误" + ex.Message, NepContext.GetRolContext(Context).UserID, "总任务自动" + StaticName.Upload, Task.ID, this.AreaCode));
			}
			finally
			{
				// Signalled in finally, even after a failure, so a caller blocked on the event is
				// released rather than left waiting for its timeout.
				_event.Set();
			}
		}
		/// <summary>
		/// Creates the data access, takes a new check id and writes the run's base record with the
		/// scheme id and title, the user, the area, the period code and its readable title, so the
		/// record exists before any check runs.
		/// </summary>
		private void PrepareBaseInfor()
		{
            CheckDataAccess = new CheckDataAccessImpl(Context.Dao);
			_checkId = CheckDataAccess.GetCheckId();
			var formDefinitionsController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
			var formulaDefine = formDefinitionsController.QueryFormulaSchemeDefine(SchemeId);
			var period = new com.miletra.period.PeriodWrapper();
			period.parseString(Period);
			var baseinfo = new CheckBaseInfoImpl(_checkId, DateTime.Now, Task.ID, "全部审核" + DateTime.Now.ToString(), formulaDefine.ID,
				formulaDefine.Title, "", NepContext.GetRolContext(Context).UserID, AreaCode, "1/1", "", period.toTitleString(), Period, "111", formulaDefine.ID.ToString());
			CheckDataAccess.WriteCheckBaseInfo(baseinfo);
		}
	}
}
