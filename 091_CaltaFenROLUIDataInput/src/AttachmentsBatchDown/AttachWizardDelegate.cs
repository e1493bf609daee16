/*
 * Supplies the wizard framework with callbacks for the batch attachment download wizard, exposed
 * as delegate-typed properties, while next/previous step numbering and the finish action are left
 * null. Step 0 yields an MSGTaskSelect holding task, period and data area. The comparer reports
 * whether that selection changed, and the reload check keys on the change flag of step 0. The
 * init-param hook turns the chosen task into query-string values on the URLs of steps 1 and 2, and
 * the step-change hook resets the loaded flags so later steps rebuild from the current selection.
 */
using System.Web;

using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using CaltaFen.ROL.DataAccess;
using System;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.DataInput.AttachmentsBatchDown
{
	/// <summary>
	/// 任务Wizard插件 (BS合一)
	/// <remarks>通过接口类实例化委托类的方法，进行调用插件机制</remarks>
	/// </summary>
	public class AttachWizardDelegate : IWizardDelegate
	{
		/// <summary>
		/// 下一步是否要重新加载委托方法
		/// </summary>
		public IsReLoadNextStep IsReloadNextStep
		{
			get
			{
				return IsReLoadNextStepAttachFun;
			}
		}

		/// <summary>
		/// 两个对象值比较的插件方法
		/// </summary>
		public ResultObjectEquals IsResultObjectEquals
		{
			get
			{
				return IsResultEqualsAttachFun;
			}
		}

		/// <summary>
		/// 更改初始化参数插件
		/// </summary>
		public ModifyInitParam ModifyInitParamFun
		{
			get
			{
				return GetAttachModifyInitParamFun;
			}
		}

        public GetNextPrevStepNum GetNextPrevStepNum
        {
            get { return null; }
        }

		/// <summary>
		/// 设置此操作向导步骤改变后所触发执行的插件方法
		/// </summary>
		public StepChangeEventFun GetSetEventChangeFun
		{
			get
			{
				return AttachStepChangeEventFun;
			}
		}

		/// <summary>
		/// 此向导完成时的执行方法
		/// </summary>
		public WizardFinish GetWizardFinishFun
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Ignores the next step number and the loaded flags: a reload happens exactly when the
		/// framework marks step 0 as changed, so the array needs at least one element.
		/// </summary>
		private bool IsReLoadNextStepAttachFun(int nextStepNum, bool[] isPrevStepChanged, bool[] isEachStepLoaded)
		{
			//对当件进行特殊处理
			//① 如果第一个步骤的状态没有变更过，则第二步骤不需要再重新加载
			//② 为什么用0？因为windowform里边只有两个step。
			return isPrevStepChanged[0];
		}

		/// <summary>
		/// Returns false when the new and old step-0 selections match on task id, period key and
		/// data area code, and true otherwise, so true here means the value differs. With no old
		/// value it returns true, and every step other than 0 is treated as different.
		/// </summary>
		private bool IsResultEqualsAttachFun(object newValue, object oldValue, int stepNum)
		{
			switch (stepNum)
			{
				case 0:
					if (oldValue == null)
						return true;

					// Both casts expect MSGTaskSelect; a value of another type becomes null and
					// the field comparison then throws.
					MSGTaskSelect mSGTaskSelect = newValue as MSGTaskSelect;
					MSGTaskSelect mSGTaskSelect_Old = oldValue as MSGTaskSelect;
					if (mSGTaskSelect.TaskId == mSGTaskSelect_Old.TaskId
						&& mSGTaskSelect.PeriodKeyData == mSGTaskSelect_Old.PeriodKeyData
						&& mSGTaskSelect.DataAreaCode == mSGTaskSelect_Old.DataAreaCode)
						return false;
					else
						return true;	
			}
			return true;
		}

		private void GetAttachModifyInitParamFun(int currentStepNum, object currentValue, object initValue, IContext rolContext)
		{
			if (currentStepNum == 0) //改变第一步Step_1的值
			{
				MSGTaskSelect mSGTaskSelect = currentValue as MSGTaskSelect; //MSGTaskSelect为Wizzard接受的数据类型
				if (mSGTaskSelect == null)
				{
					throw new NullReferenceException("第一步值有误！");
				}
					
				WizardParam wp = initValue as WizardParam;
				if (wp == null) //WizardParam为wizard的初始化参数
				{
					throw new NullReferenceException("初始化参数为null，错误！");
				}

				IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);

				//根据业务主键定位的某个任务
				CaltaFen.ROL.Definitions.TaskDefine taskDefine = runTimeViewCtl.QueryTaskDefine(mSGTaskSelect.TaskId);

				if (taskDefine == null) //为空的时候的情况可能为没有权限和没有这个任务的时候
				{
					throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在",
						Context.GetRolContext(rolContext).UserID, mSGTaskSelect.TaskId));
                }

                int buttonConfigTaskID = taskDefine.ID; //为了让批量下载也支持通过上下文识别任务

                if (rolContext == null)
                {
                    throw new NullReferenceException("rolContext 为空！");
                }

                // Step 1's URL receives the task definition's ID, looked up from the selection's
                // TaskId, together with the period, while step 2's URL receives only the task ID.
                // StepParams must therefore have at least three entries. BuildUrl is applied to
                // the current URL each time, so the values build on whatever the initial
                // parameters already hold.
                wp.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[1].CtrlUrl,
                    "TaskId", buttonConfigTaskID.ToString());
                wp.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[1].CtrlUrl,
                    "Period", mSGTaskSelect.PeriodKeyData);
                wp.StepParams[2].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[2].CtrlUrl,
                    "TaskId", buttonConfigTaskID.ToString());

                int entityViewID;
                int entityGroupID;
                // The task's default entity view and group become step 1's EntityViewId and
                // EntityGroupId, and CanChangeView is added as the string "True".
                EntityViewUtil.GetDefaultDisplayIDs(rolContext, buttonConfigTaskID, out entityViewID, out entityGroupID);
                wp.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[1].CtrlUrl, "CanChangeView",
                    true.ToString());
                wp.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[1].CtrlUrl, "EntityViewId",
                    entityViewID.ToString());
                wp.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wp.StepParams[1].CtrlUrl, "EntityGroupId",
                    entityGroupID.ToString());
            }
        }

		private void AttachStepChangeEventFun(int currenStepNum, WizardForm form)
		{
            if (currenStepNum == 0) //设置指定选择第一个步骤，让第二步骤总能plugin运行。
            {
                // A fresh array of the same length is built with every flag false except step 0,
                // then assigned back. For example, with three steps the result is [true, false,
                // false].
                bool[] IsEachStepLoaded = new bool[form.Provider.IsEachStepLoaded.Length];
                for (int i = 0; i < IsEachStepLoaded.Length; i++)
                {
                    IsEachStepLoaded[i] = false;
                }
                IsEachStepLoaded[0] = true;
                form.Provider.IsEachStepLoaded = IsEachStepLoaded;
            }
		}
	}
}
