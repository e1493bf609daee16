/*
 * Drives the data check wizard across its steps. GetCurrentStep maps a step number to a handler
 * and keeps it in stepManager, which later Init, Request and Response calls share, so a step's
 * handler must exist before its Request or Response. GetAllStepInfo rebuilds the step array from
 * the JSON strings held by the client wizard model's provider. OnFinish merges in the final step's
 * data and the selected entities, then passes the array to the finish handler picked by the wizard
 * model name.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

using com.miletra;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;

using com.miletra.dna.core.def;
using com.miletra.np.core.context;
 
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI;
using com.miletra.il.framework.definitions;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
	public class WizardManagerImpl : IWizardManager
	{
		private int _MaxStep;//最大步骤数
		private int _MinStep;//最小步骤

		private UI.Model.ModelDomain _currenDomain;//当前向导所属模型域
		private string _clientWizardModelName;//当前向导模型名字

		protected IStepManager stepManager;//当前步骤处理对象


		public int MaxStep
		{
			get { return _MaxStep; }
		}

		public int MinStep
		{
			get { return _MinStep; }
		}

		public WizardManagerImpl(int maxStep, int minStep, UI.Model.ModelDomain domain, string clientWizardModelName)
		{
			_MinStep = minStep;//默认从第0步开始
			_MaxStep = maxStep;//最大步骤从1开始
			_currenDomain = domain;//当前所属模型域
			_clientWizardModelName = clientWizardModelName;
		 
		}

		/// <summary>
		/// 根据传入的步骤数，实例化当前步骤处理类
		/// </summary>
		/// <param name="step"></param>
		public void GetCurrentStep(int step)
		{
			// Step 3 is the formula scheme step and step 4 the form step, matching the slots
			// FormulaStepResult and FormStepResult read; numbers outside 1 to 5 throw.
			switch (step)
			{
				case 1:
					this.stepManager = new DataCheckFirstStep(step, this._currenDomain);
					break;
				case 2:
					this.stepManager = new DataCheckSecondStep(step, this._currenDomain);
					break;
				case 3:
					 
					this.stepManager = new DataCheckFmlStep(step, this._currenDomain);
					
					break;
				case 4:  
						this.stepManager = new DataCheckFormStep(step, this._currenDomain);
						break;
				case 5:
						this.stepManager = new DataCheckOptionStep(step, this._currenDomain);
						break;
				default:

					throw new CheckCalException("超出步骤范围");
			}
		}

		/// <summary>
		/// 结束向导动作
		/// </summary>
		/// <param name="currentStepInfo">当前步骤摘要信息</param>
		/// <param name="model">当前模型</param>
		/// <returns></returns>
		public object OnFinish(object currentStepInfo, UI.Model.Common.Model model)
		{
			StepInfo[] allStepInfo;

			// A non-null payload is wrapped as the StepInfo for MaxStep and replaces that slot in
			// the rebuilt array. Without a payload, step -1 makes GetAllStepInfo keep every slot
			// as the client stored it.
			if (null != currentStepInfo)
			{
				//最后一步放进去
				StepInfo lastInfo = new StepInfo(MaxStep, currentStepInfo);
				allStepInfo = GetAllStepInfo(MaxStep, lastInfo,_currenDomain,_clientWizardModelName);
			}
			else
			{
				//最后一步的信息丢失了
				allStepInfo = GetAllStepInfo(-1, null,_currenDomain,_clientWizardModelName);
			}
 
			string[] entityArr = CheckCalInfo.GetEntitySelect(((IManagerFormProvider)this._currenDomain[this._clientWizardModelName].Provider).SelectEntity, model.Domain);
			List<string> entitys = new List<string>();
			foreach (string item in entityArr)
			{
				entitys.Add(item);
			}
			Dictionary<int, List<string>> entit = new Dictionary<int, List<string>>();
			// Keyed by the provider's entity view id, this is the Dictionary<int, List<string>>
			// shape EntityStepResult expects in slot 2.
			entit.Add(((IManagerFormProvider)this._currenDomain[this._clientWizardModelName].Provider).EntityViewId, entitys);
			    
			//只能根据前台传递过来选中实体信息确定数据过滤范围
			if (entitys.Count == 0)
			{
				// With no entities selected, step 2 is left without data. A null
				// allStepInfo[2] already carries no data and is left as it is.
				if (allStepInfo[2] != null)
					allStepInfo[2]._info = null;
			}
			else
			{
				// Slot 2 is created if missing, so the selection is passed on even when the client
				// sent nothing for step 2.
				if (allStepInfo[2] == null)
				{
					allStepInfo[2] = new StepInfo(2, null);
				}
				allStepInfo[2]._info = entit;
			}
   
		    IFinishWizard finishWizard = FinishWizardFactory.CreateFinishWizard(this._clientWizardModelName);
		    return finishWizard.DealLastStep(allStepInfo, this._currenDomain[this._clientWizardModelName].Context, model);

			 
		}

		/// <summary>
		/// 执行向导结束处理
		/// </summary>
		/// <param name="step">当前步骤</param>
		/// <param name="stepInfos">之前步骤摘要信息</param>
		public void DefaultExec(int step, StepInfo[] stepInfos,UI.Model.Common.Model model)
		{
			IFinishWizard finishWizard = FinishWizardFactory.CreateFinishWizard(this._clientWizardModelName);
			// Unlike OnFinish, this passes the array on unchanged, without merging in the final
			// step or the entity selection.
			finishWizard.DealLastStep(stepInfos, this._currenDomain[this._clientWizardModelName].Context, model);
		}

		/// <summary>
		/// 初始化当前步骤界面
		/// </summary>
		/// <param name="step">向导步骤</param>
		/// <param name="info">之前填入的信息</param>
		public void InitCurrentStep(int step, StepInfo info)
		{
			GetCurrentStep(step);
			// The handler receives the stored step data with this step's slot replaced by info.
			this.stepManager.Init(GetAllStepInfo(step, info, _currenDomain, _clientWizardModelName));
		}

		/// <summary>
		/// 将当前步骤信息投放到步骤总信息栈
		/// </summary>
		/// <param name="currentStepInfo">向导当前步骤</param>
		/// <param name="allStepInfo">步骤总信息栈</param>
		/// <returns></returns>
		public StepInfo[] SaveCurrentStep(int step, StepInfo currentStepInfo, StepInfo[] allStepInfo)
		{
			// Writes into the caller's array and returns the same instance; step must be a valid
			// index.
			allStepInfo[step] = currentStepInfo;
			return allStepInfo;
		}


		/// <summary>
		/// 如果有必要的话，初始化下一步界面
		/// </summary>
		/// <param name="nextStep">下一步</param>
		/// <param name="stepInfos">步骤摘要信息</param>
		public void InitNextStep(int nextStep, StepInfo[] stepInfos)
		{
			// A next step beyond MaxStep does nothing and leaves the current handler in place.
			// Otherwise stepManager is replaced, so later Request and Response calls go to the
			// next step's handler.
			if (nextStep <= MaxStep)
			{//判断下一步是否超出最大步骤
				GetCurrentStep(nextStep);
				this.stepManager.Init(stepInfos);
			}
		}

		/// <summary>
		/// 获取所有步骤信息
		/// </summary>
		/// <param name="step">向导处理的步骤</param>
		/// <param name="info">当前步骤信息</param>
		/// <param name="domain">模型域</param>
		/// <param name="wizardModelName">向导模型名字</param>
		/// <returns></returns>
		public static StepInfo[] GetAllStepInfo(int step, StepInfo info, UI.Model.ModelDomain domain, string wizardModelName)
		{
			string[] _info = ((IManagerFormProvider)domain[wizardModelName].Provider).AllStepInfo;
            // Slot 0 stays null and the strings fill the slots from 1 in order. With five stored
            // strings, the array has six slots and slots 1 to 5 are filled.
            StepInfo[] infos = new StepInfo[_info.Length + 1];
			int index = 1;
			foreach (string strInfo in _info)
			{
				// Empty strings give null slots. Non-empty ones go through StepInfo's implicit
				// string conversion, which deserializes the JSON.
				if (string.IsNullOrEmpty(strInfo))
				{
					infos[index++] = null;
				}
				else
				{
					//转换成具体对象
					infos[index++] = strInfo;
				}
			}
			if (step > 0)//须要考虑客户端可以只从最后一步开始，所以过滤下
                infos[step] = info;
			return infos;
		}

		/// <summary>
		/// 根据不同的步骤信息需要做一些相应的处理
		/// </summary>
		/// <param name="step">向导处理的步骤</param>
		/// <param name="isChanged">步骤已发生修改</param>
		/// <returns></returns>
		public void DealEachStep(int step, bool isChanged)
		{
			if (!isChanged) return;//步骤未发生修改
			Request(step);
		}

		public void Request(int step)
		{
			// A handler that is already set is reused, even if it was created for another step;
			// only a null stepManager is filled from step.
			if (this.stepManager == null)
			{
				GetCurrentStep(step);
			}
			this.stepManager.Request();
		}

		public StepInfo Response(Object info)
		{
			// Requires stepManager to have been set by an earlier GetCurrentStep, InitCurrentStep,
			// InitNextStep or Request call.
			return this.stepManager.Response(info);
		}
	}
}
