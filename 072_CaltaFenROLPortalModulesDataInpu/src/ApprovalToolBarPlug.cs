/*
 * Adds four workflow buttons to a pluggable form studio's toolbar: approve, revoke approval, view
 * the approval document and print it. PlugIn stores the context and studio, caches the user's
 * audit role, registers the buttons, and hooks the form-change and entity-select events. Both
 * event handlers call SetButtonState, which shows or hides the buttons based on three things:
 * whether the task's extension marks it as a rescriptum task, the user's role, and the entity's
 * approval status. Approve and revoke re-check the same conditions, write an approval record
 * through the final-accounts status manager, and then re-run entity selection. Every property
 * reads from studio, so none of them work before PlugIn has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataState;
using FinalAccountsStatus = CaltaFen.ROL.DataState.FinalAccountsStatus;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin
{
    public class ApprovalToolBarPlug : IPlugin
    {
        /// <summary>
        /// Created once during construction and used only by SetActiveFormReadOnly; the other
        /// members ask the factory for a fresh controller each time.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private IFinalAccountsStatusManager _finalAccountsStatusManager;

        public ApprovalToolBarPlug()
        {
              // This one manager both reads approval statuses and writes approval records.
              _finalAccountsStatusManager = DataStatusManager.FinalAccountsStatusManager;
        }
        #region 私有变量和属性

        private IContext context;
        private IPluggableFormStudio studio;

        /// <summary>
        /// Every read re-queries the task definition and deserializes its extension property. The
        /// result is false when the task is not found, the property is null or empty, or the
        /// extension has no FinalAccount flow.
        /// </summary>
        public bool IsRescriptumTask
        {
            get
            {
                TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(TaskID);
                if (task != null && !String.IsNullOrEmpty(task.TaskExtensionProperty))
                {
                    TaskExtensionDetail extension = (TaskExtensionDetail)TaskExtensionSerializer.Deserialize<TaskExtensionDetail>(task.TaskExtensionProperty);
                    FinalAccountFlow flow = extension.FinalAccount;
                    if (flow != null)
                    {
                        return flow.IsRescriptumTask;
                    }
                }
                return false;
            }
        }

        private int TaskID
        {
            get
            {
                return studio.Services.WorkingTask.ID;
            }
        }

        private int FormID
        {
            get
            {
                return studio.FormSelector.ActiveFormId;
            }
        }

        private string Period
        {
            get
            {
                // Normalizes a null or empty work period to "".
                if (!String.IsNullOrEmpty(studio.Services.WorkPeriod))
                {
                    return studio.Services.WorkPeriod;
                }
                return "";
            }
        }

        private string AreaCode
        {
            get
            {
                return studio.Services.DataAreaCode;
            }
        }

        /// <summary>
        /// Returns "" when nothing is selected; otherwise it looks up the key under
        /// EntityKeyFiledName, which repeats the task and entity-view queries on every read.
        /// </summary>
        private string EntityKey
        {
            get
            {
                if (studio.EntitySelector.EntityKeys.Count > 0)
                {
                    return studio.EntitySelector.EntityKeys[EntityKeyFiledName].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Walks the task's master entities in order and returns the dimension name of the first
        /// one whose table is not a period entity. For example, if the masters are [A, B] and A's
        /// table is a period entity, B's dimension name is returned. Returns empty when every
        /// master is a period entity.
        /// </summary>
        private string EntityKeyFiledName
        {
            get
            {
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                ISimpleAccess dataaccess = DefaultDataAccessProvider.NewSimpleAccess(this.context);
                TaskDefine taskdefine = runTimeViewController.QueryTaskDefine(TaskID);
                for (int i = 0, n = taskdefine.MasterEntitiesID.Length; i < n; i++)
                {
                    var entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(taskdefine.MasterEntitiesID[i]);
                    if (!dataaccess.IsPeriodEntity(entityView.TableID))
                        return dataaccess.GetMasterDimensionName(taskdefine.MasterEntitiesID[i]);
                }

                return string.Empty;
            }
        }

        #endregion 私有变量和属性

        /// <summary>
        /// Holds the user's audit role code, set in PlugIn and compared in IsCurUserCanApprove. It
        /// stays empty if PlugIn returned early.
        /// </summary>
        string _chushiForRole = string.Empty;
        #region IPlugin 成员

        public void PlugIn(IContext context, IStudio studio)
        {
            this.context = context;
            this.studio = (IPluggableFormStudio)studio;

            // Without a selected entity, PlugIn returns before any button or event handler is
            // registered, so the plugin does nothing for this studio.
            if (this.studio.EntitySelector.EntityData == null || this.studio.EntitySelector.EntityKeys.Count == 0)
                return;

            // Cached once per plug-in, so a role change takes effect only after the plugin is
            // plugged in again.
            _chushiForRole = FinalAccountsHelper.GetAuditRoleForUser(context.GetRolContext().UserID);

            //添加审核按钮
            ToolItem item = new ToolItem();
            item.Name = "ApproveBasic";
            item.Title = "批复完成";
            item.ImageCssClass = "Icon_Complete";
            item.Target = "default";
            item.Group = "Group_Flow";
            item.Order = "10";
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            // The client-side script returns the user's answer to the confirm prompt.
            dic2.Add("beforeclickscript", "var r = window.confirm('是否确认批复？');return r");
            item.CustomAttrbutes = dic2;
            // The Order values "10" to "13" keep the four buttons in sequence inside Group_Flow.
            this.studio.ToolBar.AddItem(item, OnApprove);

            //添加回退按钮
            item = new ToolItem();
            item.Name = "RevokeApproval";
            item.Title = "撤销批复";
            item.ImageCssClass = "Icon_Reject";
            item.Target = "default";
            item.Group = "Group_Flow";
            item.Order = "11";
            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            dic1.Add("beforeclickscript", "var r = window.confirm('是否撤销批复？');return r");
            item.CustomAttrbutes = dic1;
            this.studio.ToolBar.AddItem(item, OnRevokeApproval);

            //查看批复文档
            item = new ToolItem();
            item.Name = "ViewApproval";
            item.Title = "查看批复文档";
            item.ImageCssClass = "datainput datainput-viewCommint";
            item.Target = "default";
            item.Group = "Group_Flow";
            item.Order = "12";
            this.studio.ToolBar.AddItem(item, OnViewApproval);

            //打印批复文档
            item = new ToolItem();
            item.Name = "PrintApproval";
            item.Title = "打印批复文档";
            item.ImageCssClass = "datainput datainput-print";
            item.Target = "default";
            item.Group = "Group_Flow";
            item.Order = "13";
            this.studio.ToolBar.AddItem(item, OnPrintApprovalDocument);
            // Button visibility is computed only when these events fire, not at registration.
            this.studio.FormSelector.AfterFormChange.Add(AfterFormChanged);
            this.studio.EntitySelector.OnEntitySelect.Add(AfterEntityChanged);
        }

        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        /// <summary>
        /// There are three outcomes. In a non-rescriptum task, all four buttons are turned off. In
        /// a rescriptum task, view and print are turned on. Approve and revoke are then enabled
        /// only for a user who can approve, acting on a qualifying entity, and exactly one of them
        /// is on, depending on the entity's approval status.
        /// </summary>
        private void SetButtonState(int taskid, int formid, string period, string entityKey)
        {
            if (IsRescriptumTask)
            {
                //补录任务，则默认显示查看批复文档、打印批复文档按钮
                studio.ToolBar.UpdateItemState("ViewApproval", true, true);
                studio.ToolBar.UpdateItemState("PrintApproval", true, true);
                if (IsCurUserCanApprove() && IsXjEntity(entityKey))
                {
                    if (!IsApproved(entityKey))
                    {
                        studio.ToolBar.UpdateItemState("ApproveBasic", true, true);
                        studio.ToolBar.UpdateItemState("RevokeApproval", false, false);
                        // Records the entity's approval state in the studio user data for other
                        // consumers: false before approval, true after.
                        studio.Services.UserData["IsUploaded"] = false;
                    }
                    else
                    {
                        studio.ToolBar.UpdateItemState("ApproveBasic", false, false);
                        studio.ToolBar.UpdateItemState("RevokeApproval", true, true);
                        studio.Services.UserData["IsUploaded"] = true;

                        // Once approved, every data link in the active form is locked against
                        // editing.
                        SetActiveFormReadOnly();
                    }
                }
                else
                {
                    studio.ToolBar.UpdateItemState("ApproveBasic", false, false);
                    studio.ToolBar.UpdateItemState("RevokeApproval", false, false);
                }
            }
            else
            {
                studio.ToolBar.UpdateItemState("ViewApproval", false, false);
                studio.ToolBar.UpdateItemState("PrintApproval", false, false);
                studio.ToolBar.UpdateItemState("ApproveBasic", false, false);
                studio.ToolBar.UpdateItemState("RevokeApproval", false, false);
            }
        }

        /// <summary>
        /// There are three gates, and all must pass. The role must equal the "YJYSDW" code. The
        /// user must have exactly one main-or-child entity for this task, period and area; zero or
        /// several fails. That entity's approval status must be Published.
        /// </summary>
        private bool IsCurUserCanApprove()
        {
            if (_chushiForRole != "YJYSDW")
            {
                return false;
            }

            List<string> mastersEntity = FinalAccountsHelper.GetEntitiesForUser(context, TaskID, Period, AreaCode, EntityType.MainOrChild);
            if (mastersEntity.Count != 1)
            {
                return false;
            }

            FinalAccountsStatus.ApprovalStatus approvalStatus = this._finalAccountsStatusManager.GetApprovalStatusForEntity(mastersEntity[0], TaskID, Period, AreaCode);
            if (approvalStatus != FinalAccountsStatus.ApprovalStatus.Published)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats the button-state conditions at click time, so a toolbar that is out of date
        /// cannot change the status.
        /// </summary>
        private bool CanChangeApproval(string entityKey)
        {
            return IsRescriptumTask && IsCurUserCanApprove() && IsXjEntity(entityKey);
        }

        /// <summary>
        /// Returns true for any entity type other than MainOrChild and Independent, so only
        /// entities of another type can be approved or revoked.
        /// </summary>
        private bool IsXjEntity(string entityKey)
        {
            EntityType entityType = FinalAccountsHelper.GetEntityTypeForEntity(context, entityKey, TaskID, Period, AreaCode);
            if (entityType == EntityType.MainOrChild || entityType == EntityType.Independent)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Only Approved counts; any other status, including the Rejected status written by revoke,
        /// brings the approve button back.
        /// </summary>
        private bool IsApproved(string entityKey)
        {
            FinalAccountsStatus.ApprovalStatus status = this._finalAccountsStatusManager.GetApprovalStatusForEntity(entityKey, TaskID, Period, AreaCode);
            if (status == FinalAccountsStatus.ApprovalStatus.Approved)
            {
                return true;
            }
            return false;
        }

        private void SetActiveFormReadOnly()
        {
            IList<DataLinkDefine> links = _runTimeViewControl.GetAllLinksInForm(studio.FormSelector.ActiveFormId);
            foreach (DataLinkDefine link in links)
            {
                this.studio.CurFormEditor.SetDataLinkReadOnly(link.ID, true);
            }
        }
        public void AfterFormChanged(int oldFormId, int newFormId)
        {
            // Uses the entity key currently selected in the studio, together with the new form id.
            SetButtonState(TaskID, newFormId, Period, EntityKey);
        }

        public void AfterEntityChanged(NameValueSet allEntityKeys, int entityTableId, object newEntityKey, string title)
        {
            // Leaves the buttons unchanged when the event carries no key for the master dimension.
            if (allEntityKeys == null || allEntityKeys[EntityKeyFiledName] == null)
            {
                return;
            }
            string entityKey = allEntityKeys[EntityKeyFiledName].ToString();

            // Uses the key from the event arguments rather than the EntityKey property.
            SetButtonState(TaskID, FormID, Period, entityKey);            
        }
        #endregion IPlugin 成员

        private void OnViewApproval(string name)
        {
            int taskid = studio.Services.WorkingTask.ID;
            string entityTitle = studio.EntitySelector.EntityTitle;
            // The title is URL-encoded because it goes into a query string, where characters such
            // as & would split parameters.
            entityTitle = System.Web.HttpUtility.UrlEncode(entityTitle);
            // The new GUID makes every opened URL distinct.
            WebWindowDefine define = new WebWindowDefine("批复文档管理", string.Format("~/Modules/DataInput/DataInput/Plugins/FmlPlugin/Comment/WordPreview.ascx?taskId={0}&entity={1}&period={2}&entityName={3}&guid={4}", taskid, EntityKey, Period, entityTitle, Guid.NewGuid().ToString("N")), true) { FullScreen = false, Resizable = false, Width = 762, Height = 650, Name = "ItemName_WordPreview" };
            this.studio.Services.OpenWindow(define);
        }

        private void OnApprove(string name)
        {
            if (!CanChangeApproval(EntityKey))
            {
                return;
            }

            // BoolResult is tested as a bool here, and Check's plain "return true" converts to a
            // success result.
            BoolResult result = Check();
            if (!result)
            {
                this.studio.ToolBar.SetMessage(result.Message);
                return;
            }

            // The status is written first; calling Select afterwards repeats the entity selection
            // so the page can be refreshed against the new status.
            UpdateApprovalStatus(EntityKey, TaskID, Period, AreaCode, FinalAccountsStatus.ApprovalStatus.Approved);
            this.studio.EntitySelector.Select();
            studio.Services.EvalScript("jAlert('批复成功！');");
        }

        private void OnRevokeApproval(string name)
        {
            if (!CanChangeApproval(EntityKey))
            {
                return;
            }

            // Revoking writes Rejected rather than clearing the record, which makes IsApproved
            // false again.
            UpdateApprovalStatus(EntityKey, TaskID, Period, AreaCode, FinalAccountsStatus.ApprovalStatus.Rejected);
            this.studio.EntitySelector.Select();
            studio.Services.EvalScript("jAlert('撤销成功！');");
        }

        private void OnPrintApprovalDocument(string name)
        {
            // Builds the document for the current task, period and entity key and hands it to the
            // studio services to print.
            CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.ApprovalDocument doc = new CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment.ApprovalDocument(context, TaskID, Period, EntityKey);
            doc.PrintWord(studio.Services);
        }

        /// <summary>
        /// 批复前检查审核问题，若存在未说明的错误，或存在已说明但不允许上报的错误，则禁止批复
        /// </summary>
        private BoolResult Check()
        {
            // Broadcasts a CheckMsg through the studio services, and its receivers fill in the
            // flags. Any unexplained error blocks approval. Explained errors also block unless
            // CanUploadIfExplained is set; for example, HasExplainedError true with
            // CanUploadIfExplained false fails with the second message, which OnApprove shows on
            // the toolbar.
            CaltaFen.ROL.Workflow.Report.Check.CheckMsg checkMsg = new CaltaFen.ROL.Workflow.Report.Check.CheckMsg();
            studio.Services.SendMessage(checkMsg);
            if (checkMsg.HasNotExplainedError)
            {
                return new BoolResult(false, "存在没有说明的错误 禁止批复");
            }
            if (checkMsg.HasExplainedError && !checkMsg.CanUploadIfExplained)
            {
                return new BoolResult(false, "批复失败，审核未通过，请修改有问题的数据，才能批复。");
            }
            return true;
        }

        private void UpdateApprovalStatus(string entityKey, int taskId, string period, string dataArea, FinalAccountsStatus.ApprovalStatus approvalStatus)
        {
            // The record carries the current user's name, the new status and the local time of the
            // change.
            FinalAccountsStatus.ApprovalRecord record = new FinalAccountsStatus.ApprovalRecord(context.GetRolContext().UserName, approvalStatus);
            record.OperateTime = DateTime.Now;
            this._finalAccountsStatusManager.UpdateApprovalStatus(entityKey, taskId, period, dataArea, record);
        }
    }
}
