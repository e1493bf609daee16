/*
 * Builds the form tree for the "InitFormTree" action. It reads the task ID from
 * `Provider["TaskId"]` and takes the task's root form groups through an authority-aware run-time
 * view controller. Each group becomes a `FormItem` carrying its forms and, recursively, its child
 * groups. The result goes to `Provider["FormGroups"]`. Errors are written under
 * `Provider["AlertMsg"]`, a different key from the other models' "AlertMessage".
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System.Collections;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS
{
    public class ImportFormSelectorModel : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "InitFormTree":
                    InitFormTree();
                    break;
            }
        }

        private void InitFormTree()
        {
            try
            {
                int taskId;
                // A missing or non-integer `TaskId` produces an alert and no tree.
                if (Provider["TaskId"] != null && int.TryParse(Provider["TaskId"].ToString(), out taskId))
                {
                    IRunTimeViewCtlWithAuthority run = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    IList<FormGroup> groups = run.GetRootFormGroupsByTask(taskId);

                    List<FormItem> formItems = new List<FormItem>();

                    foreach (var group in groups)
                    {
                        int groupId = group.ID;

                        // Group nodes carry only `Id` and `Title`; only form leaves get a `Code`.
                        FormItem gItem = new FormItem() { Id = groupId, Title = group.Title };
                        formItems.Add(gItem);

                        IList<FormDefine> forms = run.GetAllFormsInGroup(groupId);

                        FormItem[] items = new FormItem[forms.Count];

                        for (int i = 0; i < forms.Count; i++)
                        {
                            FormDefine form = forms[i];
                            items[i] = new FormItem() { Id = form.ID, Code = form.Code, Title = form.Title };
                        }
                        gItem.Forms = items;
                        gItem.Groups = GetChildGroups(groupId, run);                        
                    }

                    Provider["FormGroups"] = formItems;
                }
                else
                {
                    Provider["AlertMsg"] = "获取任务信息失败。";
                }
            }
            catch (Exception er)
            {
                Provider["AlertMsg"] = "获取表单信息出错，错误原因：" + er.Message;
            }
        }

        /// <summary>
        /// Recurses one level per nesting depth and stops where `GetChildFormGroups` returns an
        /// empty list, which gives an empty array rather than null. For example, root group 1 with
        /// child group 2 that has no children yields `Groups` = [item 2] on 1 and `Groups` = [] on
        /// 2.
        /// </summary>
        private FormItem[] GetChildGroups(int parentGroupId, IRunTimeViewCtlWithAuthority _runTimeViewCtlWithAuthority)
        {
            IList<FormGroup> childGs = _runTimeViewCtlWithAuthority.GetChildFormGroups(parentGroupId);
            FormItem[] hldc = new FormItem[childGs.Count];
            for (int j = 0; j < childGs.Count; j++) 
            {
                FormGroup childG = childGs[j];
                int childgid = childG.ID;
                FormItem childGItem = new FormItem() { Id = childgid, Title = childG.Title };
                hldc[j] = childGItem;
                IList<FormDefine> childgids = _runTimeViewCtlWithAuthority.GetAllFormsInGroup(childgid);
                FormItem[] hldcs = new FormItem[childgids.Count];                
                for (int k = 0; k < childgids.Count; k++)
                {
                    FormDefine form = childgids[k];
                    hldcs[k] = new FormItem() {  Id = form.ID,Code = form.Code, Title = form.Title };
                }
                childGItem.Forms = hldcs;
                childGItem.Groups = GetChildGroups(childgid, _runTimeViewCtlWithAuthority);
            }
            return hldc;
        }
    }

    /// <summary>
    /// One type serves both kinds of node. Groups fill `Forms` and `Groups`, while form leaves
    /// leave both null.
    /// </summary>
    [Serializable]
    public class FormItem
    {
        public int Id;
        public String Title;
        public String Code;
        public FormItem[] Forms;
        public FormItem[] Groups;
    }
}
