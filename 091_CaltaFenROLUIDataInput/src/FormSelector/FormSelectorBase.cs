using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.EntitySelector;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.DataInput.MSG;
using Portal;
using Portal.API;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.JavaLib;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.UI.DataInput.FormSelector
{
	/// <summary>
	/// Holds little state of its own. Results are written into Provider, and later steps read them
	/// back from there.
	/// </summary>
	public class FormSelectorBase : Model<IFormSelectorProvider>,IFormSelector, Plugin.IFormSelector
	{
		/// <summary>
		/// Used for group and form lookups that ignore user authority. Methods that need the
		/// authority-filtered view create a DefaultDataAccessProvider controller on each call
		/// instead.
		/// </summary>
		private readonly IRunTimeViewController RunTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
		private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

		/// <summary>
		/// These four maps hold per-form display overrides keyed by the form id as a string. Each
		/// Update method adds to its map and hands the whole map to Provider, so entries for other
		/// forms are kept.
		/// </summary>
		private readonly Dictionary<string, object> _titlePrefix = new Dictionary<string, object>();
		private readonly Dictionary<string, object> _titleSuffix = new Dictionary<string, object>();
		private readonly Dictionary<string, object> _fontColor = new Dictionary<string, object>();
		private readonly Dictionary<string, object> _backgroundColor = new Dictionary<string, object>();

		/// <summary>
		/// Keeps the last known form type, so ActiveFormType still answers after FormDefine becomes
		/// null.
		/// </summary>
		private FormType _activeFormType;
		/// <summary>
		/// 打开窗体类型
		/// </summary>
		public FormType ActiveFormType {get
		{
			if (FormDefine != null)
			{
				_activeFormType = FormDefine.FormType;
			}
			return _activeFormType;
		} }

		/// <summary>
		/// Returns false when there is no PFS service or no entity selector. For a 7H entity table,
		/// with an active form that is not Attachments, every form except the task's cover form is
		/// read-only. Example: cover id 5, formId 7 gives true; formId 5 falls through to the
		/// general DataInputCommon check.
		/// </summary>
		public bool IsFormReadOnly(int formId)
		{
			var pfsService = Domain.FindModel<IPFSServices>();
			if (pfsService == null)
			{
				return false;
			}

			var model = Domain.GetProvider<IEntitySelectorProvider>("EntitySelector");
			if (model != null)
			{
                var cover = DataInputCommon.GetCoverFormInTask(model.TaskId);
                // b is true when the task has no cover form or formId is not the cover form.
                var b = (cover==null||cover.ID != formId);
                if (model.Is7HTable && ActiveFormType != FormType.Attachments)
                {
                    if (b)
                    {
                        return true;
                    }
                }
				return DataInputCommon.IsFormReadOnly(formId, Context, model.EntityTableId, model.EntityKeys, pfsService.WorkingTask.ID, pfsService.WorkPeriod, pfsService.DataAreaCode);
			}
		    return false;
		}

		/// <summary>
		/// Recomputes Provider.GroupHidden. Call it after InitFormHidden, because it reuses
		/// Provider.FormHidden when that is set.
		/// </summary>
		public void IntiGroupHidden()
		{
			GroupHidden();
		}

		public void InitFormHidden()
		{
			FormHidden();
		}

		/// <summary>
		/// Starts from the groups whose forms are all hidden, then decides whether the to-do group
		/// (key "-1000") must also be hidden. That happens when workflow is off, when no current
		/// work item has a visible form, or when the task runs as a serial, parallel or work-item
		/// flow.
		/// </summary>
		private void GroupHidden()
		{
			var model = Domain.GetProvider<IEntitySelectorProvider>("EntitySelector");
			var pfsService = Domain.GetModel<IPFSServices>("Global");
			if (model != null)
			{
                var entityKey = new NameValueSet();
                entityKey.ParseString(model.EntityKeys);
				var pfsServices = Domain.FindModel<IPFSServices>();
                var groupHidden = GetHiddenGroups(entityKey, pfsServices.DataAreaCode, pfsServices.WorkingTask.ID);
				if (pfsService.IsSupportWorkflow)
				{
					bool hasToDoWorks = false;
					// Prefers the map FormHidden stored on Provider and recomputes it only when
					// none is stored yet.
					var hiddenForms = Provider.FormHidden ?? DataInputCommon.GetHiddenForms(Context, entityKey, pfsServices.DataAreaCode, pfsServices.WorkingTask.ID);
					if( pfsService.CurrentWork!=null )
					{
						// hasToDoWorks becomes true once any work item's form id is missing from
						// the hidden map.
						foreach( var item in pfsService.CurrentWork.Works )
						{
							if(!hiddenForms.ContainsKey(item.FormId.ToString())){
								hasToDoWorks = true;
							}
						}
					}
					// 没有待办是需要隐藏待办事项
					if(!hasToDoWorks)
					{
						groupHidden.Add((-1000).ToString(), true);
					}
					if( pfsService.WorkingTask.RunOptions== TaskRunOptions.SeriaFlow 
						|| pfsService.WorkingTask.RunOptions== TaskRunOptions.ParallelFlow
						|| pfsService.WorkingTask.RunOptions== TaskRunOptions.WorkItem )
					{
						// 串行流程 并行流程 或是流转任务的情况时,第一次切换为表单菜单树，不显示待办事项
						if(!groupHidden.ContainsKey((-1000).ToString()))
						{
							groupHidden.Add((-1000).ToString(), true);
						}
						Provider.ToDoWorksGroup = null;
					}
				}
				else
				{
					groupHidden.Add((-1000).ToString(), true);
				}

				Provider.GroupHidden = groupHidden;
			}
		}

        /// <summary>
        /// Returns an empty map when the entity key is empty, the task has no root groups, or no
        /// form is hidden. Otherwise it adds each root group whose forms and nested groups are all
        /// hidden; hidden nested groups are added by IsAllFormsHidden itself.
        /// </summary>
        private Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
			var hiddenGroups = new Dictionary<string, object>();
			if (entityKey == null || entityKey.Count <= 0) return hiddenGroups;
			var formGroups = RunTimeViewControl.QueryRootGroupsByTask(taskId);
			if (formGroups == null || formGroups.Count <= 0) return hiddenGroups;
            var hiddenForms = Provider.FormHidden ?? DataInputCommon.GetHiddenForms(Context, entityKey, dataAreaCode, taskId);
			if (hiddenForms == null || hiddenForms.Count <= 0) return hiddenGroups;

			foreach (var formGroup in formGroups)
			{
                // The map is passed by ref, so hidden descendant groups land in the same map as
                // the root groups.
                if (IsAllFormsHidden(formGroup, hiddenForms, ref hiddenGroups))
				{
					hiddenGroups.Add(formGroup.ID.ToString(), true);
				}
			}

			return hiddenGroups;
		}

        /// <summary>
        /// Only checks whether a form id is a key in hiddenForms, not its stored value. Example:
        /// forms 1 and 2 with hiddenForms {1} gives counts 2 and 1, so the group is visible. A
        /// group with no forms and no child groups counts as hidden.
        /// </summary>
        private bool IsAllFormsHidden(FormGroup formGroup, Dictionary<string, object> hiddenForms, ref Dictionary<string, object> filteredFormGroups)
		{
			var formsInGroup = RunTimeViewControl.GetAllFormsInGroup(formGroup.ID);
			var hiddenFormsCount = new List<string>();
			foreach (var formDefine in formsInGroup)
			{
				if (hiddenForms.ContainsKey(formDefine.ID.ToString()))
					hiddenFormsCount.Add(formDefine.ID.ToString());
			}
			// 1.组下的表单在hiddenForms中都能找到; 2.组下的表单在hiddenForms的MAP中都隐藏(true).
			if ((formsInGroup.Count > 0 && hiddenFormsCount.Count == 0) || (formsInGroup.Count != hiddenFormsCount.Count))
			{
				// 显示菜单组
				return false;
			}
			//是全部隐藏的时候 所有查询子菜单组是否是全部隐藏的情况

            var childGroups = RunTimeViewControl.GetChildFormGroups(formGroup.ID);
            // Children are checked in order and stop at the first visible one. Children found
            // hidden before that one stay recorded in filteredFormGroups even though the parent
            // stays visible.
            foreach (var faGroup in childGroups)
            {
                if (IsAllFormsHidden(faGroup, hiddenForms, ref filteredFormGroups))
                {
                    filteredFormGroups.Add(faGroup.ID.ToString(), true);
                }
                else
                {
                    return false;
                }
            }
			return true;
		}

		/// <summary>
		/// Merges the final-accounts hidden forms into the entity's hidden forms and stores the
		/// result as Provider.FormHidden. It then counts the task's forms that the user can see and
		/// are not hidden, and records the result in UserData.
		/// </summary>
		private void FormHidden()
		{
			var model = Domain.GetProvider<IEntitySelectorProvider>("EntitySelector");
			if (model != null)
			{
                var entityKey = new NameValueSet();
                entityKey.ParseString(model.EntityKeys);
				var pfsService = Domain.FindModel<IPFSServices>();
                var hiddenForms = DataInputCommon.GetHiddenForms(Context, entityKey, pfsService.DataAreaCode, pfsService.WorkingTask.ID);
				//实现最终账的隐藏逻辑
				var formidResult2 = FinalAccountsFactory.GetServiceForFinalAccounts().GetHideFormsForFinalAccounts(Context, pfsService.WorkingTask.ID, entityKey, pfsService.DataAreaCode);
				if (formidResult2 != null)
				{
					for (int i = 0; i < formidResult2.Count; i++)
					{
						int formid = formidResult2[i];
						// The key matches the form.ID.ToString() format that the other lookups
						// use.
						string keyFormid = "" + formid;
						// Ids already present are skipped, so Add does not throw on duplicates.
						if (!(hiddenForms.ContainsKey(keyFormid)))
						{
							hiddenForms.Add(keyFormid, true);
						}
					}
				}
				Provider.FormHidden = hiddenForms;
				//获取任务下的表单
				IRunTimeViewCtlWithAuthority myRunTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
				// The authority-filtered list is used, so the count covers only forms this user
				// may open.
				IList<FormDefine> formDefineList = myRunTimeViewCtl.GetAllFormByTask(pfsService.WorkingTask.ID);
				int counnt = 0;
				if (formDefineList != null)
				{
					foreach (FormDefine form in formDefineList)
					{
						if (!(hiddenForms.ContainsKey(form.ID + "")))
						{
							counnt = ++counnt;
						}
				   }
		
				}
				// With no visible form, the entity is flagged and the user is alerted. The entity
				// title is placed escaped inside a quoted JavaScript string.
				if (counnt == 0)
				{
					pfsService.UserData["NoFormUnderEntity"] = true;
					string title = "单位【" + model.EntityTitle + "】下无表单！";
					Domain.AfterScript = Domain.AfterScript + "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(title) + "', '系统提示', null);";

				}
				else
				{
					pfsService.UserData["NoFormUnderEntity"] = false;
					// IsSingleForm is written only when at least one form is visible. When the
					// count is zero, any earlier value is left unchanged.
					pfsService.UserData["IsSingleForm"] = counnt == 1;
				}
            }
		}

		/// <summary>
		/// Works in two phases. The first sets group tab visibility and raises BeforeFormChange; a
		/// handler that throws PriorityEventCancel restores Code to OldCode and skips the second
		/// phase. The second phase sends a WorkspaceLoad message for the form type and raises
		/// AfterFormChange; any exception there is logged and not rethrown.
		/// </summary>
		public virtual void Select()
		{
			var cancel = false;
			try
			{
				var provider = (FormSelectorProvider)Provider;
				var pfsService = Domain.GetModel<IPFSServices>("Global");
				var formGroups = provider.FormGroups ?? GetFromGroupItems(pfsService.WorkingTask.ID, Context, pfsService, false);
				var currentWork = pfsService.CurrentWork;//流转任务时为空
				var options=new DataOptions(pfsService.WorkingTask.ID);
                // GetFromGroupItems always puts the to-do item first. Without the all-forms item,
                // a length of 2 means one real root group, so the group tabs are hidden. Only one
                // of GroupTabsHide or GroupTabsShow is set here; the other keeps its earlier
                // value.
                if (currentWork == null && !options.ShowAllFormGroupItem && formGroups.Length == 2)
                {
                    Provider.GroupTabsHide = true;
                }
                else
                {
                    Provider.GroupTabsShow = true;
                }

				_onBeforeFormChange.Invoke(Provider.OldCode, Provider.Code);
				// Set only after Invoke returns, so it stays false when a handler cancels. The
				// second phase runs only when this is true.
				cancel = true;
			}
			catch (PriorityEventCancel)
			{
				Provider.Code = Provider.OldCode;
			}
			if (cancel)
			{
				try
				{
					if (FormDefine != null)
					{
						WorkspaceLoad msg;
						switch (FormDefine.FormType)
						{
							case FormType.OtherForms:
							case FormType.WordForm:
								// Grid and Word forms also send a FormSelectChangeMsg with the
								// form id before the workspace message.
								msg = new WorkspaceLoad("grid");
								SendMessage(new FormSelectChangeMsg(FormDefine.ID));
								break;
							case FormType.Attachments:
								msg = new WorkspaceLoad("attachments");
								break;
							case FormType.Document:
								msg = new WorkspaceLoad("document");
								break;
							case FormType.Analysis:
								msg = new WorkspaceLoad("analysis");
								break;
							default:
								msg = new WorkspaceLoad("survey");
								break;
						}
						msg.UserData["FormId"] = Provider.Code;
						SendMessage(msg);
					}
					// Raised even when FormDefine is null, which happens when Code is 0.
					_onAfterFormChange.Invoke(Provider.OldCode, Provider.Code);
				}
				catch (Exception ex)
				{
					var formTitle=FormDefine == null ? "" : FormDefine.Title;
                    Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Exception, "选择表单'"+formTitle+"'时出错", ex.Message, Nep.Context.GetRolContext(Context).UserID, "数据录入"));
				}
			}
		}

		/// <summary>
		/// On the first, non-postback request the user's form display profile is copied into
		/// UserData. Task and entity handlers are added to the entity selector each time this
		/// method runs.
		/// </summary>
		public override void OnLoad(System.Web.HttpContext context)
		{
			base.OnInit(context);
			if (!IsPostBack)
			{
                // 初始化表单显示格式
                var options = GetFormShowFormatProfile(Context);
                if (null != options)
                {
                    var pfsServices = Domain.FindModel<IPFSServices>();
                    pfsServices.UserData["Profile_FormShowFormat"] = options;
                }
            }

			var model = Domain.FindModel<CaltaFen.ROL.UI.DataInput.Plugin.IEntitySelector>();
			model.OnTaskSelect.Add(OnTaskChangeNotify);
			model.OnEntitySelect.Add(OnEntitySelectNotify);
		}

		/// <summary>
		/// 获取策略默认表单
		/// </summary>
		/// <param name="rolContext"></param>
		/// <param name="taskId"></param>
		/// <returns></returns>
		public static string GetDefaultFormFromProfile(IContext rolContext, int taskId)
		{
			try
			{
				var profileSrv = new ProfileServices();
				var profileDef = new ProfileDef<Dictionary<string, string>>
				{
					UserID = Nep.Context.GetRolContext(rolContext).UserID,
					Section = "formmanage_DefaultForm",
					IsSerialize = true
				};
				var ret = profileSrv.QueryProfile<Dictionary<string, string>>(profileDef);
				if (ret != null && ret.Contents != null)
				{
					string formId = string.Empty;
					// TryGetValue sets formId to null when the key is missing, so the
					// IsNullOrEmpty test covers both the missing and the empty case.
					ret.Contents.TryGetValue(taskId.ToString(), out formId);
					return string.IsNullOrEmpty(formId) ? null : formId;
				}
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// 获取策略表单显示格式
		/// </summary>
		/// <param name="rolContext"></param>
		/// <returns></returns>
		public static Dictionary<string, object> GetFormShowFormatProfile(IContext rolContext)
		{
			var profileSrv = new ProfileServices();
			var showFormatProfile =
			   new ProfileDef<JsonObject>
			   {
				   UserID = Nep.Context.GetRolContext(rolContext).UserID,
				   Section = "Profile_FormShowFormat",
				   IsSerialize = true
			   };
			showFormatProfile = profileSrv.QueryProfile<JsonObject>(showFormatProfile);
			if (showFormatProfile != null)
			{
				return showFormatProfile.Contents;
			}
			return null;
		}

		private void OnEntitySelectNotify(NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
		{
			var pfsServices = Domain.GetModel<IPFSServices>("Global");

			var formGroupItem0 = new FormGroupItem
			{
				GroupId = -1000,
				Title = "待办事项",
				Forms = new FormItem[0]
			};
			this.Provider.ToDoWorksGroup = formGroupItem0;
			if (pfsServices.IsSupportWorkflow && pfsServices.CurrentWork != null)
			{
				//处理待办
				var entityDimName = DataInputCommon.GetEntityDimName(Context, pfsServices.WorkingTask.ID, false);
				string unit = allentitykeys[entityDimName].ToString();
				var workflowController = new WorkflowController();
                var taskConfig = workflowController.QueryConfigByTaskIdAndUnit(pfsServices.WorkingTask.ID, unit, pfsServices.WorkPeriod);
				 var formDefineList = new List<FormDefine>();
				// When the unit is handled as a whole, only the forms of the current work items
				// are listed. Each is looked up with authority, and one the user cannot access
				// throws. Otherwise every form of the task is listed.
				if (taskConfig.UintAsWhole == 1)
				{
					//获取formDefineList
					var irunTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
					for (int i = 0; i < pfsServices.CurrentWork.Works.Length; i++)
					{

						var formDefine = irunTimeViewCtlWithAuthority.QueryFormById(pfsServices.CurrentWork.Works[i].FormId);
						if (formDefine == null)
						{
                            throw new Exception("表单【" + pfsServices.CurrentWork.Works[i].FormId + "】没有权限");
						}
						formDefineList.Add(formDefine);
					}
				}
				else
				{
					// The explicit cast requires the returned list to be a List<FormDefine>.
					// Otherwise it throws InvalidCastException.
					formDefineList = (List<FormDefine>)ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryAllFormDefinesByTask(Domain.GetModel<IPFSServices>("Global").WorkingTask.ID);
				}
				//将formDefineList给forms赋值
				var durFormItémList = new List<FormItem>();
				for (int i = 0; i < formDefineList.Count; i++)
				{
					var form = formDefineList[i];
					var durFormItem = new FormItem();
					durFormItémList.Add(durFormItem);
					durFormItem.FormId = form.ID;
					durFormItem.Code = form.Code;
					durFormItem.Title = form.Title;
					durFormItem.SubTitle = form.SubTitle;
					durFormItem.Code = form.Code;
					durFormItem.SerialNumber = form.SerialNumber;
					durFormItem.FormType = Convert.ToInt32(form.FormType);
				}
				formGroupItem0.Forms = durFormItémList.ToArray();
			}

			InitFormHidden();
			IntiGroupHidden();
			RefreshGroupAndForm();
		}

		/// <summary>
		/// When GroupCode and Code are both 0, picks a default group and form and calls Select.
		/// Otherwise it checks the current group and form against the hidden maps and moves to the
		/// next visible one. Provider.GroupHidden and Provider.FormHidden must already be set,
		/// because both are read without null checks.
		/// </summary>
		public void RefreshGroupAndForm()
		{
			var provider = (FormSelectorProvider)Provider;
			var pfsServices = Domain.GetModel<IPFSServices>("Global");
			var formGroups = provider.FormGroups ?? GetFromGroupItems(pfsServices.WorkingTask.ID, Context, pfsServices, false);

			if (Provider.GroupCode == 0 && Provider.Code == 0)
			{
				int defaultGroupCode = 0, defaultFormCode = 0;

				var paramFormId = 0;
				var paramCanSwitchForm = true;
				// The default comes from the module's Form parameter first, then from the profile.
				// When OriginalWork is set, the default is taken from the form in the decoded work
				// info instead.
				if (string.IsNullOrEmpty(pfsServices.OriginalWork))
				{
					paramFormId = GetModuleParamForm(out paramCanSwitchForm);
					if (paramFormId > 0)
					{
                        var paramFormGroups = RunTimeViewControl.GetFormGroupsByFormId(paramFormId);
						if (paramFormGroups != null && paramFormGroups.Count>0)
                        {
                            // A form may belong to several groups; the first group returned is
                            // used.
                            defaultGroupCode = paramFormGroups[0].ID;
							defaultFormCode = paramFormId;
						}
						else
						{
							//参数表单没有对应的组 属于设置错误的情况
                            Domain.AfterScript += "jAlert('模块参数【表单】配置错误，请修改模块参数或联系管理员！', '系统提示', function(result) { if (result) window.location.href=$.DefaultPageUrl; });";
							// A Form parameter whose form has no group queues an alert that
							// redirects to the default page, and nothing is selected.
							return;
						}
					}
					else
					{
						//策略处理
						var profileFormInfo = GetDefaultFormFromProfile(Context, pfsServices.WorkingTask.ID);
						if (profileFormInfo != null)
						{
							// Example: "12&34" gives group 12 and form 34. Text without '&', or
							// with a non-numeric part, throws here.
							defaultGroupCode = int.Parse(profileFormInfo.Split('&')[0]);
							defaultFormCode = int.Parse(profileFormInfo.Split('&')[1]);
						}
					}
				}
				else
				{
					//兼容老流转任务
					var waitingWorksInfo = new WaitingWorksInfoDecoder(pfsServices.OriginalWork);
                    var formGroupList = RunTimeViewControl.GetFormGroupsByFormId(waitingWorksInfo.FormId);
					if (formGroupList != null && formGroupList.Count>0)
					{
						defaultFormCode = waitingWorksInfo.FormId;
						defaultGroupCode = formGroupList[0].ID;
					}
				}

				//菜单激活默认选中
				FormGroupItem defaultGroup = null;
				if (provider.ToDoWorksGroup != null)
				{
					if (!provider.GroupHidden.ContainsKey(provider.ToDoWorksGroup.GroupId.ToString())
						&& defaultGroupCode == provider.ToDoWorksGroup.GroupId)
					{
						defaultGroup = provider.ToDoWorksGroup;
					}
				}
				if (defaultGroup == null)
				{
					foreach (var formGroup in formGroups)
					{
						if (formGroup != null)
						{
							if (!provider.GroupHidden.ContainsKey(formGroup.GroupId.ToString())
							&& defaultGroupCode == formGroup.GroupId)
							{
								defaultGroup = formGroup;
								break;
							}
						}
					}
				}
				if (defaultGroup == null)
				{
					if (provider.ToDoWorksGroup != null)
					{
						if (!provider.GroupHidden.ContainsKey(provider.ToDoWorksGroup.GroupId.ToString()))
						{
							defaultGroup = provider.ToDoWorksGroup;
						}
					}
					if (defaultGroup == null)
					{
						foreach (var formGroup in formGroups)
						{
							if (formGroup != null)
							{
								if (!provider.GroupHidden.ContainsKey(formGroup.GroupId.ToString()))
								{
									defaultGroup = formGroup;
									break;
								}
							}
						}
					}
				}

				if (defaultGroup != null)
				{
					// The to-do group (-1000) keeps the forms set in OnEntitySelectNotify. A real
					// group has its Forms rebuilt from the authority-filtered query. When
					// formGroups came from Provider.FormGroups, this replaces Forms on that cached
					// item.
					if (defaultGroup.GroupId > 0)
					{
						//加载下层表单
						IRunTimeViewCtlWithAuthority myRunTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
						IList<FormDefine> formDefineList = myRunTimeViewCtl.GetAllFormsInGroup(defaultGroup.GroupId);
						defaultGroup.Forms = new FormItem[formDefineList.Count];
						for (int formIndex = 0; formIndex < formDefineList.Count; formIndex++)
						{
							var form = formDefineList[formIndex];
							var formItem = new FormItem();
							defaultGroup.Forms[formIndex] = formItem;
							formItem.FormId = form.ID;
							formItem.Code = form.Code;
							formItem.Title = form.Title;
							formItem.SubTitle = form.SubTitle;
							formItem.Code = form.Code;
							formItem.SerialNumber = form.SerialNumber;
							formItem.FormType = Convert.ToInt32(form.FormType);
						}
					}

					//表单激活默认选中
					FormItem defaultForm = null;
					// Prefers the default form if it is visible in the group, otherwise takes the
					// first visible form. If neither is found, no selection is made.
					foreach (var item in defaultGroup.Forms)
					{
						if (!provider.FormHidden.ContainsKey(item.FormId.ToString())
							&& defaultFormCode == item.FormId)
						{
							defaultForm = item;
							break;
						}
					}
					if (defaultForm == null)
					{
						foreach (var item in defaultGroup.Forms)
						{
							if (!provider.FormHidden.ContainsKey(item.FormId.ToString()))
							{
								defaultForm = item;
								break;
							}
						}
					}
					if (defaultForm != null)
					{
						Provider.GroupCode = defaultGroup.GroupId;
						Provider.Code = defaultForm.FormId;
						// The FormChange flag is set in UserData before Select runs.
						pfsServices.UserData["FormChange"] = true;
						Select();
						// Applied after Select, so a module-parameter form's CanSwitchForm setting
						// overrides the group tab flags that Select set.
						if (paramFormId > 0)
						{
							Provider.GroupTabsShow = paramCanSwitchForm;
							Provider.GroupTabsHide = !paramCanSwitchForm;
							Provider.FormTabsShow = paramCanSwitchForm;
							Provider.FormTabsHide = !paramCanSwitchForm;
						}
					}
				}
			}
			else
			{
				FormGroupItem newFormGroup = null;
				FormItem newForm = null;
				//第一步：处理菜单组
				if (provider.GroupHidden.ContainsKey(Provider.GroupCode.ToString()))
				{
					//菜单组整体隐藏，默认激活的新菜单组
					if (provider.ToDoWorksGroup != null)
					{
						if (!provider.GroupHidden.ContainsKey(provider.ToDoWorksGroup.GroupId.ToString()))
						{
							newFormGroup = provider.ToDoWorksGroup;
						}
					}
					if (newFormGroup == null)
					{
						foreach (var formGroup in formGroups)
						{
							if (formGroup != null)
							{
								if (!provider.GroupHidden.ContainsKey(formGroup.GroupId.ToString()))
								{
									newFormGroup = formGroup;
									break;
								}
							}
						}
					}
				}
				else
				{
					//判断菜单组在激活菜单组的范围内
					if (provider.ToDoWorksGroup != null && Provider.GroupCode == provider.ToDoWorksGroup.GroupId)
					{
						newFormGroup = provider.ToDoWorksGroup;
					}
					if (newFormGroup == null)
					{
						foreach (var formGroup in formGroups)
						{
							if (formGroup != null && Provider.GroupCode == formGroup.GroupId)
							{
								newFormGroup = formGroup;
								break;
							}
						}
					}
				}
				if (newFormGroup == null)
				{
					Provider.GroupCode = 0;
					Provider.Code = 0;
					return;
				}

				Provider.GroupCode = newFormGroup.GroupId;

				var findActiveForm = false;
				// For the to-do group, the current form must be in its own Forms list. For other
				// groups it must be among the group's forms as returned by the authority-filtered
				// query.
				switch (Provider.GroupCode)
				{
					//如果新菜单组是待办事项菜单组
					case -1000:
						findActiveForm = newFormGroup.Forms.Any(formItem => formItem.FormId == Provider.Code);
						break;
					default:
						{
							var runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
							var formDefineList = runTimeViewCtlWithAuthority.GetAllFormsInGroup(newFormGroup.GroupId, true);
							findActiveForm = formDefineList.Any(formDefine => formDefine.ID == Provider.Code);
						}
						break;
				}
				if (provider.FormHidden.ContainsKey(Provider.Code.ToString()) || !findActiveForm)
				{
					//以前的表单隐藏,第第一可见表单为新默认表单
					var previousForm = false;
					FormItem availableForm = null;
					// Walks backwards, so availableForm is always the first visible form at or
					// after index i. Example: forms A,B,C,D with current B and C hidden gives D.
					// If D is also hidden, the walk goes on past B and A is taken.
					for (int i = newFormGroup.Forms.Length - 1; i >= 0; i--)
					{
						var newformitem = newFormGroup.Forms[i];
						if (!provider.FormHidden.ContainsKey(newformitem.FormId.ToString()))
						{
							availableForm = newformitem;
						}
						if (newformitem.FormId == Provider.Code)
						{
							previousForm = true;
						}
						if (previousForm && availableForm != null)
						{
							newForm = availableForm;
							Provider.Code = newForm.FormId;
							break;
						}
					}
					// When the current form is not in the group, the first visible form of the
					// group is used. When no form is visible, Code keeps its old value.
					if (!previousForm && availableForm != null)
					{
						Provider.Code = availableForm.FormId;
					}
				}
				if (Provider.Code != 0)
				{
					//重新选中一遍表单
					Select();
				}
			}
		}

        /// <summary>
        /// Returns 0 when there is no Form parameter or its value is not numeric. A later Form
        /// entry overwrites an earlier one, even when TryParse fails and yields 0. CanSwitchForm is
        /// false only for the exact value "0".
        /// </summary>
        private int GetModuleParamForm(out bool canSwitchForm)
        {
			int result =0;
            canSwitchForm = true;

            var pfsServices = Domain.GetModel<IPFSServices>("Global");
            List<ModulePara> paras = Module.GetModuleParas(pfsServices.ModuleTabRef, pfsServices.ModuleRef);
            foreach (ModulePara para in paras)
            {
                if (para.name.Equals("Form") && para.value!=null)
                    int.TryParse(para.value, out result);
                if (para.name.Equals("CanSwitchForm") && para.value != null)
                    canSwitchForm = !para.value.Equals("0");
            }
            return result;
        }

		private void OnTaskChangeNotify(int taskid, string period, string dataareacode)
		{
			var pfsServices = Domain.GetModel<IPFSServices>("Global");

			// Rebuilds the group list for the new task. Resetting both codes makes the next
			// RefreshGroupAndForm take the default-selection path.
			var formGroups = GetFromGroupItems(taskid, Context, pfsServices, false);
			Provider.FormGroups = formGroups;
			Provider.GroupCode = 0;
			Provider.Code = 0;
		}

		private void buildFormGroup(FormGroupItem[] FormGroups)
		{
			var formsBuffer = new StringBuilder();
			var groupsBuffer = new StringBuilder();
			var tabTempValue = "-1";
			for (int i = 0; i < FormGroups.Length; i++)
			{
				var definition = FormGroups[i];
				groupsBuffer.AppendFormat("<li style='' righthidden='false' code='{0}' class='ui-state-default ui-corner-top '><a href='javascript:;'><span class=''></span><span style='' content='content'>{1}</span></a></li>", definition.GroupId, definition.Title);
				if (tabTempValue == definition.GroupId.ToString())
				{
					for (int j = 0; j < definition.Forms.Length; j++)
					{
						FormItem definition2 = definition.Forms[j];
						formsBuffer.AppendFormat("<li style='' righthidden='false' code='{0}' class='ui-state-default ui-corner-top  '><a href='javascript:;'><span class=''></span><span style='' content='content'>{1}</span></a></li>", definition2.FormId, definition2.Title);

					}
				}
			}
			Provider.FormsHTML = formsBuffer.ToString();
			Provider.GroupsHTML = groupsBuffer.ToString();
		}

        /// <summary>
        /// Returns the to-do item first, then the all-forms group when the task's DataOptions
        /// enable it and a group is returned, then one item per root group with its nested groups
        /// filled recursively.
        /// </summary>
        public FormGroupItem[] GetFromGroupItems(int taskid, IContext rolContext, IPFSServices pfsServices, bool isClient)
		{
			var formGroupItems = new List<FormGroupItem>();
            var runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
			var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

			runTimeViewController.QueryTaskDefine(taskid);
            var item = new FormGroupItem
            {
                GroupId = -1000,
                Title = "待办事项",
                Forms = new FormItem[0]
            };
            formGroupItems.Add(item);
            FormGroup formGroup=null;
			var dataOption=new DataOptions(taskid);
			if (dataOption.ShowAllFormGroupItem)
			{
                formGroup = runTimeViewCtlWithAuthority.GetFormGroupByTask(taskid);
			}

			if (formGroup != null)
			{
				var formGroupItem = new FormGroupItem();
				formGroupItems.Add(formGroupItem);
				formGroupItem.GroupId = formGroup.ID;
				formGroupItem.Title = formGroup.Title;

				var formDefineList = runTimeViewCtlWithAuthority.GetAllFormByTask(taskid);
				formGroupItem.Forms = new FormItem[formDefineList.Count];
				for (int i = 0; i < formDefineList.Count; i++)
				{
					var form = formDefineList[i];
					var formItem = new FormItem();
					formGroupItem.Forms[i] = formItem;
					formItem.FormId = form.ID;
					formItem.Code = form.Code;
					formItem.Title = form.Title;
					formItem.SubTitle = form.SubTitle;
					formItem.Code = form.Code;
					formItem.SerialNumber = form.SerialNumber;
					formItem.FormType = Convert.ToInt32( form.FormType);
				}
			}

            var rootformGroups = runTimeViewCtlWithAuthority.GetRootFormGroupsByTask(taskid);

			foreach (FormGroup formGroup1 in rootformGroups)
			{
				var groupItem = new FormGroupItem();
                InitFormGroup(groupItem, formGroup1, runTimeViewCtlWithAuthority, runTimeViewController);
				formGroupItems.Add(groupItem);
			}
			return formGroupItems.ToArray();
		}

        /// <summary>
        /// Builds the same sequence as the instance overload but needs no instance. It does not
        /// call QueryTaskDefine.
        /// </summary>
        public static FormGroupItem[] GetFromGroupItems(int taskid, IContext rolContext, IPFSServices pfsServices, bool isClient, bool onlineFlag)
        {
            var formGroupItems = new List<FormGroupItem>();
            var runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            var item = new FormGroupItem
            {
                GroupId = -1000,
                Title = "待办事项",
                Forms = new FormItem[0]
            };
            formGroupItems.Add(item);
            FormGroup formGroup = null;
            var dataOption = new DataOptions(taskid);
            if (dataOption.ShowAllFormGroupItem)
            {
                formGroup = runTimeViewCtlWithAuthority.GetFormGroupByTask(taskid);
            }

            if (formGroup != null)
            {
                var formGroupItem = new FormGroupItem();
                formGroupItems.Add(formGroupItem);
                formGroupItem.GroupId = formGroup.ID;
                formGroupItem.Title = formGroup.Title;

                var formDefineList = runTimeViewCtlWithAuthority.GetAllFormByTask(taskid);
                formGroupItem.Forms = new FormItem[formDefineList.Count];
                for (int i = 0; i < formDefineList.Count; i++)
                {
                    var form = formDefineList[i];
                    var formItem = new FormItem();
                    formGroupItem.Forms[i] = formItem;
                    formItem.FormId = form.ID;
                    formItem.Code = form.Code;
                    formItem.Title = form.Title;
                    formItem.SubTitle = form.SubTitle;
                    formItem.Code = form.Code;
                    formItem.SerialNumber = form.SerialNumber;
                    formItem.FormType = Convert.ToInt32(form.FormType);
                }
            }
            var rootformGroups = runTimeViewCtlWithAuthority.GetRootFormGroupsByTask(taskid);

            foreach (FormGroup formGroup1 in rootformGroups)
            {
                var groupItem = new FormGroupItem();
                InitFormGroup(groupItem, formGroup1, runTimeViewCtlWithAuthority, runTimeViewController);
                formGroupItems.Add(groupItem);
            }
            return formGroupItems.ToArray();
        }

        /// <summary>
        /// Fills the item's forms from the authority-filtered query and leaves Forms unassigned
        /// when the query returns null. It then creates one child item per child group and fills
        /// each recursively, depth first.
        /// </summary>
        private static void InitFormGroup(FormGroupItem groupItem, FormGroup formGroup, IRunTimeViewCtlWithAuthority _runTimeViewCtlWithAuthority, IRunTimeViewController _runTimeViewControl)
		{
			groupItem.GroupId = formGroup.ID;
			groupItem.Title = formGroup.Title;
			var formDefineList = _runTimeViewCtlWithAuthority.GetAllFormsInGroup(formGroup.ID);

			if (formDefineList != null)
			{
				groupItem.GroupId = formGroup.ID;
				groupItem.Title = formGroup.Title;
				groupItem.Forms = new FormItem[formDefineList.Count];
				for (int i = 0; i < formDefineList.Count; i++)
				{
					var form = formDefineList[i];
					var formItem = new FormItem();
					groupItem.Forms[i] = formItem;
					formItem.FormId = form.ID;
					formItem.Code = form.Code;
					formItem.Title = form.Title;
					formItem.SubTitle = form.SubTitle;
					formItem.Code = form.Code;
					formItem.SerialNumber = form.SerialNumber;
					formItem.FormType = Convert.ToInt32(form.FormType);
				}
			}
			var formGroups = new List<FormGroupItem>();
            var childs = _runTimeViewCtlWithAuthority.GetChildFormGroups(formGroup.ID);
			groupItem.Groups = new FormGroupItem[childs.Count];
			for (int i = 0; i < childs.Count; i++)
			{
				var child = childs[i];
				var childGroupItem = new FormGroupItem();
				groupItem.Groups[i] = childGroupItem;
                InitFormGroup(childGroupItem, child, _runTimeViewCtlWithAuthority, _runTimeViewControl);
				formGroups.Add(childGroupItem);
			}
		}

		#region IFormSelector 接口

		/// <summary>
		/// 当前激活表单ID
		/// </summary>
		public int ActiveFormId
		{
			get
			{
				return Provider.Code;
			}
			// Unlike Select, this setter only changes Code. It loads no workspace and leaves
			// OldCode as it is. A PriorityEventCancel from a before-handler leaves Code unchanged
			// and skips the after event.
			set
			{
				try
				{
					_onBeforeFormChange.Invoke(Provider.Code, value);
				}
				catch (PriorityEventCancel)
				{
					return;
				}
				var oldFormId = Provider.Code;
				Provider.Code = value;
				_onAfterFormChange.Invoke(oldFormId, Provider.Code);
			}
		}

		/// <summary>
		/// 当前表单对象
		/// </summary>
		public FormDefine FormDefine
		{
			get
			{
				// The definition is cached after the first lookup and is reloaded when
				// ActiveFormId changes. Id 0 returns the cached value, which may be null.
				if (ActiveFormId != 0 && (_formDefine == null || _formDefine.ID != ActiveFormId))
				{
					_formDefine = RunTimeViewControl.QueryFormById(ActiveFormId);
				}
				return _formDefine;
			}
		}

		/// <summary>
		/// 表单标题前缀
		/// </summary>
		public void UpdateFormTitlePrefix(int formId, string titlePrefix)
		{
			// The map keeps every form's prefix set so far, and Provider receives the whole map.
			_titlePrefix[formId.ToString()] = titlePrefix;
			Provider.TitlePrefix = _titlePrefix;
		}

		public void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary)
		{
			// Replaces Provider's map with the caller's dictionary; nothing is merged.
			Provider.IsEmptyForm = dictionary;
  		}

		/// <summary>
		/// 表单标题后缀
		/// </summary>
		public void UpdateFormTitleSuffix(int formId, string titleSuffix)
		{
			// Like the prefix map, entries accumulate per form id and the whole map is handed to
			// Provider.
			_titleSuffix[formId.ToString()] = titleSuffix;
			Provider.TitleSuffix = _titleSuffix;
		}

		/// <summary>
		/// 表单标题字体Color
		/// </summary>
		public void UpdateFormFontColor(int formId, string fontColor)
		{
			// The colour string is stored as given; nothing here checks its format.
			_fontColor[formId.ToString()] = fontColor;
			Provider.FontColor = _fontColor;
		}

		/// <summary>
		/// 表单标题背景Color
		/// </summary>
		public void UpdateFormBackgroundColor(int formId, string backgroundColor)
		{
			_backgroundColor[formId.ToString()] = backgroundColor;
			Provider.BackgroundColor = _backgroundColor;
		}

		public FormShowFilter ExternalFormFilter { get; set; }

		/// <summary>
		/// The show condition of a form; this selector evaluates none (nothing calls it), as the
		/// studio's default selector and the client's selector answer.
		/// </summary>
		public bool GetActiveConditionValue(FormDefine formDefine)
		{
			return false;
		}

		/// <summary>
		/// 激活窗体改变前事件
		/// </summary>
		public PriorityEvent<ActiveFormChange> BeforeFormChange
		{
			// Handlers added here run from both Select and the ActiveFormId setter. Throwing
			// PriorityEventCancel from one cancels the change.
			get { return _onBeforeFormChange; }
		}

		/// <summary>
		/// 激活窗体改变后事件
		/// </summary>
		public PriorityEvent<ActiveFormChange> AfterFormChange
		{
			get { return _onAfterFormChange; }
		}
		/// <summary>
		/// The instances are readonly, so subscriptions last as long as this selector.
		/// </summary>
		private readonly PriorityEvent<ActiveFormChange> _onBeforeFormChange = new PriorityEvent<ActiveFormChange>();
		private readonly PriorityEvent<ActiveFormChange> _onAfterFormChange = new PriorityEvent<ActiveFormChange>();
		/// <summary>
		/// Cache behind the FormDefine getter, checked against ActiveFormId.
		/// </summary>
		FormDefine _formDefine;


		/// <summary>
		/// Same value as FormDefine, including its caching and null behaviour.
		/// </summary>
		public FormDefine ActiveFormDefine
		{
			get { return FormDefine; }
		}
		#endregion
	}
}
