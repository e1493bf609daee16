/*
 * Drives node gathering for a UI view. Action reads a GatherCondition from Provider, fills in its
 * task definition and source data area, then dispatches by name to the gather or check job, the
 * upload, period or child-upload checks, or the error display. Inputs and outputs pass through
 * Provider under the ProviderConst keys, and most handlers report back through a ReturnObject
 * stored under ActionResult. A gather or check run stores the job id under GatherTaskId, which
 * ShowCheckError and ShowGatherError later read to fetch that job's errors, so one of those runs
 * has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.View;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.TreeCtrl;
using CaltaFen.ROL.UI.Gather;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Gather.CS
{
	// 汇总
	public partial class GatherModel : Model
	{
		public class ModelConst
		{
			public const String ModelName = "GatherNModel";
			public const String ModelType = "GatherTModel";
			public const String ActionGather = "Gather";
			public const String ActionCheck = "Check";
			public const String ActionGetCheckError = "GetCheckError";
			public const String ActionCheckUpload = "CheckTargetUploaded";
			public const String ActionGatherError = "GatherError";
			public const String ActionCheckTaskPeriod = "CheckTaskPeriod";
			public const string ActionCheckChildUpLoad = "CheckChildUpLoad";
		}
		public class ProviderConst
		{
			public const String GatherCondition = "GatherCondition";
			public const String CurTaskId = "CurTaskId";
			public const String EntityKeys = "EntityKeys";
			public const String TreeLevel = "TreeLevel";
			public const String SourceDataArea = "SourceDataArea";
			public const String TargetDataArea = "TargetDataArea";
			public const String GatherTaskId = "GatherTaskId";
			public const String GatherProcessId = "GatherProcessId";
			public const String CheckErrorCount = "CheckErrorCount";
			public const String ActionResult = "ActionResult";
			public const String CurPeriodStr = "CurPeriodStr";
		}
		/// <summary>
		/// Writes an entry log record only on the first request, not on postbacks, and outside any
		/// open transaction.
		/// </summary>
		public override void Load()
		{
			base.Load();
			if (!IsPostBack)
			{
				this.Context.LogOutsideTransaction<LogInfo>(
				LogUtils.NewLogInfo(LogKind.lk_Common1, "进入节点汇总", "用户(" + CaltaFen.Nep.Context.GetRolContext(this.Context).UserName + ")进入节点汇总功能",
				CaltaFen.Nep.Context.GetRolContext(this.Context).UserID, "节点汇总"));
			}
		}
		/// <summary>
		/// Provider must hold CurTaskId as a boxed Int32, since the cast here is direct, and
		/// SourceDataArea as a data area code; the condition object taken from Provider is changed
		/// in place.
		/// </summary>
		private void InitGatherCondition(GatherCondition condition)
		{
			Int32 taskId = (Int32)this.Provider[ProviderConst.CurTaskId];
			condition.CurTask = (GatherParamsGetter.AuthFormCtrl(this.Context).QueryTaskDefine(taskId));

			//条件的源数据区
			IRunTimDataAreaCtrlWithAuth dataAreaCtrler = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(this.Context);
			condition.SourceDataArea = (DataAreaDefine)dataAreaCtrler.QueryDataAreaByCode(
							this.Provider[ProviderConst.SourceDataArea].ToString());
		}

		/// <summary>
		/// The condition is fetched and initialized before the switch, so every action, even one
		/// that never uses it, needs GatherCondition, CurTaskId and SourceDataArea in Provider; an
		/// unknown name then does nothing more.
		/// </summary>
		public override void Action(String name)
		{
			GatherCondition condition = (GatherCondition)this.Provider[ProviderConst.GatherCondition];

			InitGatherCondition(condition);

			switch (name)
			{
				case ModelConst.ActionGather:
					Gather(condition, false);
					break;
				case ModelConst.ActionCheck:
					Gather(condition, true);
					break;
				case ModelConst.ActionGetCheckError:
					ShowCheckError();
					break;
				case ModelConst.ActionCheckUpload:
					CheckTargetUploaded(condition);
					break;
				case ModelConst.ActionGatherError:
					ShowGatherError();
					break;
                case ModelConst.ActionCheckTaskPeriod:
                    CheckTaskPeriod();
                    break;
				case ModelConst.ActionCheckChildUpLoad:
					CheckChildUpLoad();
					break;
			}
		}

		/// <summary>
		/// Unlike the other handlers, this one reports through the ErrorStr and BChildUpLoad keys
		/// instead of ActionResult, and the fifth argument is always false.
		/// </summary>
		private void CheckChildUpLoad()
		{
			string msg;
			bool result = DefaultGatherFuncBinding.CheckEntityChildUpload(Context, 
				(string)Provider[ProviderConst.SourceDataArea],
				(string)Provider[ProviderConst.CurPeriodStr], 
				(string)Provider[ProviderConst.EntityKeys], 
				false,
				(int)Provider[ProviderConst.CurTaskId],
				out msg);
			Provider["ErrorStr"] = msg;
			Provider["BChildUpLoad"] = result;
		}

		/// <summary>
		/// A closed period is signalled only by a non-empty ErrMessage; HasErr stays at its default
		/// in both cases.
		/// </summary>
		private void CheckTaskPeriod()
		{
			ReturnObject result = new ReturnObject();
			IRunTimeViewController viewCtrl =
			ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			if (!viewCtrl.IsCurrentPeriodCanWrite((int)Provider[ProviderConst.CurTaskId],
			Provider[ProviderConst.CurPeriodStr].ToString()))
			{
				result.ErrMessage = "当前任务在此时期下填报功能关闭，不能进行汇总";
				Provider[ProviderConst.ActionResult] = result;
				return;
			}
			result.ErrMessage = "";
			Provider[ProviderConst.ActionResult] = result;
		}

		private void Gather(GatherCondition condition, Boolean isCheck)
		{
			// The result is stored before any work, so every return path leaves it in Provider,
			// including the early float-setting return and the catch blocks; later changes go to
			// the same object.
			ReturnObject result = new ReturnObject();
			this.Provider[ProviderConst.ActionResult] = result;
			GatherMgr gatherMgr = new GatherMgr();
			GatherHelper gatherController = new GatherHelper(Context) { TaskId = (Int32)Provider[ProviderConst.CurTaskId] };
			Dictionary<string, FloatSetting> optDic;
			string defaultTemplet = gatherController.GetDefaultTemplet(out optDic);
			condition.FloatGatherSetting = gatherController.GetFloatSetting(defaultTemplet);
			// Invalid float-row settings stop the run before any job starts, and each error
			// becomes its own line in the message.
			List<String> errors =
			gatherController.CheckFloatSetting(condition.FloatGatherSetting.Values, condition.CurTask);
			if (errors.Count > 0)
			{
				result.HasErr = true;
				result.ErrMessage = "浮动行设置有误：\r\n" + String.Join("\r\n", errors.ToArray());
				return;
			}
			string bblx = "";
			string bblxValue = "";
			// Only a gather into the minus table passes the BBLX field with value "1"; other
			// directions pass two empty strings.
			if (condition.GatherDirection == GatherDirection.cd_GatherToMinusTable)
			{
                bblxValue = "1";
				bblx = "BBLX";
			}
			gatherController.FindDefaultEntityView(Context);
			String entityKeys = Provider[ProviderConst.EntityKeys].ToString();
			int taskId = Int32.Parse(Provider[ProviderConst.CurTaskId].ToString());
			String sourceDataArea = Provider[ProviderConst.SourceDataArea].ToString();
			int treeLevel = Int32.Parse(Provider[ProviderConst.TreeLevel].ToString());
			// isCheck selects the job: Gather runs ExecNodeGather, and Check runs ExecNodeCheck,
			// which alone also receives the tree level. The returned id and the manager's JobGuid
			// are written only after the call, so a throwing call leaves both keys as they were
			// and only sets the failure message.
			if (!isCheck)
			{
				try
				{
					Provider[ProviderConst.GatherTaskId] = gatherMgr.ExecNodeGather(Context, entityKeys, condition, bblx,bblxValue);
					Provider[ProviderConst.GatherProcessId] = gatherMgr.JobGuid.ToString();
				}
				catch (Exception ex)
				{
					result.HasErr = true;
					result.ErrMessage = "汇总失败：" + ex.Message;
				}
			}
			else
			{
				try
				{
					Provider[ProviderConst.GatherTaskId] = gatherMgr.ExecNodeCheck(Context, entityKeys, treeLevel,
						condition,bblx, bblxValue);
					Provider[ProviderConst.GatherProcessId] = gatherMgr.JobGuid.ToString();
				}
				catch (Exception ex)
				{
					result.HasErr = true;
					result.ErrMessage = "检查失败：" + ex.Message;
				}
			}
		}

		/// <summary>
		/// Runs up to two upload checks on the source data area. An uploaded target blocks the
		/// gather with a warning box. When the gather is recursive, the second check's hit asks for
		/// yes/no confirmation instead. If neither check hits, the stored result keeps HasErr
		/// false.
		/// </summary>
		public void CheckTargetUploaded(GatherCondition condition)
		{
			ReturnObject result = new ReturnObject();
			this.Provider[ProviderConst.ActionResult] = result;
			try
			{
				Int32 taskId = Int32.Parse(Provider[ProviderConst.CurTaskId].ToString());
				String sourceDataArea = Provider[ProviderConst.SourceDataArea].ToString();
				String entityKeys = Provider[ProviderConst.EntityKeys].ToString();
				bool isMinustable = condition.GatherDirection == GatherDirection.cd_GatherToMinusTable;
				// 检查单位是否上报
				Boolean b = GatherMgr.CheckEntityUploaded(Context, sourceDataArea, condition.PeriodList,
				taskId, entityKeys, false, condition.GatherFormIdList, null, isMinustable,"1");
				if (b)
				{
					result.HasErr = true;
					result.ErrMessage = "目标单位已" + StaticNames.StaticName.Upload + "，不能进行汇总！";
					result.ExtInfo = MessageBoxType.mb_Warnning;
					return;
				}
				// 检查是否递归
				if (condition.IsRecursive)
				{
					b = GatherMgr.CheckEntityUploaded(Context, sourceDataArea, condition.PeriodList,
						taskId, entityKeys, true, condition.GatherFormIdList, "", isMinustable,"1");
					if (b)
					{
						result.HasErr = true;
						result.ErrMessage = "汇总可能会改变下级单位数据，确定继续？";
						result.ExtInfo = MessageBoxType.mb_YesNo;
						return;
					}
				}
			}
			catch (Exception ex)
			{
				result.HasErr = true;
				result.ErrMessage = ex.Message;
			}
		}

		/// <summary>
		/// Only the no-error case fills the result, with a success message and CheckErrorCount set
		/// to 0; when errors exist, the default result is left as is and CheckErrorCount is not
		/// written.
		/// </summary>
		public void ShowCheckError()
		{
			ReturnObject result = new ReturnObject();
			this.Provider[ProviderConst.ActionResult] = result;

			try
			{
				Int32 taskId = Int32.Parse(Provider[ProviderConst.GatherTaskId].ToString());

				List<CheckErrorItem> errors = GatherMgr.GetErrorItem(Context, taskId);
				if (errors == null || errors.Count == 0)
				{
					result.ErrMessage = "检查无误！";
					this.Provider[ProviderConst.CheckErrorCount] = 0;
					return;
				}
			}
			catch (Exception ex)
			{
				result.HasErr = true;
				result.ErrMessage = "检查失败：" + ex.Message;
			}
		}
		/// <summary>
		/// Convert.ToInt32 accepts either a boxed number or a numeric string here. Formatted error
		/// text, when present, becomes the error message, while null or empty text leaves a result
		/// with HasErr false.
		/// </summary>
		public void ShowGatherError()
		{
			ReturnObject result = new ReturnObject();
			try
			{
				Int32 taskId = Convert.ToInt32(Provider[ProviderConst.GatherTaskId]);
				string errors = GatherMgr.GetFormatedErrors(Context, taskId);
				if (!String.IsNullOrEmpty(errors))
				{

					int gatherTaskId = int.Parse(Provider[ProviderConst.CurTaskId].ToString());
					string dataAreaCode = (Provider[ProviderConst.SourceDataArea]).ToString();
					result.HasErr = true;
					result.ErrMessage = errors;
				}
				// ActionResult is written on the normal path here. When an exception is caught,
				// the result is stored in the catch block.
				Provider[ProviderConst.ActionResult] = result;
			}
			catch (Exception ex)
			{
				result.HasErr = true;
				result.ErrMessage = ex.Message;
				Provider[ProviderConst.ActionResult] = result;
			}
		}

		/// <summary>
		/// Values run from 0 to 2; Message and Confirm are aliases sharing the values of
		/// mb_Warnning and mb_YesNo, and CheckTargetUploaded stores these in ExtInfo.
		/// </summary>
		public enum MessageBoxType
		{
			mb_Warnning,
			mb_Info,
			mb_YesNo,
			/// <summary>Message: a warning with OK only (NodeGatherCtrl's name for mb_Warnning).</summary>
			Message = mb_Warnning,
			/// <summary>Confirm: a yes/no question (NodeGatherCtrl's name for mb_YesNo).</summary>
			Confirm = mb_YesNo
		}
	}
}
