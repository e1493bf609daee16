/*
 * Supplies form-group nodes to a web tree for a chosen task, loading one level at a time. The task
 * id and domain id arrive through an MsgInitFormData message; onInitFormData writes them into both
 * Domain.UserState and the session, then asks the client to reload. GetScriptObjects moves any
 * session values into UserState. It then yields the task's root group when no parent is given, or
 * that parent's child groups when one is. Group lookups use the stored domain id, so both ids must
 * be in UserState before the tree is queried.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;

using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.FmlRun;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    [Model]
    public class FormTreeDataSet : WebTreeDataSet
    {
        /// <summary>
        /// A parent id of -1 is negative, which GetChildFormGroup treats as a request for all root
        /// groups of the task.
        /// </summary>
        public const string rootParentId = "-1";
        /// <summary>
        /// 任务ID在Session中的名称 单据录入的任务ID
        /// </summary>
        public const string TaskIdString = "FormDataSetTaskIdInCheck";

        /// <summary>
        /// 域信息在Session中的名称
        /// </summary>
        public const string DomainIdString = "DomainIdInCheck";

        #region Construct
        public FormTreeDataSet(string name, ScopeCode scope) : base(name, scope) { }
        #endregion     

        protected TreeItem GetTreeItemByFormGroup(FormGroup formGroup,bool IsOpen)
        {
            if (formGroup == null) return null;

            TreeItem treeItem;
            treeItem = new TreeItem(formGroup.ID.ToString(), formGroup.Title, false);
            treeItem.Tag = formGroup.Title;
            treeItem.ToolTip = formGroup.Title;
            // HasChildren is decided by fetching the group's children now, one extra lookup per
            // node, so a node is marked expandable only where children exist.
            IList<FormGroup> childFormgroupList = GetChildFormGroup(formGroup.ID.ToString(), TaskId);
            if (childFormgroupList == null || childFormgroupList.Count == 0)
            {
                treeItem.HasChildren = false;
            }
            else {
                treeItem.HasChildren = true;
            }
            return treeItem;

        }


        public override System.Collections.Generic.IEnumerable<ResultData> GetScriptObjects()
        {
            string parentId = ParentId;
            object taskId = null;

            // Session values are copied into UserState only when UserState lacks the key, and are
            // then cleared from the session, so each session value is handed over once.
            if (!Domain.UserState.ContainsKey(DomainIdString) && HttpContext.Current.Session[DomainIdString] != null)
            {
                Domain.UserState[DomainIdString] = HttpContext.Current.Session[DomainIdString];
                HttpContext.Current.Session[DomainIdString] = null;
            }
            if (!Domain.UserState.ContainsKey(TaskIdString) && HttpContext.Current.Session[TaskIdString] != null)
            {
                Domain.UserState[TaskIdString] = HttpContext.Current.Session[TaskIdString];
                HttpContext.Current.Session[TaskIdString] = null;
            }

            //没有ParentId，需要从任务Id获取根节点
            if (string.IsNullOrEmpty(parentId) && Domain.UserState.TryGetValue(TaskIdString, out taskId))
            {
                // With no parent id and a stored task id, the root group comes first. A missing
                // root ends the stream with only ON_SUCCESS.
                FormGroup taskRootGroup = DataCheckRunTimeAuthority.GetFormTaskGroup(Convert.ToInt32(taskId), Context, Domain.UserState[DomainIdString].ToString());
                if (taskRootGroup == null)
                {
                    yield return DataItem.ON_SUCCESS;
                    yield break;
                }
                yield return GetTreeItemByFormGroup(taskRootGroup, true);
            }

            // For example, expanding a node with id 12 yields one item per child group of group
            // 12. If there are none, it yields ON_SUCCESS and stops.
            if (!string.IsNullOrEmpty(parentId))
            {
                IList<FormGroup> childGroups = GetChildFormGroup(parentId, Convert.ToInt32(Domain.UserState[TaskIdString]));
                if (childGroups == null || childGroups.Count == 0)
                {
                    yield return DataItem.ON_SUCCESS;
                    yield break;
                }
                foreach (FormGroup group in childGroups)
                {
                    yield return GetTreeItemByFormGroup(group, false);
                }
            }

            // Every path ends with ON_SUCCESS, including the case where neither branch ran.
            yield return DataItem.ON_SUCCESS;
        }

        #region Properties

        public int TaskId
        {
            get
            {
                return Convert.ToInt32(Domain.UserState[TaskIdString]);
            }
        }

        #endregion



        private IList<FormGroup> GetChildFormGroup(string id,int taskId) {
            // Convert.ToInt32 throws on an id that is not numeric text.
            int ID = Convert.ToInt32( id);
            //读取指定的根分组
            if (ID < 0) {
                ID = -ID;
                //指定读取当前登陆用户权限内的根目录
                return DataCheckRunTimeAuthority.GetAllRootFormGroupByTask(taskId,Context,Domain.UserState[DomainIdString].ToString());
            }

            return DataCheckRunTimeAuthority.GetChildFormGroupInGroup( ID ,Context,Domain.UserState[DomainIdString].ToString());
        }

        public override void OnLoad(HttpContext context)
        {
            //没有注册默认可以任何对象都能发送
            Register<MsgInitFormData>(onInitFormData);

            // On first load the session keys are cleared, so a task chosen on an earlier page is
            // not picked up by GetScriptObjects.
            if (!IsPostBack)
            {
                HttpContext.Current.Session[TaskIdString] = null;
                HttpContext.Current.Session[DomainIdString] = null;
            }
        }


        protected void onInitFormData(object sender, MsgInitFormData msg)
        {
            StepInfo info = msg.Info as StepInfo;
            if (info == null)
            {
                return;
            }
            // The cast throws if _info holds another type. A null dictionary is rejected
            // explicitly, and a missing TaskId key throws from the indexer.
            Dictionary<string, object> taskInfo = (Dictionary<string, object>)info._info;

            if (taskInfo == null)
            {
                throw new ApplicationException("任务选择为空");
            }
            Domain.UserState[TaskIdString] = taskInfo["TaskId"];
            Domain.UserState[DomainIdString] = Domain.Id;
            HttpContext.Current.Session[TaskIdString] = taskInfo["TaskId"];
            HttpContext.Current.Session[DomainIdString] = Domain.Id;
            Provider.EvalScript = new WebDataSet.Reload();
        }
    }
}
