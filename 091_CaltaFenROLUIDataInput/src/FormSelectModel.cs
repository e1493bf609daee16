/*
 * Backs a form-selection view by filling the shared Provider bag with a group list (GroupList, ID
 * to title) and a form list (FormList, ID to ListBoxFormItem) for one task, and refilling the form
 * list when the chosen group changes. Action dispatches four names to two paths. Init and
 * GroupChange query the runtime view controller under a FormSelectFilter's authority and form-type
 * rules. InitWithUploadState and GroupChangeWithUploadState go through a form-choose
 * implementation that FormChooseService builds from CallFormChooseTitle. That implementation is
 * created lazily and kept on the model, and it gets this model as its IFormChooseParam so it can
 * read the domain, context and task back through it.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataAccess;
using System.Collections;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun.CS;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Data;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.DataInput.SubmitByForm;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.CWExtractionInterface;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// 选择表间模型
    /// </summary>
    public class FormSelectModel : Core.Model, IFormChooseParam
    {
        /// <summary>
        /// Created on first use by NewInit or NewGroupChange and reused by later actions on the
        /// same model instance; both paths cast it to UpLoadFormChooseImpl before calling it.
        /// </summary>
        private IFormChoose _formChooseImpl;
        public override void Action(string name)
        {
            // Names not listed here fall through with no effect, leaving Provider unchanged.
            switch (name)
            {
                case "Init":
                    Init();
                    break;
                case "GroupChange":
                    GroupChange();
                    break;
                case "InitWithUploadState":
                    NewInit();
                    break;
                case "GroupChangeWithUploadState":
                    NewGroupChange();
                    break;
            }
        }

        /// <summary>
        /// 新方法获取分组
        /// </summary>
        private void NewGroupChange()
        {
            // A negative GroupId asks for every form the upload implementation returns instead of
            // one group's forms, the same convention GroupChange uses.
            var gruopId = (int)Provider["GroupId"];
            var items = new Dictionary<int, ListBoxFormItem>();
            if (_formChooseImpl == null)
            {
                // The title string picks which implementation FormChooseService returns; passing
                // this lets the implementation call back into FormChooseDomain, RolContext and
                // TaskId.
                _formChooseImpl = FormChooseService.GetFormChooseImpl(Provider["CallFormChooseTitle"].ToString(), this);
            }
            IList<FormDefine> list;
            if (gruopId < 0)
            {
                list=((UpLoadFormChooseImpl)_formChooseImpl).GetAllFormDefines(Context, TaskId, EntityKey, Period, AreaCode, OperateType);
            }
            else
            {
                list =
                    ((UpLoadFormChooseImpl)_formChooseImpl).GetFormDefinesByGroup(Context, TaskId, EntityKey, Period,
                                                                                  AreaCode, OperateType, gruopId);
            }
            // A null or empty result still leads to an empty FormList being stored, so the
            // previous list never survives a group change.
            if (list != null && list.Count > 0)
            {
                foreach (FormDefine def in list)
                {
                    items.Add(def.ID, new ListBoxFormItem(def.ID, def.Title,def.Code));
                }
            }
            // Unlike GroupChange, this path sets no AllFormCount and applies no form-type or
            // letter-form filtering.
            Provider["FormList"] = items;
        }

        /// <summary>
        /// 分组改变
        /// </summary>
        private void GroupChange()
        {
            FormSelectFilter filter = null;
            // A missing FormFilter, or a value of another type, falls back to a default
            // FormSelectFilter, so its AuthorityOption and FormTypes defaults apply.
            if (Provider["FormFilter"] != null)
            {
                filter = Provider["FormFilter"] as FormSelectFilter;
            }
            if (filter == null)
            {
                filter = new FormSelectFilter();
            }
            var taskid = (int)Provider["TaskId"];
            var groupid = (int)Provider["GroupId"];
            // Example: GroupId -1 lists every form in the task, plus the formula entry when the
            // filter has HasFormFormula; GroupId 12 lists only the filtered forms of group 12.
            Dictionary<int, ListBoxFormItem> items = groupid < 0 ? GetAllFormItems(filter, taskid, Context) : GetFormItemsByGroup(filter, groupid, taskid, Context);
            //总数
            Provider["AllFormCount"] = items.Count;
            Provider["FormList"] = items;
        }

        /// <summary>
        /// 根据分组编号获取分组下的表
        /// </summary>
        /// <param name="selectFilter"></param>
        /// <param name="groupId"></param>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private static Dictionary<int, ListBoxFormItem> GetFormItemsByGroup(FormSelectFilter selectFilter, int groupId, int taskId, IContext context)
        {
            // Forms are keyed by ID; a repeated ID keeps its first entry, so Dictionary.Add cannot
            // throw here.
            var dic = new Dictionary<int, ListBoxFormItem>();
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // Authority is set before querying so the group's forms are read under the filter's
            // access level.
            runTimeView.Authority = selectFilter.AuthorityOption;
            IList<FormDefine> forms = runTimeView.GetAllFormsInGroup(groupId);
            // FilterFormDefines edits the controller's list in place and hands it back, possibly
            // as a new empty list.
            forms = FilterFormDefines(selectFilter, forms, taskId, context);
            foreach (FormDefine form in forms)
            {
                if (!dic.ContainsKey(form.ID))
                {
                    dic.Add(form.ID, new ListBoxFormItem(form.ID, form.Title, form.Code));
                }
            }
            return dic;
        }

        /// <summary>
        /// 根据taskid获取所有表
        /// </summary>
        /// <param name="selectFilter"></param>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private static Dictionary<int, ListBoxFormItem> GetAllFormItems(FormSelectFilter selectFilter, int taskId, IContext context)
        {
            var dic = new Dictionary<int, ListBoxFormItem>();
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            runTimeView.Authority = selectFilter.AuthorityOption;
            // Starts from every form of the task rather than one group; filtering follows the same
            // rules as GetFormItemsByGroup.
            IList<FormDefine> forms = runTimeView.GetAllFormByTask(taskId);
            forms = FilterFormDefines(selectFilter, forms, taskId, context);
            // The formula pseudo-form is added after filtering, so the form-type rules never
            // remove it.
            if (selectFilter.HasFormFormula)
            {
                var fml = GetFmlFormByAuthority(context, selectFilter.AuthorityOption, taskId);
                if (forms == null)
                {
                    forms = new List<FormDefine>();
                }
                if (fml != null)
                {
                    // Inserting at index 0 makes it the first listed entry; its ID 0 also wins
                    // over any later form with ID 0 because of the ContainsKey check below.
                    forms.Insert(0, fml);
                }
            }
            foreach (FormDefine form in forms)
            {
                if (!dic.ContainsKey(form.ID))
                {
                    dic.Add(form.ID, new ListBoxFormItem(form.ID, form.Title, form.Code));
                }
            }
            return dic;
        }

        /// <summary>
        /// 根据URL参数过滤select中显示项
        /// </summary>
        /// <param name="selectFilter">表单类型多选字段</param>
        /// <param name="formDefines">从属性获取的序列对象</param>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private static IList<FormDefine> FilterFormDefines(FormSelectFilter selectFilter, IList<FormDefine> formDefines, int taskId, IContext context)
        {
            //先过滤打印表
            for (int i = formDefines.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end so RemoveAt never skips items: going forward over
                // [letter A, letter B], removing A at index 0 moves B to 0 while the index moves
                // on to 1, and B would stay.
                var item = formDefines[i];
                // LetterForm entries are dropped whatever FormTypes says.
                if (item.FormType == FormType.LetterForm)
                {
                    formDefines.RemoveAt(i);
                }
            }
            // Each FormType name is parsed back to its value and looked up in FormTypes; only a
            // type mapped to false is removed. Example: FormTypes {X: false, Y: true} removes X
            // forms, keeps Y forms, and keeps every type the map does not mention.
            var formTypes = Enum.GetNames(typeof(FormType));
            // A null FormTypes map removes nothing beyond the letter forms.
            var formTypeActions = selectFilter.FormTypes ?? new Dictionary<FormType, bool>();
            foreach (var fType in formTypes)
            {
                var type = (FormType)Enum.Parse(typeof(FormType), fType);
                bool flag;
                if (formTypeActions.TryGetValue(type, out flag))
                {
                    // FilterFormType can return a fresh empty list instead of the one passed in,
                    // so the result is reassigned each time.
                    if (!flag) formDefines = FilterFormType(type, formDefines);
                }
            }
            return formDefines;
        }

        /// <summary>
        /// 删除formtype的表
        /// </summary>
        /// <param name="formType"></param>
        /// <param name="formDefines"></param>
        /// <returns></returns>
        private static IList<FormDefine> FilterFormType(FormType formType, IList<FormDefine> formDefines)
        {
            // Null or empty input yields a new empty list instead of being touched.
            if (formDefines == null || formDefines.Count == 0) return new List<FormDefine>(0);
            // Removes matching forms in place, walking backward for the same reason as the
            // letter-form pass.
            for (int i = formDefines.Count - 1; i >= 0; i--)
            {
                var item = formDefines[i];
                if (item.FormType == formType)
                {
                    formDefines.RemoveAt(i);
                }
            }
            return formDefines;
        }

        private string Period
        {
            get
            {
                // Read from Provider on each access; a missing key makes ToString throw
                // NullReferenceException.
                return Provider["Period"].ToString();
            }
        }

        private string AreaCode
        {
            get
            {
                // Read from the DataAreaCode key, though exposed under the name AreaCode.
                return Provider["DataAreaCode"].ToString();
            }
        }

        private string EntityKey
        {
            get
            {
                return Provider["EntityKey"].ToString();
            }
        }

        private string OperateType
        {
            get
            {
                return Provider["OperateType"].ToString();
            }
        }

        /// <summary>
        /// Builds GroupList from the upload implementation's root groups and their direct children
        /// only, one level deep unlike GetFormGroups, then builds FormList from all of the task's
        /// forms with letter forms removed.
        /// </summary>
        private void NewInit()
        {
            if (_formChooseImpl == null)
            {
                _formChooseImpl = FormChooseService.GetFormChooseImpl(Provider["CallFormChooseTitle"].ToString(),this);
            }
            var dic = new Dictionary<int, string>();
            IList<FormGroup> list = ((UpLoadFormChooseImpl) _formChooseImpl).GetAllRootFormGroupInTask(Context, TaskId,
                                                                                          EntityKey, Period, AreaCode, OperateType);
            if (list != null && list.Count > 0)
            {
                foreach (FormGroup fg in list)
                {
                    var id = fg.ID;
                    // A group returned both as a root and as a child keeps the title it was first
                    // added with.
                    if (!dic.ContainsKey(id))
                    {
                        dic.Add(id, fg.Title);
                    }
                    IList<FormGroup> childlist =
                        ((UpLoadFormChooseImpl) _formChooseImpl).GetFormGroupByGroup(Context, TaskId, EntityKey, Period,
                                                                                     AreaCode, OperateType, id);
                    if (childlist!=null&&childlist.Count>0)
                    {
                        foreach (FormGroup cfg in childlist)
                        {
                            if (!dic.ContainsKey(cfg.ID))
                            {
                                dic.Add(cfg.ID, cfg.Title);
                            }
                        }
                    }
                    
                }
            }
            // Groups are stored here without checking whether they hold any forms.
            Provider["GroupList"] = dic;

            var formList =
                ((UpLoadFormChooseImpl)_formChooseImpl).GetAllFormDefines(Context, TaskId, EntityKey, Period,
                                                                                               AreaCode, OperateType);
            var forms = new Dictionary<int, ListBoxFormItem>();
            if (formList!=null&&formList.Count>0)
            {
                // Walks backward so RemoveAt does not skip the item that slides into the removed
                // slot.
                for (int i = formList.Count - 1; i >= 0; i--)
                {
                    var item = formList[i];
                    if (item.FormType == FormType.LetterForm)
                    {
                        formList.RemoveAt(i);
                    }
                }
                foreach (FormDefine form in formList)
                {
                    // Dictionary.Add throws ArgumentException on a repeated form ID here, unlike
                    // the other builders, which skip repeats.
                    forms.Add(form.ID, new ListBoxFormItem(form.ID, form.Title, form.Code));
                }
            }
            Provider["FormList"] = forms;
        }

        /// <summary>
        /// 初始化分组显示
        /// </summary>
        private void Init()
        {
            // Same filter fallback as GroupChange: a missing or mistyped FormFilter becomes a
            // default one.
            FormSelectFilter filter = null;
            if (Provider["FormFilter"] != null)
            {
                filter = Provider["FormFilter"] as FormSelectFilter;
            }
            if (filter == null)
            {
                filter = new FormSelectFilter();
            }
            var taskid = (int)Provider["TaskId"];
            //获取该任务下的所有分组
            GetFormGroups(taskid, filter.AuthorityOption);
            //提交表获取数据
            Dictionary<int, ListBoxFormItem> items = GetAllFormItems(filter, taskid, Context);
            //总数
            Provider["AllFormCount"] = items.Count;
            Provider["FormList"] = items;
        }

        /// <summary>
        /// 获取所有的分组
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="option"></param>
        private void GetFormGroups(int taskid, AuthorityOptions option)
        {
            // Collects the task's own group, every root group and all their descendants, then
            // removes groups that hold no forms.
            var dictionary = new Dictionary<int, string>();
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            runTimeView.Authority = option;
            FormGroup parentFormGroup = runTimeView.GetFormGroupByTask(taskid);
            if (parentFormGroup == null)
            {
                // With no task group, GroupList keeps whatever it held before, though Init still
                // fills FormList afterwards.
                return;
            }
            AddFormGroupToDic(dictionary, parentFormGroup);
            IList<FormGroup> formGroups = runTimeView.GetAllRootFormGroupsByTask(taskid);
            if (formGroups != null && formGroups.Count > 0)
            {
                foreach (FormGroup group in formGroups)
                {
                    AddFormGroupToDic(dictionary, group);
                    // Descendants are gathered depth-first by GetChildFormGroups into the same
                    // dictionary.
                    GetChildFormGroups(dictionary, group.ID, option);
                }
            }
            //过滤有效分组
            var removeKeys = new List<int>();
            // Keys to drop are gathered first and removed after the loop, because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            foreach (var key in dictionary.Keys)
            {
                // ID -1 is kept without checking whether it holds forms.
                if (key == -1) continue;
                // Emptiness is tested under the same authority, so a group whose forms are all
                // hidden by it is removed too.
                var forms = runTimeView.GetAllFormsInGroup(key);
                if (forms.Count == 0)
                {
                    removeKeys.Add(key);
                }
            }
            foreach (var removeKey in removeKeys)
            {
                dictionary.Remove(removeKey);
            }
            Provider["GroupList"] = dictionary;
        }

        /// <summary>
        /// 递归获取子分组
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="groupid"></param>
        /// <param name="option"></param>
        private void GetChildFormGroups(Dictionary<int, string> dictionary, int groupid, AuthorityOptions option)
        {
            // Each recursion level creates its own controller with the same authority option.
            IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
            runTimeView.Authority = option;
            IList<FormGroup> formGroups = runTimeView.GetChildFormGroups(groupid);
            if (formGroups != null && formGroups.Count > 0)
            {
                foreach (FormGroup group in formGroups)
                {
                    AddFormGroupToDic(dictionary, group);
                    // Recursion stops at groups whose child list comes back null or empty.
                    GetChildFormGroups(dictionary, group.ID, option);
                }
            }
        }

        /// <summary>
        /// 增加分组到dic
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="group"></param>
        private void AddFormGroupToDic(Dictionary<int, string> dictionary, FormGroup group)
        {
            // A repeated ID keeps the title of its first occurrence.
            if (!dictionary.ContainsKey(group.ID))
            {
                dictionary.Add(group.ID, group.Title);
            }
        }
        /// <summary>
        /// 根据登录态获取表间表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="option"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private static FormDefine GetFmlFormByAuthority(IContext context, AuthorityOptions option, int taskId)
        {
            AccessState state;
            // ReadOnly maps to AccessState.Read and ReadAndWrite maps to AccessState.Write; any
            // other option throws before the permission check is reached.
            if (option == AuthorityOptions.ReadOnly)
            {
                state = AccessState.Read;
            }
            else if (option == AuthorityOptions.ReadAndWrite)
            {
                state = AccessState.Write;
            }
            else
            {
                throw new Exception("此处表单只存在只读和只写权限");
            }

            // Without permission on the task in that state, no pseudo-form is returned and the
            // caller lists real forms only.
            if (!DataAuthority.CanOperateTask(context, taskId, state)) return null;
            FormDefine def = new FormDefine();
            // The entry is built in memory only; ID 0 and this title make it show up as the
            // formula item in the list.
            def.ID = 0;
            def.Title = "---表间公式---";
            return def;
        }

        #region Implementation of IFormChooseParam

        /// <summary>
        /// The form-choose implementations read the selection (Period, AreaCode, EntityKey,
        /// OperateType) from the user state of this domain.
        /// </summary>
        public ModelDomain FormChooseDomain
        {
            get
            {
                // A new domain is built on every get from the current Provider values, so it
                // always reflects the latest selection.
                ModelDomain domain = new ModelDomain(Domain.Name);
                domain.UserState["Period"] = Period;
                domain.UserState["AreaCode"] = AreaCode;
                domain.UserState["EntityKey"] = EntityKey;
                domain.UserState["OperateType"] = OperateType;
                return domain;
            }
        }

        public IContext RolContext
        {
            get { return Context; }
        }

        public int TaskId
        {
            // Unboxing cast: Provider's TaskId value must be a boxed int, otherwise
            // InvalidCastException is thrown.
            get { return (int)Provider["TaskId"]; }
        }
        #endregion
    }
}
