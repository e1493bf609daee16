/*
 * Backs the batch-export wizard page. ExportWizardFormProvider is the page state posted back and
 * forth: step number, command name, serialized step results, selected entities and flags the page
 * reads, such as Close and CloseWindow. ExportWizardFormModel handles commands and the messages
 * each step page sends. In the normal flow it passes those messages to ExportWizardImpl step by
 * step. In default execution it keeps the steps already done, fills every later step with
 * defaults, runs the export at once and opens a progress window for the returned Guid. defaultStep
 * decides which of the two paths OnGetInfo takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Portal.Modules.DataImportExport.Common;
using CaltaFen.ROL.UI.Common.Log;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.common;
using CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep.Engine.Strings;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
	#region Form Provider

	/// <summary>
	/// 用于导出的向导ModelClass
	/// </summary>
	public class ExportWizardFormProvider : WebFromProvider, IExportWizardFormProvider
	{
		/// <summary>
		/// 当前步骤号
		/// </summary>
		public int Step { get; set; }

		/// <summary>
		/// 警告信息
		/// </summary>
		public string Warning { get; set; }

		/// <summary>
		/// 指示用户有没有修改数据
		/// </summary>
		/// <value>为真则表示修改了数据</value>
		public bool IsChanged { get; set; }

		/// <summary>
		/// 用于保存上一步骤的处理结果
		/// </summary>
		public string SaveStepInfo { get; set; }

		/// <summary>
		/// 用于保存执行完子类指定的处理步骤后的处理结果
		/// </summary>
		public string AfterGetStepInfo { get; set; }

		/// <summary>
		/// 用于保存查询后台实体对应的Url
		/// </summary>
		public string EntityViewUrl { get; set; }

		/// <summary>
		/// 保存所有向导步骤的信息
		/// </summary>
		/// <remarks>
		/// <para>
		///		从数据初始化时起，每完成一步都会保存相应的信息
		/// </para>
		/// <para>
		///		步骤的索引等于步骤的数
		///	</para>
		///	<para>索引0位置不保存任何信息</para>
		/// </remarks>
		public string[] AllStepInfo { get; set; }

		/// <summary>
		/// 保存选择实体的信息
		/// </summary>
		public string[] SelectEntity { get; set; }

		/// <summary>
		/// 保存实体对应的viewId
		/// </summary>
		public int EntityViewId { get; set; }

		/// <summary>
		/// 保存当前向导的Url
		/// </summary>
		public String CurrentUrl { get; set; }

		/// <summary>
		/// 标题数组 
		/// </summary>
		public string[] TitleArray { get; set; }

		/// <summary>
		/// 向导页对应的url
		/// </summary>
		public string optionUrl { get; set; }

		/// <summary>
		/// CloseWindow对应的属性
		/// </summary>
		public string CloseWindow { get; set; }

		/// <summary>
		/// Close对应的值
		/// </summary>
		public string Close { get; set; }

		#region CommandName对应的值

		/// <summary>
		/// GoOnDefault对应的值
		/// </summary>
		public string GoOnDefault { get; set; }

		/// <summary>
		/// ShowProcess对应的值
		/// </summary>
		public string ShowProcess { get; set; }

		/// <summary>
		/// ShowWarningAndClose对应的值
		/// </summary>
		public string ShowWarningAndClose { get; set; }

		#endregion

		/// <summary>
		/// 初始化参数
		/// </summary>
		public String[] InitArgument { get; set; }

		/// <summary>
		/// 浮动区域设置
		/// </summary>
		public Dictionary<int, FloatRegionSetting> FloatRegSettings { get; set; }

	}
	#endregion

	#region Form Model

	/// <summary>
	/// 用于数据导出的向导页面ModelClass
	/// </summary>
	[CaltaFen.ROL.UI.Model.Common.ModelAttribute]
	public partial class ExportWizardFormModel : WebForm<IExportWizardFormProvider>, CaltaFen.ROL.UI.Controls.Actions.ICommand
	{
		/// <summary>
		/// 成功完成的命令Command对应的值
		/// </summary>
		private const string SuccessFinish = "success";

		/// <summary>
		/// 模块名称
		/// </summary>
		private const string ModuleName = "数据批量导出";

		/// <summary>
		/// 内部的向导类
		/// </summary>
		private ExportWizardImpl wizardManager = null;

		/// <summary>
		/// Zero means the normal step-by-step flow. A nonzero value is the step at which the user
		/// chose default execution, and it makes OnGetInfo send replies to DefaultResponse.
		/// </summary>
		private int defaultStep;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ExportWizardFormModel(string name,Model.ScopeCode scope)
			: base(name,scope)
		{

		}
	   
		/// <summary>
		/// ModelClass的OnLoad事件响应函数，主要注册各事件函数和初始操作(第一次加载时)
		/// </summary>
		/// <param name="context"></param>
		public override void OnLoad(System.Web.HttpContext context)
		{
			//注册各个子页面发送的事件
			Register<MSGTaskSelect>(OnGetInfo);
			// Every step page's result message goes to the same handler, OnGetInfo, which routes
			// on the step number and defaultStep.
			Register<MSGSelectEntitys>(OnGetInfo);
			Register<MsgGetResult>(OnGetInfo);
			Register<MsgExportOption>(OnGetInfo);
			//注册浮动区域设置消息
			Register<MsgFloatRegionSettings>(OnGetFloatRegionSettings);

			// The wizard helper is created only when this model instance has none yet, so later
			// loads of the same instance reuse it.
			if (wizardManager == null)
			{
				wizardManager = new ExportWizardImpl(5, 1, this.Domain, "ExportWizardForm");
			}
			//初始化处理:如果是第一次加载页面
			if (!this.IsPostBack)
			{
				// Titles of the wizard pages in order. The third entry is empty, and the last two
				// are the data-check base URL and the default step-result string.
				this.Provider.InitArgument = new string[] { 
					"数据导出--任务时期选择",
                    "数据导出--实体选择",
					"",
                    "数据导出--表单选择",
                    "数据导出--导出选项",
					ResolveUrl("~/Modules/Formula/DataCheck/"), StepResult.GetDefaultValueString()
				};

				this.Provider.optionUrl = ResolveUrl("~/Modules/DataExchange/DataImportExport/");
			}
		}

		/// <summary>
		/// 浮动区域设置返回
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="msg"></param>
		private void OnGetFloatRegionSettings(object sender, MsgFloatRegionSettings msg)
		{
			this.Provider.FloatRegSettings = msg.Settings;
		}

		/// <summary>
		/// 用来实现对Next，Cancel，GoOn，ShowProcess和ShowWarningAndClose的操作
		/// </summary>
		public override void Command()
		{
			switch (this.Provider.CommandName)
			{
				case "onNext":
					// If the user changed nothing and this is not the last step, OnGetInfo(null,
					// null) just stores the default result string. Otherwise the wizard processes
					// the step and the change flag.
					if (!this.Provider.IsChanged && this.Provider.Step != this.wizardManager.MaxStep)
					{
						OnGetInfo(null, null);
						break;
					}
					this.wizardManager.DealEachStep(this.Provider.Step, this.Provider.IsChanged);
					break;
				case "OnInitNext":
					// The serialized step results are turned into a 1-based StepInfo array before
					// the next step is initialised.
					this.wizardManager.InitNextStep(this.Provider.Step, GetStepInfo(this.Provider.AllStepInfo));
					break;
				case "onDefaultExec":
					//通知切换页面时，当前子页面不要去修改SaveInfo
					this.defaultStep = this.Provider.Step;
					// Records the current step so that the reply requested by DefaultExcute is
					// filled in with defaults rather than advancing the wizard.
					this.DefaultExcute();
					break;
				case "onCancel":
					this.WriteLog(LogKind.Operation,
						"用户取消数据批量导出",
						"",
						GetUserId(this.Context),
						ModuleName);
					// Tells the page to close the wizard window after the cancel has been logged.
					this.Provider.Close = "close";
					break;
				case "ServerCheck":
					this.Provider.GoOnDefault = "true";
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 各步骤默认时所需执行过程：实体选择步骤（2）按提供器直接补完；其余步骤向该步的页面请求结果，
		/// 结果经 OnGetInfo 进入 DefaultResponse
		/// </summary>
		private void DefaultExcute()
		{
			// Step 0 has nothing to complete. Step 2 needs no page reply because the selected
			// entities are already in the provider.
			if (defaultStep == 0)
				return;
			if (defaultStep == 2)
			{
				DefaultResponse(null);
				return;
			}
			// Asks the current step page for its result. The reply arrives through a registered
			// message in OnGetInfo, which calls DefaultResponse because defaultStep is nonzero.
			this.wizardManager.GetCurrentStep(defaultStep);
			this.wizardManager.Request(defaultStep);
		}

		/// <summary>
		/// 转换旧的消息至新的结构
		/// </summary>
		/// <param name="msg"></param>
		/// <returns></returns>
		private StepInfo ChangePeriodType(MSGTaskSelect msg)
		{
			// Copies the period-step message into the dictionary form used by step slot 1. Later,
			// GetDefaultForm and GetDefaultFml read its "TaskId" entry.
			Dictionary<string, object> paramValues = new Dictionary<string, object>();
            paramValues.Add("HasPeriodTable", msg.HasPeriodTable);
            paramValues.Add("PeriodEntitySelectInfo", msg.PeriodEntitySelectInfo);
			paramValues.Add("PeriodKeyData", msg.PeriodKeyData);
			paramValues.Add("PeriodTableId", msg.PeriodTableId);
			paramValues.Add("PeriodTitle", msg.PeriodTitle);
			paramValues.Add("PeriodViewId", msg.PeriodViewId);
			paramValues.Add("TaskId", msg.TaskId);
			paramValues.Add("TaskTitle", msg.TaskTitle);
			return new StepInfo(1, paramValues);
		}

		/// <summary>
		///  开启导出线程，关闭向导窗体，打开对应的日志界面
		/// </summary>
		/// <param name="msg"></param>
		/// <remarks>
		///		用于各个子页面有检查错误之类问题时
		/// </remarks>
		private void DefaultResponse(object msg)
		{
			//补完所有向导步骤的参数
			StepInfo[] allStepInfo = new StepInfo[6];//应该包括2的
			// For each case, slots before the current step come from the results saved on the
			// client, the current slot comes from the reply or the provider, and later slots get
			// defaults. Slot 0 stays unused.
			switch (defaultStep)
			{
				case 1:
					MSGTaskSelect msgTask = msg as MSGTaskSelect;
					allStepInfo[1] = this.ChangePeriodType(msgTask);
					this.GetOtherStepInfo(defaultStep, ref allStepInfo);
					// With only the period chosen, every row of the entity view is exported, the
					// first auto-executing formula scheme is used, and all forms of the task are
					// included.
					allStepInfo[2] = this.GetDefaultEntity();
					allStepInfo[3] = this.GetDefaultFml(msgTask.TaskId);
					allStepInfo[4] = this.GetDefaultForm(allStepInfo);
					allStepInfo[5] = this.GetDefaultOption();
					break;
				case 2:
					string[] entityKeyArray = this.Provider.SelectEntity;
					List<string> entityKey = new List<string>();
					foreach (string key in entityKeyArray)
					{
						entityKey.Add(key);
					}
					Dictionary<int, List<string>> entityKeyData = new Dictionary<int, List<string>>();
					entityKeyData.Add(this.Provider.EntityViewId, entityKey);
					allStepInfo[2] = new StepInfo(2, null);
					// An empty selection stores null rather than an empty list for the view.
					if (entityKeyArray.Length == 0)
					{
						allStepInfo[2]._info = null;
					}
					else
					{
						allStepInfo[2]._info = entityKeyData;
					}
					
					this.GetOtherStepInfo(defaultStep, ref allStepInfo);
					allStepInfo[3] = this.GetDefaultFml(allStepInfo);
					allStepInfo[4] = this.GetDefaultForm(allStepInfo);
					allStepInfo[5] = this.GetDefaultOption();
					break;
				case 3:
					MsgGetResult getResult1 = (msg as MsgGetResult);
					// Only the first selected formula scheme id is kept.
					object[] formulaSchemeKey = new object[] { getResult1.IdArray[0] };
					if (msg as MsgGetResult != null)
					{
						allStepInfo[3] = new StepInfo(defaultStep, formulaSchemeKey);
					}
					this.GetOtherStepInfo(defaultStep, ref allStepInfo);
					allStepInfo[4] = this.GetDefaultForm(allStepInfo);
					allStepInfo[5] = this.GetDefaultOption();
					break;
				case 4:
					MsgGetResult getResult = (msg as MsgGetResult);
					// Every selected form id is kept, in the order the page sent them.
					object[] formDefineKey = new object[getResult.IdArray.Length];
					int index = 0;
					foreach (string i in getResult.IdArray)
					{
						formDefineKey[index++] = i;
					}
					if (msg != null)
					{
						allStepInfo[4] = new StepInfo(defaultStep, formDefineKey);
					}
					this.GetOtherStepInfo(defaultStep, ref allStepInfo);
					allStepInfo[5] = this.GetDefaultOption();
					break;
				default:
					break;
			}
			 // The log entry is written before DefaultExec runs the export.
			 WriteLog(LogKind.Info, 
				"批量导出结束", 
				"", 
				GetUserId(this.Context), 
				ModuleName);
			 // The result is either a Guid for a started export or another object, which
			 // OpenLogWindow shows through CloseWindow.
			 object exportMsg = this.wizardManager.DefaultExec(this.Provider.Step, allStepInfo, this);

			OpenLogWindow(exportMsg);
		}

		private static int GetUserId(Nep.IContext context)
		{
			Framework.ROLContext rolContext = Nep.Context.GetRolContext(context);
			return rolContext.UserID;
		}
	  
		private void WriteLog(LogKind logKind
			, string desc
			, string detail
			, int userId
			, string moduleName)
		{
			LogInfo info = LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName);
			this.Context.LogInsideTransaction(info);
		}

		/// <summary>
		/// 设置其他已经完成的step的信息
		/// </summary>
		/// <param name="step">要设置的step数（要求1&lt;Step&lt;4）</param>
		/// <remarks>
		/// <para>
		///		时期，任务和实体，公式这3种step都还存储在浏览器的客户端
		/// </para>
		/// </remarks>
		private void GetOtherStepInfo(int step,ref StepInfo[] allStepInfo)
		{
			// Copies slots 0 to step-1 from the saved results. For example, with step 4 it copies
			// slots 0, 1, 2 and 3 and leaves slot 4 to the caller. When slot 2 is among them, its
			// info is replaced with the provider's current entity selection.
			StepInfo[] oldAllStep = GetStepInfo(this.Provider.AllStepInfo);
		   
			for(int i=0;i<step;i++)
			{
				allStepInfo[i] = oldAllStep[i];
				if (i >= 2)
				{
					string[] entityKeyArray = this.Provider.SelectEntity;
					List<string> entityKey = new List<string>();
					foreach (string key in entityKeyArray)
					{
						entityKey.Add(key);
					}
					Dictionary<int, List<string>> entityKeyData = new Dictionary<int, List<string>>();
					entityKeyData.Add(this.Provider.EntityViewId, entityKey);
					if (entityKeyArray.Length == 0)
					{
						allStepInfo[2]._info = null;
					}
					else
					{
						allStepInfo[2]._info = entityKeyData;
					}
				}
			}
		}

		/// <summary>
		/// 获得实体视图对应的实体表
		/// </summary>
		/// <param name="rolContext">上下文。为了与视图查询中上下文传递问题上相隔离</param>
		/// <param name="entityViewId">实体视图的ID</param>
		/// <returns>实体表</returns>
		/// <remarks>
		/// <para>
		/// 		使用完才应Dispose，Using
		///</para>
		/// </remarks>
		public static IEntityTable GetEntityTable(Nep.IContext rolContext,int entityViewId)
		{
			// 获得任务的实体表
			IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(rolContext);
			// No styles are loaded and no master keys are set. Only rows the user is authorised to
			// see are returned, and the caller must dispose the table.
			query.LoadEntityCss = false;
			query.MasterKeys = new NameValueSet();
			query.LoadMode = EntityLoadMode.Default;
			query.FilterRowByAuthority = true;
			IDataDefinitionsManager dataDefinitionManager = DataDefinitionsManagerFactory.NewInstance();
			IEntityViewRuntimeController enitityCtrl = dataDefinitionManager.GetEntityViewRuntimeController();
			EntityViewDefine entityView = enitityCtrl.QueryEntityView(entityViewId);
			query.EntityView = entityView;
			return query.ExecuteReader(rolContext);
		}

		/// <summary>
		/// 默认返回数据实体的step3的StepInfo
		/// </summary>
		/// <returns></returns>
		private StepInfo GetDefaultEntity()
		{
			int entityViewId = this.Provider.EntityViewId;
			using (IEntityTable entityTable = GetEntityTable(this.Context, entityViewId))
			{
				// Collects the key data of every authorised row of the view, stored as slot 2
				// under the view id.
				IList<IDataRow> datarow = entityTable.GetAllRows();
				List<string> entityKeyList = new List<string>();
				for (int i = 0; i < datarow.Count; i++)
				{
					IDataRow item = datarow[i];
					entityKeyList.Add(item.EntityKeyData);
				}
				Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
				dic.Add(entityViewId, entityKeyList);
				StepInfo result = new StepInfo(2, dic);
				return result;
			}
		}

		private StepInfo GetDefaultPeriod()
		{
			Dictionary<string, object> paramValues = new Dictionary<string, object>();
			paramValues["TaskId"] = 1;
			StepInfo periodStepInfo = new StepInfo(1, paramValues);
			return periodStepInfo;
		}
		
		/// <summary>
		/// 返回表单选择部分的StepInfo
		/// </summary>
		/// <param name="allStepInfo"></param>
		/// <returns></returns>
		private StepInfo GetDefaultForm(StepInfo[] allStepInfo)
		{
			// Slot 1 must already hold the period dictionary with a "TaskId" entry. That is why
			// DefaultResponse fills slot 1 before calling this.
			Dictionary<String, Object> periodDic = allStepInfo[1]._info as Dictionary<String, Object>;
			int taskId = Convert.ToInt32(periodDic["TaskId"]);
			object[] formDefineKeys = DataCheckRunTimeAuthority.
				GetAllFormDefineIdArray(taskId, this.Context, this.Domain.Id);
			StepInfo result = new StepInfo(4, formDefineKeys);
			return result;
		}

		/// <summary>
		/// 返回公式选择部分的StepInfo
		/// </summary>
		/// <param name="allStepInfo"></param>
		/// <returns></returns>
		private StepInfo GetDefaultFml(StepInfo[] allStepInfo)
		{
			Dictionary<String, Object> periodDic = allStepInfo[1]._info as Dictionary<String, Object>;
			int taskId = Convert.ToInt32(periodDic["TaskId"]);
			return GetDefaultFml(taskId);
		}

		/// <summary>
		/// 返回公式选择部分的StepInfo
		/// </summary>
		/// <param name="taskId"></param>
		/// <returns></returns>
		private StepInfo GetDefaultFml(int taskId)
		{
			IFormulaDefinitionsManager ins = FormulaDefinitionsManagerFactory.NewInstance();
			List<FormulaSchemeDefine> fslist = ins.getDesignTimeController().GetAllFormulaSchemeDefines(taskId);
			// A task without formula schemes yields a null slot 3.
			if (fslist == null || fslist.Count == 0)
			{
                return null;
			}
			int i = 0;
			// Picks the first scheme marked AutoExecute. For example, with flags false, true, true
			// it picks index 1.
			foreach (FormulaSchemeDefine fs in fslist)
			{
				if (fs.AutoExecute)
				{
					break;
				}
				i++;
			}            
			// If no scheme is marked, a warning is set and the first scheme is used.
			if(i == fslist.Count)
			{
				this.Provider.Warning = "错误，没有默认的公式方案";
				i = 0;
			}
			object[] formulaSchemeKey = new object[] { fslist[i].ID };
			StepInfo result = new StepInfo(3, formulaSchemeKey);
			return result;
		}
	  
		/// <summary>
		/// 用默认的初始化该步的StepInfo
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// <para>
		///	包括了导出的所有信息
		/// </para>
		/// </remarks>
		private StepInfo GetDefaultOption()
		{
			// Every checkbox option defaults to true, and the file name gets a fixed default.
			Dictionary<string, bool> cbStatus = new Dictionary<string, bool>();
			cbStatus.Add("cbIsExportBG",true);
			cbStatus.Add("cbExportEmptyTable",true);
			cbStatus.Add("cbContainStyle",true);
			cbStatus.Add("cbEnumExportMean",true);
			cbStatus.Add("cbIsExportPL",true);
			Dictionary<string, string> txtStatus = new Dictionary<string, string>();
			txtStatus.Add("FileName","批量导出文件");
			// No FileType entry is added, so ExportOptionStepResult reads FileType 0 and the
			// default export is Excel2003.
			txtStatus.Add("FieldList",null);

			MsgExportOption msg = new MsgExportOption(cbStatus, txtStatus);
			StepInfo result = new StepInfo(5, msg);
			return result;
		}

		/// <summary>
		/// 进行StepInfo的装换，只是需要前5个stepInfo
		/// </summary>
		/// <param name="stepInfoString"></param>
		/// <returns></returns>
		private StepInfo[] GetStepInfo(string[] stepInfoString)
		{
			string[] stepInfoStr = stepInfoString;
			// The output is one slot longer than the input and 1-based. For example, ["a", "",
			// "c"] becomes [null, a, null, c]. Empty strings give null, and other strings go
			// through StepInfo's explicit conversion from string.
			StepInfo[] stepinfo = new StepInfo[stepInfoStr.Length + 1];
		   
			int i = 1;
			foreach(string  str in stepInfoStr)
			{
				if (String.IsNullOrEmpty(str))
				{
					stepinfo[i++] = null;
				}
				else
				{
					stepinfo[i++] = (StepInfo)str;
				}
			}
			return stepinfo;
		}
		/// <summary>
		/// 手动打开日志窗口
		/// </summary>
		/// <param name="exportMsg">打开的窗口必要的参数,对于批量导出,参数是一个Guid</param>
		private void OpenLogWindow(object exportMsg)
		{
			// A Guid means a batch export was started, so a progress window keyed by that Guid is
			// opened and the wizard page is told the export now runs in the background.
			if (exportMsg is Guid)
			{
				// 批量导出
				WindowUrlParams urlparam = new WindowUrlParams();
				urlparam.AddParams("ExportGuidUrlParam", exportMsg.ToString());
				string sourceUrl = LogWindowInfoService.GetLogInfoUrl(this.Domain.Id, "ExcelExport", urlparam);
				WebWindowDefine wind = new WebWindowDefine("", ResolveControlUrl(sourceUrl), true);
				wind.Width = 600;
				wind.Height = 470;
				wind.Buttons = "close";
				wind.Title = "批量导出进度";

				((Dictionary<string, object>)this.Domain.UserState)["CreateType"] = 0;
				this.SendMessage(new MSGWindowOpen(wind));
				this.Provider.CloseWindow = "Export To Behind";
			}
			else
			{
				// Any other result, such as a message string, is handed to the page through
				// CloseWindow as its text.
				this.Provider.CloseWindow = exportMsg.ToString();
			}
		}

		/// <summary>
		/// 响应服务器的消息
		/// </summary>
		/// <param name="msg">从子页面传来的消息</param>
		/// <remarks>
		/// <para>
		///		创建选择文件导出并开启线程
		/// </para>
		/// </remarks>
		protected void OnGetInfo(object sender, object msg)
		{
			// A null message comes from the unchanged onNext path and only resets the step result
			// to its default string.
			if (msg == null)
			{
				this.Provider.AfterGetStepInfo = StepResult.GetDefaultValueString();
				return;
			}
			//如果完成了最后一步
			if (this.Provider.Step == this.wizardManager.MaxStep)
			{
				object exportMsg = this.wizardManager.OnFinish(msg, this);

				OpenLogWindow(exportMsg);
				return;
			}
			//正常流程的处理
			if (defaultStep == 0)
			{
				// The step's reply is stored, serialized, in AfterGetStepInfo for the page to
				// save.
				StepInfo stepInfo = wizardManager.Response(msg);
				this.Provider.AfterGetStepInfo = new StepResult(stepInfo).ToString();
				//设置查询后台实体的访问地址
				if (this.Provider.Step == 1)//返回实体查询页面的处理
				{
					MSGTaskSelect tempMSG = (MSGTaskSelect)msg;
					int taskId = tempMSG.TaskId;
					(this.Domain.UserState as Dictionary<string, object>)["TaskIdForFRS"] = taskId;
					string periodKeyData = tempMSG.PeriodKeyData;
					string dataAreaCode=tempMSG.DataAreaCode;
					this.Provider.EntityViewUrl = CaltaFen.ROL.ModelDefine.CheckCal.Check.Model.ManagerForm.
						GetEntityViewUrl(taskId, 
							periodKeyData, 
							dataAreaCode,
							this.Domain.Id, 
							this.Context);
				}
			}
			else
			{
				//默认的开始处理
				this.DefaultResponse(msg);
			}
		}

	}
	   #endregion

}
