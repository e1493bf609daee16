/*
 * Supplies a lazily loaded, authority-filtered tree of form groups and forms for a multi-choice
 * tree control, taking its mode from Domain.UserState. Group nodes use the negated group ID as key
 * and form nodes the positive form ID, so the methods tell the two apart by sign. When UserState
 * holds a non-empty preset form-ID string, the tree shows only those forms, each under the one
 * group with the largest ID that contains it. Otherwise it walks the task's group hierarchy and
 * drops forms whose type is in FilterFormType. Controllers are created per call with the Authority
 * option, except in GetSingleNode, which uses the runtime view controller from
 * ViewDefinitionsManagerFactory without setting Authority.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;
using CaltaFen.ROL.UI.DataInput;
using System.Web;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    /// <summary>
    /// 按权限过滤表单树控件
    /// </summary>
    public class FormTreeQueryByAuthority : FormTreeQuery
    {
        /// <summary>
        /// 设置使用的权限过滤条件
        /// </summary>
        protected virtual AuthorityOptions Authority { get { return AuthorityOptions.MultipDimension; } }

        public FormTreeQueryByAuthority(IContext context, ModelDomain domain, HashSet<string> defSelectNodes)
            : base(context, domain, defSelectNodes) { }

        /// <summary>
        /// Returns the children of a node. An empty key asks for the roots, and a group key such as
        /// "-12" asks for the children of group 12; each returned item's check state comes from
        /// SelectedNodes.
        /// </summary>
        public override System.Collections.Generic.ICollection<MTreeItem> GetDirChilds(string parentKey)
        {
            // Until UserState has the task-id entry, no query runs and the tree gets one
            // placeholder item with no children.
            if (!Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeTaskId))
            {
                return new List<MTreeItem>() { new MTreeItem() { HasChildren = false } };
            }
            // Authority is set before the first query so that every lookup below is filtered by
            // this class's option.
            var controller = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            controller.Authority = Authority;

            if (string.IsNullOrEmpty(parentKey))
            {
                //如果是查询初始化，没选择单位、时期时，根节点使用传入的tree节点，没权限控制
                if (Domain.UserState.ContainsKey(
                    FormTreeWithSearchDataSet.InitFormTreeFormIds) &&
                    Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null &&
                    !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
                {
                    // With a preset list, the roots are the groups that hold those forms rather
                    // than the task's root groups, and the task id is not read.
                    var formIdInts = FormTreeWithSearchService.GetFormIds(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
                    return ShowFormGroupByInitForms(controller, formIdInts);
                }
                // Reached only without a preset list; a task id of 0 falls through to the
                // placeholder item at the end.
                var taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
                if (taskId != 0)
                {
                    var rootGroups = controller.GetAllRootFormGroupsByTask(taskId);
                    return this.ShowFormGroupByTask(rootGroups, controller);
                }
            }
            else
            {
                // Group keys are negated group IDs, so "-12" becomes 12 here.
                var groupId = -Convert.ToInt32(parentKey);
                if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) &&
                    Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null &&
                    !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
                {
                    // In preset mode a group's only children are its forms, limited to the preset
                    // list; child groups are not shown.
                    return MTreeItems(controller, groupId, true);
                }
                // Child groups come first. When any exist, ShowFormGroupByTask also lists the
                // forms of the first child group's parent alongside them.
                var taskGroups = controller.GetChildFormGroups(groupId);

                if (taskGroups.Count > 0)
                {
                    return this.ShowFormGroupByTask(taskGroups, controller);
                }

                // A group without child groups returns its forms, minus those whose type is in
                // FilterFormType.
                return MTreeItems(controller, groupId, false);
            }


            return new List<MTreeItem>() { new MTreeItem() { HasChildren = false } };
        }

        /// <summary>
        /// 通过结果树查询配置的表单查询表单分组
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="formIdInts"></param>
        /// <returns></returns>
        protected virtual ICollection<MTreeItem> ShowFormGroupByInitForms(IRunTimeViewCtlWithAuthority controller, List<int> formIdInts)
        {
            //结果树配置表单
            Dictionary<int, FormGroup> dicGroup = new Dictionary<int, FormGroup>();
            foreach (int formId in formIdInts)
            {
                // A preset ID with no matching form stops the whole load with ArgumentException;
                // it is not skipped.
                var form = controller.QueryFormById(formId);
                if (form == null)
                {
                    throw new ArgumentException(string.Format("表单【{0}】不存在！", formId));
                }
                //防止一个表单显示在多个分组中
                var groups = controller.GetFormGroupsByFormId(formId);
                if (groups == null || groups.Count == 0)
                {
                    throw new ROLDataException(string.Format("表单【{0}】不在任何表单分组下", formId));
                }
                // Picks the group with the largest ID and keeps its index. For groups with IDs 5,
                // 9, 7, groupId ends at 9 and treeMax at 1, so group 9 is used.
                int treeMax = 0, groupId = groups[0].ID;
                int temp = 0;
                foreach (var group in groups)
                {
                    // 树支
                    if (group.ID > groupId)
                    {
                        groupId = group.ID;
                        treeMax = temp;
                    }
                    temp++;
                }
                var outGroup = groups[treeMax];
                // Several preset forms can share a group; the dictionary keeps that group once.
                if (!dicGroup.ContainsKey(outGroup.ID))
                {
                    dicGroup[outGroup.ID] = outGroup;
                }
            }
            // Passing the preset list makes each group's state depend only on the preset forms
            // inside it.
            return this.GetFormGroupSelectState(controller, dicGroup, formIdInts);
        }

        /// <summary>
        /// 通过配置的表单任务查询表单分组
        /// </summary>
        /// <param name="formGroups"></param>
        /// <param name="controller"></param>
        /// <returns></returns>
        private ICollection<MTreeItem> ShowFormGroupByTask(IList<FormGroup> formGroups, IRunTimeViewCtlWithAuthority controller)
        {
            Dictionary<int, FormGroup> dicGroup = new Dictionary<int, FormGroup>();//任务树配置表单
            //任务树配置表单
            List<int> groupForms = new List<int>();
            foreach (FormGroup fg in formGroups)
            {
                // Groups whose forms are all removed by FilterFormByType are left out. The IDs of
                // the kept forms become the set that GetFormGroupSelectState counts against.
                var forms = controller.GetAllFormsInGroup(fg.ID, true);
                if (forms.Count == 0) continue;
                forms = this.FilterFormByType(forms);
                if (forms.Count != 0)
                {
                    foreach (var form in forms)
                    {
                        groupForms.Add(form.ID);
                    }
                    // Dictionary.Add throws on a repeated group ID.
                    dicGroup.Add(fg.ID, fg);
                }
            }
            //分组状态
            var items = GetFormGroupSelectState(controller, dicGroup, groupForms);
            //任务树配置表单
            IList<FormDefine> taskForms = new List<FormDefine>();
            // All groups are taken to share the first group's parent. For root groups (ParentID 0)
            // no parent forms are added, and only the group items are returned.
            if (formGroups.Count > 0 && formGroups[0].ParentID != 0)
            {
                taskForms = controller.GetAllFormsInGroup(formGroups[0].ParentID);
            }
            if (taskForms.Count == 0)
            {
                return items;
            }
            //非权限过滤添加任务树下的表单
            ICollection<MTreeItem> nTaskFormItems = new List<MTreeItem>();
            // The parent group's own forms are listed before the groups, without FilterFormByType.
            // Each one is checked (state 2) when its ID is in SelectedNodes.
            foreach (FormDefine form in taskForms)
            {
                //与表单的选中状态不变化一致
                int state = 0;
                if (SelectedNodes.Contains(form.ID.ToString()))
                {
                    state = 2;
                }
                nTaskFormItems.Add(new MTreeItem(form.ID.ToString(), form.Title, false) { State = state });
            }
            foreach (MTreeItem item in items)
            {
                nTaskFormItems.Add(item);
            }
            return nTaskFormItems;
        }
        /// <summary>
        /// 获取表单分组下的所有表单
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="groupid"></param>
        /// <returns></returns>
        private ICollection<MTreeItem> MTreeItems(IRunTimeViewCtlWithAuthority controller, int groupid, bool isInitForms)
        {
            //根据表单分组下的所有表单
            IList<FormDefine> forms = controller.GetAllFormsInGroup(groupid);
            //过滤列表中不存在的表单
            if (isInitForms)
            {
                // Preset mode keeps only forms that are both in this group and in the preset list,
                // in the group's order; FilterFormType is not applied on this path.
                List<int> formIdInts = FormTreeWithSearchService.GetFormIds(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
                HashSet<int> formIds = new HashSet<int>(formIdInts);
                //重新过滤表单
                List<FormDefine> filterFormDefines = new List<FormDefine>(formIdInts.Count);
                foreach (var form in forms)
                {
                    if (formIds.Contains(form.ID))
                    {
                        filterFormDefines.Add(form);
                    }
                }
                forms = filterFormDefines;
            }
            else
            {
                //过滤表单类型
                //表单类型过滤
                IList<FormDefine> filterTypeForms = new List<FormDefine>();
                // An empty FilterFormType leaves the list exactly as the controller returned it.
                if (FilterFormType.Count > 0)
                {
                    foreach (var form in forms)
                    {
                        bool isAdd = true;
                        foreach (var type in FilterFormType)
                        {
                            if (type == form.FormType)
                            {
                                isAdd = false;
                                break;
                            }
                        }
                        if (isAdd)
                        {
                            filterTypeForms.Add(form);
                        }
                    }
                    forms = filterTypeForms;
                }
            }
            //表单
            ICollection<MTreeItem> result = new List<MTreeItem>();
            foreach (var form in forms)
            {
                // State is set only when something is selected; with an empty selection the item
                // keeps the constructor's default state.
                if (SelectedNodes.Count != 0)
                {
                    int state = 0;
                    if (SelectedNodes.Contains(form.ID.ToString()))
                    {
                        state = 2;
                    }
                    // In search mode the title comes from the base GetFormTitleBySearch instead of
                    // the plain form title.
                    string formTitle = IsSearche ? GetFormTitleBySearch(form) : form.Title;
                    result.Add(new MTreeItem(form.ID.ToString(), formTitle, false) { State = state });
                }
                else
                {
                    string formTitle = IsSearche ? GetFormTitleBySearch(form) : form.Title;
                    result.Add(new MTreeItem(form.ID.ToString(), formTitle, false));
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds one node and its parent key from the key alone. A form that falls outside the
        /// current tree comes back as an item with null key and title.
        /// </summary>
        public override MTreeItem GetSingleNode(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            var controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            // The sign of this value decides the branch: negative means a group, anything else a
            // form.
            int userdefinedKey = Convert.ToInt32(key);
            string title;//节点名称
            FormGroup groupDefine;
            // A negative key is a group. Its parent is linked only under a task without a preset
            // form list and only for non-root groups; other groups are returned without a parent.
            if (userdefinedKey < 0)
            {
                groupDefine = controller.QueryFormGroup(-userdefinedKey);
                title = groupDefine.Title;
                //执行了任务查询的使用任务的实体树查询
                int taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
                bool hasInitForms = Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) &&
                    Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null &&
                    !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
                if (taskId != 0 && groupDefine.ParentID != 0 && !hasInitForms)//非根节点
                {
                    // Parent IDs are negated into group keys, so parent 4 yields ParentId "-4".
                    return new MTreeItem(key, title, true) { ParentId = (-groupDefine.ParentID).ToString() };
                }
                else//根分组
                {
                    return new MTreeItem(key, title, true);
                }
            }

            if (Domain.UserState.ContainsKey(
                FormTreeWithSearchDataSet.InitFormTreeFormIds) &&
                Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null &&
                !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
            {
                // A form outside the preset list gets the null-key item, so it is not placed in
                // the tree.
                if (!IsConatainInitForm(Convert.ToInt32(key)))
                {
                    return new MTreeItem(null, null, false);
                }
                title = controller.QueryFormById(userdefinedKey).Title;

                var groups = controller.GetFormGroupsByFormId(userdefinedKey);
                //防止一个表单显示在多个分组中
                if (groups == null || groups.Count == 0)
                {
                    throw new ROLDataException(string.Format("表单【{0}】不在任何表单分组下", userdefinedKey));
                }
                // Uses the same largest-ID rule as ShowFormGroupByInitForms, so the parent
                // reported here matches the group the form is listed under.
                int treeMax = 0, groupId = groups[0].ID;
                int temp = 0;
                foreach (var group in groups)
                {
                    // 树支
                    if (group.ID > groupId)
                    {
                        groupId = group.ID;
                        treeMax = temp;
                    }
                    temp++;
                }
                int parentId = groups[treeMax].ID;
                return new MTreeItem(key, title, false) { ParentId = (-parentId).ToString() };
            }
            else
            {
                title = controller.QueryFormById(userdefinedKey).Title;
                //执行任务查询的任务实体树过滤权限可用
                var rootGroup = controller.QueryRootGroupsByTask(Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]));
                int parentId;
                // Without a preset list, the parent is found by a depth-first search from the
                // task's root groups; a form not reachable from them gets the null-key item.
                if (!GetFormGroupByForm(controller, rootGroup, userdefinedKey, out parentId))
                {
                    return new MTreeItem(null, null, false);
                }
                return new MTreeItem(key, title, false) { ParentId = (-parentId).ToString() };
            }
        }

        /// <summary>
        /// 通过表单查询表单分组
        /// </summary>
        /// <param name="controller">权限库查询控制</param>
        /// <param name="formId">表单id</param>
        /// <param name="groupId">表单所属分组id</param>
        /// <returns></returns>
        protected override bool GetFormGroupByForm(IRunTimeViewController controller, IEnumerable<FormGroup> formGroups, int formId, out int groupId)
        {
            //注意这里的formGroup是集合，如果一个form出现在多个分组下返回第一个分组下的结果
            foreach (var group in formGroups)
            {
                //查询分组下的表单
                var forms = controller.GetAllFormsInGroup(group.ID);
                // A group's direct forms are checked before its child groups, and a group's whole
                // subtree before the next sibling, so the first depth-first match wins.
                foreach (var f in forms)
                {
                    if (formId == f.ID)
                    {
                        groupId = group.ID;
                        return true;
                    }
                }
                // Recursion happens only for groups that have children. A failed recursive call
                // leaves groupId at 0, and the loop moves on to the next sibling.
                var subGroups = controller.GetChildFormGroups(group.ID);
                //根分组不能选择，选择过滤的树将过滤掉根分组，查询根分组会长度判断为0导致下面的方法出问题
                if (subGroups.Count > 0 && GetFormGroupByForm(controller, subGroups, formId, out groupId))
                {
                    return true;
                }
            }
            // The out value is 0 whenever no searched group holds the form.
            groupId = 0;
            return false;
        }
        /// <summary>
        /// 获取表单分组的选择状态
        /// </summary>
        /// <param name="dicGroup">表单分组词典</param>
        /// <param name="initForms">过滤后表单</param>
        /// <returns></returns>
        protected ICollection<MTreeItem> GetFormGroupSelectState(IRunTimeViewCtlWithAuthority controller,
            Dictionary<int, FormGroup> dicGroup, List<int> initForms)
        {
            if (dicGroup == null)
            {
                throw new ArgumentNullException("dicGroup", "获取表单分组显示状态时，传入的表达分组为null！");
            }
            if (initForms == null)
            {
                throw new ArgumentNullException("initForms", "获取表单分组显示状态时，传入的初始化表单为null！");
            }

            ICollection<MTreeItem> result = new List<MTreeItem>();

            // Only forms in initForms count toward a group's state; the group's other forms are
            // ignored.
            HashSet<int> formInitIds = new HashSet<int>(initForms);
            foreach (var item in dicGroup)
            {
                var forms = controller.GetAllFormsInGroup(item.Value.ID, true);
                List<int> filterFormIds = new List<int>();
                foreach (var form in forms)
                {
                    if (formInitIds.Contains(form.ID))
                    {
                        filterFormIds.Add(form.ID);
                    }
                }

                //注意分组下的表单全选表示选中，否则表示未选
                int state = 0;
                int selectCount = 0;
                foreach (var formId in filterFormIds)
                {
                    if (SelectedNodes.Contains(formId.ToString()))
                    {
                        selectCount++;
                    }
                }
                // A group is checked only when every counted form is selected, and partial
                // selection shows as 0. A group with none of its forms in initForms has 0 of 0
                // selected, so it also gets state 2.
                if (selectCount == filterFormIds.Count)
                {
                    state = 2;
                }
                // Group keys are negated IDs, so group 7 becomes "-7", matching what GetDirChilds
                // and GetSingleNode parse.
                result.Add(new MTreeItem((-item.Value.ID).ToString(), item.Value.Title, true) { State = state });
            }
            return result;
        }
        /// <summary>
        /// 获得所有能选择的节点到过滤后表单集合中
        /// </summary>
        /// <param name="parentKey"></param>
        /// <returns></returns>
        public override HashSet<string> GetAllChildsKey(string parentKey)
        {
            IRunTimeViewCtlWithAuthority controller = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            controller.Authority = Authority;

            // With a task, the group's forms are read with the extra true argument and also
            // filtered by FilterFormType; without a task, no type filter is applied.
            var taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
            IList<FormDefine> forms;
            if (taskId != 0) //从任务中获取子节点
            {
                forms = controller.GetAllFormsInGroup(-Convert.ToInt32(parentKey), true);
            }
            else //配置树或者加载分级树所用
            {
                forms = controller.GetAllFormsInGroup(-Convert.ToInt32(parentKey));
            }
            HashSet<string> result = new HashSet<string>();
            foreach (FormDefine form in forms)
            {
                // Only forms accepted by the base IsConatainInitForm are returned as selectable
                // keys.
                if (IsConatainInitForm(form.ID))
                {
                    if (taskId != 0)
                    {
                        bool isAdd = true;
                        foreach (var type in FilterFormType)
                        {
                            if (type == form.FormType)
                            {
                                isAdd = false;
                                break;
                            }
                        }
                        if (isAdd)
                        {
                            result.Add(form.ID.ToString());
                        }
                    }
                    else
                    {
                        result.Add(form.ID.ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取分级树的所有节点
        /// </summary>
        /// <returns></returns>
        public override HashSet<string> GetAllNodesKey()
        {
            IRunTimeViewCtlWithAuthority controller = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            controller.Authority = Authority;

            if (Domain.UserState.ContainsKey(FormTreeWithSearchDataSet.InitFormTreeFormIds) &&
                Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds] != null &&
                !string.IsNullOrEmpty(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString()))
            {
                // In preset mode the keys are the preset IDs as strings, with no controller query
                // and no type or authority check.
                var formIdInts = FormTreeWithSearchService.GetFormIdsHashSet(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeFormIds].ToString());
                HashSet<string> keys = new HashSet<string>();
                foreach (var item in formIdInts)
                {
                    if (!keys.Contains(item.ToString()) && formIdInts.Contains(item))
                    {
                        keys.Add(item.ToString());
                    }
                }
                return keys;
            }
            // Without a preset list, a task yields all of its forms minus filtered types, and a
            // task id of 0 yields an empty set.
            var taskId = Convert.ToInt32(Domain.UserState[FormTreeWithSearchDataSet.InitFormTreeTaskId]);
            HashSet<string> result = new HashSet<string>();
            if (taskId != 0)
            {
                var forms = controller.GetAllFormByTask(taskId);
                foreach (FormDefine form in forms)
                {
                    if (!result.Contains(form.ID.ToString()))
                    {
                        bool isAdd = true;
                        foreach (var type in FilterFormType)
                        {
                            if (type == form.FormType)
                            {
                                isAdd = false;
                                break;
                            }
                        }
                        if (isAdd)
                        {
                            result.Add(form.ID.ToString());
                        }
                    }
                }
            }
            return result;
        }
    }
}
