/*
 * Runs a dialog form that adds or edits a synchronization scheme group. On the first request,
 * OnLoad reads the OperateType entry in Domain.UserState to pick the mode and sends it to the
 * client through SetOperateType. In edit mode it also fills Code and Title from the stored group.
 * Command then acts on the posted command name: it checks the code, saves through the group
 * manager, writes a log entry, queues a close script, sends a reload message and clears the
 * user-state keys. Any exception becomes an alert.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using com.miletra.authority.resources;
using CaltaFen.ROL.MultiStageDeploy.Resource;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(SynchronizationGroupModel))]
    public class SynchronizationGroup : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The model reads and writes these values through Provider, and ModelProvider names the
        /// class that implements them.
        /// </summary>
        [ModelProvider(typeof(SynchronizationGroupProvider))]
        public interface ISynchronizationGroupProvider : IWebFormProvider
        {
            String Code { get; set; }
            String Title { get; set; }
            /// <summary>
            /// The client script calls onSetOperateType only when the value is truthy, so an empty
            /// or null value changes nothing on the client.
            /// </summary>
            [ModelScriptSetter("if(value) this.onSetOperateType(value);")]
            String SetOperateType { set; }
        }

        public class SynchronizationGroupProvider : WebFromProvider, ISynchronizationGroupProvider
        {
            public String Code { get; set; }
            public String Title { get; set; }
            public String SetOperateType { get; set; }
        }

        [Model]
        public class SynchronizationGroupModel
            : WebForm<ISynchronizationGroupProvider>, ICommand
        {
            public SynchronizationGroupModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// The IsPostBack guard makes the fill happen only on the first request, so later post
            /// backs keep the Code and Title the user typed.
            /// </summary>
            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    // Only the two known OperateType values set a mode; any other value leaves the
                    // provider untouched.
                    if (Domain.UserState["OperateType"].ToString() == "AddSynchronizationGroup")
                    {
                        Provider.SetOperateType = "AddSynchronizationGroup";
                    }
                    else if (Domain.UserState["OperateType"].ToString() == "EditSynchronizationGroup")
                    {
                        Provider.SetOperateType = "EditSynchronizationGroup";
                        // Edit mode needs the selected group id; without it only an alert is
                        // queued and the fields stay empty.
                        if (Domain.UserState.ContainsKey("SelectedSynchronizationGroupId"))
                        {
                            int groupId = int.Parse(Domain.UserState["SelectedSynchronizationGroupId"].ToString());
                            SynchSchemeGroup group = MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(groupId, Nep.Context.GetRolContext(base.Context).UserID);
                            Provider.Code = group.Code;
                            Provider.Title = group.Title;
                        }
                        else
                        {
                            Domain.AfterScript = @"jAlert('方案分组选择错误！', '系统提示', null);";
                        }
                    }
                }

            }

            public override void Command()
            {
                // Only the two command names below do anything; any other CommandName falls
                // through without a change.
                if (Provider.CommandName == "AddSynchronizationGroup")
                {
                    try
                    {
                        // An empty code queues an alert and returns before an id is taken or
                        // anything is written.
                        if (Provider.Code == "")
                        {
                            Domain.AfterScript = @"jAlert('代码不可为空！', '系统提示', null);";
                            return;
                        }

                        //新增方案分组
                        SynchSchemeGroup synchSchemeGroup = new SynchSchemeGroup();
                        // The id comes from GetNextGroupId before the insert, and the same id is
                        // then used in the log entry and the reload message.
                        synchSchemeGroup.Id = MSDManagerFactory.GetDataManageInstance().GroupManager.GetNextGroupId();
                        synchSchemeGroup.Code = Provider.Code;
                        synchSchemeGroup.Title = Provider.Title;

                        //插入同步方案分组
                        MSDManagerFactory.GetDataManageInstance().GroupManager.InsertSynchronizationGroup(synchSchemeGroup);

                        //添加同步方案分组日志
                        base.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Info, "新增方案分组", "分组ID：" + synchSchemeGroup.Id, Nep.Context.GetRolContext(this.Context).UserID, "多级部署"));

                        //新增方案分组向权限管理器中注册资源并强制授权权限
                        try
                        {
                            // After the insert, the group's ResKey gets the category's owner
                            // control string for the current user. A failed lookup or cast is
                            // caught by the inner catch, so the saved group stays in place.
                            ResourceCategory resCategory = com.miletra.authority.Integration.Default.getResourceCategory(SynchronizationResourceCategory.Code);
                            if (resCategory != null)
                            {
                                resCategory.ControlStringManager.forceControlString(Nep.Context.GetRolContext(this.Context).UserID, synchSchemeGroup.ResKey, ((SynchronizationResourceCategory)resCategory).OwnerControlString);
                            }
                            else
                            {
                                Domain.AfterScript = @"jAlert('获取同步方案权限类别错误：新建方案分组后，需要进行手动授权操作', '系统提示', null);";
                            }
                        }
                        catch (Exception e)
                        {
                            //添加错误日志
                            base.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, "多级部署", "错误信息:" + e.Message + "堆栈：" + e.StackTrace.ToString() + "内部异常：" + (e.InnerException != null ? e.InnerException.Message : "") + "内部错误堆栈：" + (e.InnerException != null && e.InnerException.StackTrace != null ? e.InnerException.StackTrace.ToString() : ""), Nep.Context.GetRolContext(this.Context).UserID, "多级部署"));
                            // The group is already saved, so the failure is only logged and the
                            // dialog closes as after any save.
                        }



                        //调用MessageBox的关闭方法
                        Domain.AfterScript = @"$.m('SynchronizationGroupModel').onCloseWindow(true);";
                        // Listeners receive the new group id so they can reload. OperateType is
                        // removed so the next opening of the dialog reads a fresh mode.
                        SendMessage(new ReLoadSynchronizationGroupMsg(synchSchemeGroup.Id));
                        Domain.UserState.Remove("OperateType");
                    }
                    catch (Exception e)
                    {
                        // The exception is matched by type name only, so a class with this name in
                        // any namespace gets the permission alert.
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = @"jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            // JavaScriptStringEncode escapes quotes and line breaks in the message
                            // so it fits inside the single-quoted jAlert argument.
                            Domain.AfterScript = @"jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + @"', '系统提示', null);";
                        }
                    }
                }
                else if (Provider.CommandName == "EditSynchronizationGroup")
                {
                    try
                    {
                        if (Provider.Code == "")
                        {
                            Domain.AfterScript = @"jAlert('代码不可为空！', '系统提示', null);";
                            return;
                        }
                        // The id is read from user state, not from the provider. The key set for
                        // OnLoad must still be present, and it is removed only after a successful
                        // save.
                        int groupId = int.Parse(Domain.UserState["SelectedSynchronizationGroupId"].ToString());
                        SynchSchemeGroup group = MSDManagerFactory.GetDataManageInstance().GroupManager.QuerySynchronizationGroup(groupId, Nep.Context.GetRolContext(base.Context).UserID);
                        group.Code = Provider.Code;
                        group.Title = Provider.Title;

                        // The update passes the current user id, as the query above does, so the
                        // group manager can check the user against the group.
                        MSDManagerFactory.GetDataManageInstance().GroupManager.UpdateSynchronizationGroup(group, Nep.Context.GetRolContext(base.Context).UserID);
                        //添加同步方案分组日志
                        base.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Info, "修改方案分组", "分组ID：" + group.Id, Nep.Context.GetRolContext(this.Context).UserID, "多级部署"));
                        Domain.AfterScript = @"$.m('SynchronizationGroupModel').onCloseWindow(true);";
                        // The reload message carries the id taken from user state, which matches
                        // group.Id for the queried group.
                        SendMessage(new ReLoadSynchronizationGroupMsg(groupId));
                        // Both keys are cleared only on success, so after a failed save the dialog
                        // can be submitted again with the same selection.
                        Domain.UserState.Remove("SelectedSynchronizationGroupId");
                        Domain.UserState.Remove("OperateType");
                    }
                    catch (Exception e)
                    {
                        if (e.GetType().Name == "MultiStageAuthException")
                        {
                            Domain.AfterScript = @"jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        }
                        else
                        {
                            Domain.AfterScript = @"jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(e.Message) + @"', '系统提示', null);";
                        }
                    }
                }
            }
        }
    }
}
