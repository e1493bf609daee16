/*
 * Handles the apply-to-period dialog. On first load it passes ApplyInfo from the domain's user
 * state to the client script and then removes it. The OperateConfirm command applies the subsystem
 * named by ApplyCode to each selected month of the year shown in the SubSysAndSubjectManager
 * model. It skips months before the default period of that year and collects months whose form is
 * already uploaded. It records apply state and history, alerts the result, reloads the active
 * tab's data set and closes the window. It also starts MSDRun on a background thread whenever
 * months were chosen.
 */
using System.Web;
using com.miletra.period;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Exceptions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.JavaLib;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[ModelAttribute]
	public class ApplyToPeriodModel : WebForm<IApplyToPeriodProvider>
	{
        /// <summary>
        /// Resolved once in the constructor and used in Command to look up the task definition by
        /// code.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController;

        public ApplyToPeriodModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
			: base(name, scope)
        {
            this._runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        }

		public override void OnLoad(System.Web.HttpContext context)
        {
			// ApplyInfo must be in user state before the first load, because the dictionary
			// indexer throws when the key is missing; it is removed after use.
			if (!this.IsPostBack)
			{
				string applyInfo = ((Dictionary<string, object>)base.Domain.UserState)["ApplyInfo"].ToString();
				base.Domain.AfterScript = "$.m('ApplyToPeriodModel').onInitState('" + applyInfo + "');";
				((Dictionary<string, object>)base.Domain.UserState).Remove("ApplyInfo");
			}
        }

		/// <summary>
		/// Maps the selected tab index through GetTabItemModel to a data set name; a result "X"
		/// becomes "XDataSet". It sets that data set's reload script, then appends the window-close
		/// script after any alerts already queued.
		/// </summary>
		private void RefreshTableData()
		{
			int selectedIndex = ((Model<IWebTabProvider>)base.Domain.FindModel<ManagerTabModel>()).Provider.SelectedIndex;
			string dataSetName = ( new CommonMethod() ).GetTabItemModel(selectedIndex) + "DataSet";
			IWebDataSetProvider provider = ((Model<IWebDataSetProvider>)base.Domain.GetModel<WebDataSet>(dataSetName)).Provider;
			((IResultScriptModelProvider)provider).EvalScript = (string)new WebDataSet.Reload();
			base.Domain.AfterScript += "$.ui.window.close('ApplyToPeriod');";
		}

        public override void Command()
        {
			if (base.Provider.CommandName == "OperateConfirm")
			{
				IContext iContext = base.Context;
				// Set before any apply work, so the finally block still starts background sync if
				// an exception occurs partway through the months.
				bool hasPeriods = false;
				string message = string.Empty;
				try
				{
					string[] periodItems = base.Provider.GetPeriodItems;
					// With no months selected, nothing is applied and only the creation message is
					// shown.
					if (periodItems != null && periodItems.Length > 0)
					{
						hasPeriods = true;
						string applyCode = ((Dictionary<string, object>)base.Domain.UserState)["ApplyCode"].ToString();
						// TaskInfo is '|'-separated; only the first field, the task code, is used,
						// e.g. "T01|x" gives "T01".
						string taskCode = ((Dictionary<string, object>)base.Domain.UserState)["TaskInfo"].ToString().Split(new char[]
						{
							'|'
						})[0];
						TaskDefine taskDefine = this._runTimeViewController.QueryTaskDefineByCode(taskCode);
						int periodYear = ((Model<ISubSysAndSubjectManagerProvider>)base.Domain.FindModel<SubSysAndSubjectManager>()).Provider.GetPeriodYear;
						string defaultPeriod = CommonMethod.GetDefaultPeriod(new PeriodWrapper(taskDefine.FromPeriod).Type);
						ApplyStateManager applyStateManager = new ApplyStateManager();
						EnumOperationHistoryManager enumOperationHistoryManager = new EnumOperationHistoryManager(base.Domain);
						ApplyManager applyManager = new ApplyManager();
						string uploadedMonths = string.Empty;
						foreach (string month in periodItems)
						{
							string period = new PeriodWrapper(periodYear, 4, int.Parse(month)).ToString();
							// Months are skipped only in the default period's own year: if that
							// period is 5, months 1–4 are skipped silently. Every month of any
							// other year is processed.
							if (new PeriodWrapper(defaultPeriod).Year != periodYear || int.Parse(month) >= new PeriodWrapper(defaultPeriod).Period)
							{
								bool isUploaded = new CommonMethod().IsFormUploaded(applyManager, iContext, applyCode, period);
								if (isUploaded)
								{
									// The check keeps a month from being listed twice if
									// periodItems repeats it; the trailing '、' is trimmed when the
									// message is built.
									if (!uploadedMonths.Split(new char[]
									{
										'、'
									}).ToList<string>().Contains(month))
									{
										uploadedMonths = uploadedMonths + month + "、";
									}
								}
								else
								{
									// If ApplySubSystem returns false, no state, history or log is
									// written and the month is not reported.
									bool applied = applyManager.ApplySubSystem(iContext, applyCode, period);
									if (applied)
									{
										enumOperationHistoryManager.InsertEnumItem(MSDOperateType.Apply, applyCode, period, ApplyKind.SubSystem);
										// A new state row is added with an Add history entry; an
										// existing one is set to applied with an Edit entry.
										if (!applyStateManager.IsApplyStateExist(applyCode, ApplyKind.SubSystem, period))
										{
											ApplyStateDefine applyState = new ApplyStateDefine
											{
												Code = applyCode,
												ApplyKind = ApplyKind.SubSystem,
												TaskId = taskDefine.ID,
												Period = period,
												IsApplied = true
											};
											applyStateManager.AddApplyState(applyState);
											enumOperationHistoryManager.InsertApplyState(MSDOperateType.Add, applyState);
										}
										else
										{
											ApplyStateDefine applyStateDefine = applyStateManager.QueryApplyState(applyCode, ApplyKind.SubSystem, period);
											applyStateDefine.IsApplied = true;
											applyStateManager.UpdateApplyState(applyStateDefine);
											enumOperationHistoryManager.InsertApplyState(MSDOperateType.Edit, applyStateDefine);
										}
										iContext.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.子系统, "子系统应用", string.Concat(new string[]
										{
											"子系统编码：",
											applyCode,
											"/时期：",
											period
										}), CaltaFen.Nep.Context.GetRolContext(iContext).UserID, "子系统及科目管理"));
									}
								}
							}
						}
						if (string.IsNullOrEmpty(uploadedMonths))
						{
							message += "新建子系统并应用成功！<br />";
						}
						else
						{
							message = message + "当前表单在" + uploadedMonths.TrimEnd(new char[]
							{
								'、'
							}) + "月份已" + StaticName.Upload + "，应用失败！<br />";
						}
					}
					else
					{
						message += "新建子系统成功！<br />";
					}
					base.Domain.AfterScript += "$('#divApplyToPeriod').hideloadingbar();";
					this.RefreshTableData();
				}
				catch (Exception ex)
				{
					ModelDomain domain = base.Domain;
					// The finally block still appends the message alert afterwards, so a partial
					// or empty message may follow. The loading bar is not hidden and the table is
					// not refreshed on this path.
					domain.AfterScript += "jAlert('" + ex.Message + "', '系统提示', null);";
				}
				finally
				{
					if (hasPeriods)
					{
						// MSDRun receives an object array of the domain and context; it runs even
						// after an exception.
						new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(new CommonMethod().MSDRun)).Start(new object[]
						{
							base.Domain,
							iContext
						});
						if (CommonMethod.IsMsdEntity(base.Domain))
						{
							message += "枚举同步已在后台执行，可通过同步状态进行查看！<br />";
						}
					}
					ModelDomain domain = base.Domain;
					domain.AfterScript += "jAlert('" + message + "', '系统提示', null);";
				}
			}
			else
			{
				if (base.Provider.CommandName == "CloseWindow")
				{
					base.Domain.AfterScript += "jAlert('新建子系统成功！', '系统提示', null);";
					this.RefreshTableData();
				}
			}
        }
    }
}
