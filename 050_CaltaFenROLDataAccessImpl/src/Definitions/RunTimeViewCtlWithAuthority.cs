/*
 * Returns the report forms, form groups, task definitions and formula schemes held by the runtime
 * view controller, but only those that the current context may use according to DataAuthority.
 * Form checks follow the Authority mode: read permission, read permission without write
 * permission, or write permission. A group is kept only when its forms are fetched and filtered
 * through the same per-form check, and the resulting list then passes FormGropCanVisible. Each
 * candidate group therefore costs one form query plus the permission calls for its forms. Task
 * definitions are gated by CanUseTask. Unless a WithoutProfile method is used, they come back as
 * copies whose entity IDs point at the user's profile entity views.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    /// <summary>
    /// 带有权限控制的运行时视图管理器
    /// </summary>
    public class RunTimeViewCtlWithAuthority : IRunTimeViewCtlWithAuthority
    {
        #region 属性

        /// <summary>
        /// 按任务树查询时，将所有报表归为一组的名称
        /// </summary>
        public const string FormGroupByTaskName = "所有报表";

        /// <summary>
        /// 所有报表的组的编号
        /// </summary>
        public const int AllFormId = -1;

        /// <summary>
        /// 上下文
        /// </summary>
        private IContext _context;

        /// <summary>
        /// 运行时视图管理器
        /// </summary>
        private IRunTimeViewController _runTimeViewControl  = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        /// <summary>
        /// 实体运行时管理器
        /// </summary>
        private IEntityViewRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

        /// <summary>
        /// 权限
        /// </summary>
        private AuthorityOptions _authorityOptions = AuthorityOptions.ReadOnly;

        /// <summary>
        /// 权限方式
        /// </summary>
        public AuthorityOptions Authority
        {
            get
            {
                // Defaults to ReadOnly. The value is read afresh on every visibility check, so
                // changing it after construction changes what every later query on this same
                // instance returns.
                return this._authorityOptions;
            }
            set
            {
                // Any value is accepted. A value other than ReadOnly, PreferenceWrite or OnlyWrite
                // makes FormCanVisible reject every form, so every form and group query then
                // returns empty lists or null.
                this._authorityOptions = value;
            }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context">上下文</param>
        public RunTimeViewCtlWithAuthority(IContext context)
        {
            // The context is stored for every DataAuthority call and for resolving the user ID in
            // ProfileTaskDefine. It is not checked for null here.
            _context = context;
        }
        #endregion

        #region IRunTimeViewCtlWithAuthority 成员

        /// <summary>
        /// 获取所有有权限的报表
        /// </summary>
        /// <returns>报表集合</returns>
        public IList<FormDefine> GetAllFormDefines()
        {
            // The list starts empty, so callers always get a list, possibly with zero items, and
            // never null.
            IList<FormDefine> result = new List<FormDefine>();
            IList<FormDefine> formList = _runTimeViewControl.QueryAllFormDefines();
            foreach (FormDefine formDef in formList)
            {
                if (this.FormCanVisible(formDef))
                {
                    result.Add(formDef);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取概括任务树查找所有报表，一个报表组
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回报表组</returns>
        public FormGroup GetFormGroupByTask(int taskId)
        {
            // Instead of real groups, this returns one synthetic group with ID AllFormId (-1) and
            // title FormGroupByTaskName. It is built as soon as one form of the task passes
            // FormCanVisible, and the loop breaks there, so the remaining forms are not checked.
            FormGroup result = null;
            IList<FormDefine> formList = _runTimeViewControl.QueryAllFormDefinesByTask(taskId);
            foreach (FormDefine formDef in formList)
            {
                if (FormCanVisible(formDef))
                {
                    result = new FormGroup();
                    result.ID = AllFormId;
                    result.Title = FormGroupByTaskName;
                    break;
                }
            }
            // When the task has no forms, or none is visible, the caller gets null rather than a
            // group.
            if (result == null) 
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 查询任务ID下所有报表组有报表权限的报表组
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回报表组集合</returns>
        public IList<FormGroup> GetFormGroupsByTask(int taskId)
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.GetAllFormGroupsInTask(taskId);
            foreach (FormGroup formGroup in formGroupList)
            {
                // GetAllFormsInGroup has already removed forms that fail FormCanVisible. A group
                // whose forms are all hidden therefore arrives as an empty list and is left out.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 查询表组
        /// </summary>
        /// <param name="formGroupId">表组ID</param>
        /// <returns>表组</returns>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            FormGroup formGroup = _runTimeViewControl.QueryFormGroup(formGroupId);
            // A null group from the controller also gives null, because FormGroupCanVisible
            // rejects null before loading any forms.
            if (!FormGroupCanVisible(formGroup))
            {
                return null;
            }
            return formGroup;
        }

        /// <summary>
        /// 获取任务树下所有报表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回报表集合</returns>
        public IList<FormDefine> GetAllFormByTask(int taskId)
        {
            _runTimeViewControl.QueryTaskDefine(taskId);
            IList<FormDefine> formList = _runTimeViewControl.QueryAllFormDefinesByTask(taskId);
            // result stays null until the first visible form is found. A task with no visible
            // forms therefore returns null, not an empty list, and callers must check for that.
            List<FormDefine> result = null;
            foreach (FormDefine formDef in formList)
            {
                if (FormCanVisible(formDef))
                {
                    if (result == null)
                    {
                        result = new List<FormDefine>();
                    }
                    result.Add(formDef);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取任务树下查找所有报表根组
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回报表根组集合</returns>
        public IList<FormGroup> GetAllRootFormGroupsByTask(int taskId)
        {
            // Returns the controller's root groups as they are, with no permission filtering.
            // GetRootFormGroupsByTask is the filtered version for the same task.
            return _runTimeViewControl.QueryRootGroupsByTask(taskId);
        }

        /// <summary>
        /// 获取所有报表根组(有质控权限的报表组)
        /// </summary>
        /// <returns>所有报表根组集合</returns>
        public IList<FormGroup> GetAllRootFormGroups()
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.QueryRootGroups();
            foreach (FormGroup formGroup in formGroupList)
            {
                // Uses the one-argument form lookup. GetChildFormGroups and
                // GetRootFormGroupsByTask instead pass true for isRecursion, so the set of forms
                // that decides a group's visibility differs between these methods.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表下所有报表组(有质控权限的报表组)
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>报表的所有组集合</returns>
        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.GetFormGroupsByFormId(formId);
            foreach (FormGroup formGroup in formGroupList)
            {
                // Each group the controller links to this form is judged by its own forms, not by
                // the form whose ID was passed in. A group can be dropped even when that form
                // itself is visible.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取子表组(有质控权限的报表组)
        /// </summary>
        /// <param name="formGroupId">表组ID</param>
        /// <returns>表组的所有子表组集合</returns>
        public IList<FormGroup> GetChildFormGroups(int formGroupId)
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.GetChildFormGroups(formGroupId);
            foreach (FormGroup formGroup in formGroupList)
            {
                // Passes isRecursion as true, so the forms the controller returns for a recursive
                // lookup of each child group decide whether that child is shown.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID,true)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取任务树下查找所有报表根组(有质控权限的报表组)
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>返回报表根组集合</returns>
        public IList<FormGroup> GetRootFormGroupsByTask(int taskId)
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.QueryRootGroupsByTask(taskId);
            foreach (FormGroup formGroup in formGroupList)
            {
                // Like GetChildFormGroups, this judges each root group by the recursive form
                // lookup. GetRootFormGroups uses the one-argument lookup instead.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID,true)))
                {
                    result.Add(formGroup);
                }
            }
            return result;

        }

        /// <summary>
        /// 获取所有报表根组(有质控权限的报表组)
        /// </summary>
        /// <returns>所有报表根组集合</returns>
        public IList<FormGroup> GetRootFormGroups()
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.QueryRootGroups();
            foreach (FormGroup formGroup in formGroupList)
            {
                // Same filter as GetAllRootFormGroups: each root group is kept only if its
                // filtered one-argument form list passes FormGropCanVisible.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表组下所有报表(有质控权限的报表)
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <returns>报表组下所有报表集合</returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            IList<FormDefine> result = new List<FormDefine>();
            // Each form from the controller is kept only when FormCanVisible accepts it under the
            // current Authority. The controller's order is preserved, and the result is empty
            // rather than null when nothing passes.
            IList<FormDefine> formList = _runTimeViewControl.GetAllFormsInGroup(formGroupId);
            foreach (FormDefine formDef in formList)
            {
                if (FormCanVisible(formDef))
                {
                    result.Add(formDef);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表组下所有报表(有质控权限的报表)
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <param name="isRecursion">是否递归查找</param>
        /// <returns>报表组下所有报表集合</returns>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            IList<FormDefine> result = new List<FormDefine>();
            // Same filtering as the one-argument overload. isRecursion is only passed on to the
            // controller, which decides how far down the group tree to look.
            IList<FormDefine> formList = _runTimeViewControl.GetAllFormsInGroup(formGroupId, isRecursion);
            foreach (FormDefine formDef in formList)
            {
                if (FormCanVisible(formDef))
                {
                    result.Add(formDef);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取报表组下所有报表组(有质控权限的报表组)
        /// </summary>
        /// <param name="formGroupId">报表组ID</param>
        /// <returns>报表组下所有报表组集合</returns>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            IList<FormGroup> result = new List<FormGroup>();
            IList<FormGroup> formGroupList = _runTimeViewControl.GetAllGroupsInGroup(formGroupId);
            foreach (FormGroup formGroup in formGroupList)
            {
                // Each nested group is judged by its own forms from the one-argument lookup, so
                // the check makes one extra form query per nested group.
                if (FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID)))
                {
                    result.Add(formGroup);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据报表ID查找有权限的报表
        /// </summary>
        /// <param name="formId">报表ID</param>
        /// <returns>报表</returns>
        public FormDefine QueryFormById(int formId)
        {
            FormDefine formDef = _runTimeViewControl.QueryFormById(formId);
            // A null form from the controller fails FormCanVisible. A missing form and a form
            // without permission both give null, and callers cannot tell them apart.
            if (FormCanVisible(formDef))
            {
                return formDef;
            }
            return null;
        }

        /// <summary>
        /// 根据报表代码查找有权限的报表
        /// </summary>
        /// <param name="formDefineCode">报表代码</param>
        /// <returns>报表集合</returns>
        public IList<FormDefine> QueryFormDefineByCode(string formDefineCode)
        {
            IList<FormDefine> formList = _runTimeViewControl.QueryFormsByCode(formDefineCode);
            // Like GetAllFormByTask, this returns null rather than an empty list when no form with
            // this code is visible to the current Authority.
            List<FormDefine> result = null;
            foreach (FormDefine formDef in formList)
            {
                if (FormCanVisible(formDef))
                {
                    if (result == null)
                    {
                        result = new List<FormDefine>();
                    }
                    result.Add(formDef);
                }
            }
            return result;
        }
 
        /// <summary>
        /// 根据任务ID和报表代码查询报表
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="formDefineCode">报表代码</param>
        /// <returns>报表</returns>
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            FormDefine formDef = _runTimeViewControl.QueryFormByCodeInTask(taskId, formDefineCode);
            // A null lookup result also ends here, because FormCanVisible returns false for null.
            if (FormCanVisible(formDef))
            {
                return formDef;
            }
            return null;            
        }

        /// <summary>
        /// 查询任务定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefine(int taskId)
        {
            TaskDefine result = null;
            // Permission is checked on the requested ID before any lookup, so a denied task is
            // never fetched. A permitted task that does not exist still yields null, because
            // ProfileTaskDefine passes null through.
            if (DataAuthority.CanUseTask(_context, taskId))
            {
                result = _runTimeViewControl.QueryTaskDefine(taskId);                
                result = this.ProfileTaskDefine(result);
            }
            return result;
        }

        /// <summary>
        /// 获取所有的任务定义
        /// </summary>
        /// <returns>任务定义集合</returns>
        public List<TaskDefine> GetAllTaskDefines()
        {
            List<TaskDefine> result = new List<TaskDefine>();
            IList<TaskDefine> taskDefineList = _runTimeViewControl.GetAllTaskDefines();
            foreach(TaskDefine taskDefine in taskDefineList)
            {
                // Each permitted task is replaced by its profile copy, and denied tasks are
                // skipped. The list is empty, not null, when none pass.
                if (DataAuthority.CanUseTask(_context, taskDefine.ID))
                {
                    result.Add(this.ProfileTaskDefine(taskDefine));
                }
            }
            return result;
        }

        /// <summary>
        /// 根据任务代码查询任务定义
        /// </summary>
        /// <param name="code">任务代码</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByCode(string code)
        {
            TaskDefine result = _runTimeViewControl.QueryTaskDefineByCode(code);
            // Here the lookup comes first, because the permission check needs the task's ID. A
            // null result short-circuits before CanUseTask is called.
            if (result != null && DataAuthority.CanUseTask(_context,result.ID))
            {
                result = this.ProfileTaskDefine(result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// 查询任务定义
        /// </summary>
        /// <param name="filefix">任务后缀</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            TaskDefine result = _runTimeViewControl.QueryTaskDefineByFilefix(filefix);
            // Same order as QueryTaskDefineByCode: look up by suffix, then check CanUseTask on the
            // found task's ID, then build the profile copy.
            if (result != null && DataAuthority.CanUseTask(_context,result.ID))
            {
                result = this.ProfileTaskDefine(result);
                return result;
            }
            return null;
        }

        /// <summary>
        /// 查询任务定义: 不处理页面渲染模式
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineWithoutProfile(int taskId)
        {
            // Same permission gate as QueryTaskDefine, but the controller's object is returned
            // unchanged, with its original entity IDs.
            TaskDefine result = null;
            if (DataAuthority.CanUseTask(_context, taskId))
            {
                result = _runTimeViewControl.QueryTaskDefine(taskId);
            }
            return result;
        }

        /// <summary>
        /// 获取所有的任务定义: 不处理页面渲染模式
        /// </summary>
        /// <returns>任务定义集合</returns>
        public List<TaskDefine> GetAllTaskDefinesWithoutProfile()
        {
            List<TaskDefine> result = new List<TaskDefine>();
            IList<TaskDefine> taskDefineList = _runTimeViewControl.GetAllTaskDefines();
            foreach(TaskDefine taskDefine in taskDefineList)
            {
                // Permitted tasks are added as the controller's own objects, with no profile copy,
                // so their entity IDs are left as stored.
                if (DataAuthority.CanUseTask(_context, taskDefine.ID))
                {
                    result.Add(taskDefine);
                }
            }
            return result;
        }

        /// <summary>
        /// 根据任务代码查询任务定义: 不处理页面渲染模式
        /// </summary>
        /// <param name="code">任务代码</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByCodeWithoutProfile(string code)
        {
            TaskDefine result = _runTimeViewControl.QueryTaskDefineByCode(code);
            // A task that is missing and a task that is denied both give null.
            if (result != null && DataAuthority.CanUseTask(_context, result.ID))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 查询任务定义: 不处理页面渲染模式
        /// </summary>
        /// <param name="filefix">任务后缀</param>
        /// <returns>任务定义</returns>
        public TaskDefine QueryTaskDefineByFilefixWithoutProfile(string filefix)
        {
            TaskDefine result = _runTimeViewControl.QueryTaskDefineByFilefix(filefix);
            // Same as QueryTaskDefineByFilefix, except that the found task is returned without the
            // profile rewrite.
            if (result != null && DataAuthority.CanUseTask(_context, result.ID))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 修改任务定义，将定义中的实体ID修改为Profile指定的实体视图ID
        /// </summary>
        /// <param name="taskDefine">任务定义</param>
        /// <returns>修改后的任务定义副本</returns>
        private TaskDefine ProfileTaskDefine(TaskDefine taskDefine)
        {
            // Null in gives null out, which lets QueryTaskDefine pass an unfound task straight
            // through without a separate check.
            if(taskDefine == null)
            {
                return null;
            }
            TaskDefine newDefine = new TaskDefine();
            // The rewrite goes to a new TaskDefine filled by CopyFrom. EntitiesID is assigned only
            // on this new object and never on the one passed in.
            newDefine.CopyFrom(taskDefine);
            // The source IDs are read from MasterEntitiesID on the original. When that is null,
            // the copy keeps whatever EntitiesID CopyFrom gave it.
            int[] entityIds = taskDefine.MasterEntitiesID;
            if (entityIds != null)
            {
                IEntityViewRuntimeController viewCtr = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                String[] resultIds = new string[entityIds.Length];
                for (int i = 0; i < entityIds.Length; ++i)
                {
                    int entityViewId = entityIds[i];
                    // Each master entity view ID is mapped through its view definition to a table
                    // ID. EntityViewProfile is then asked for this user's profile entity view on
                    // that table, using the user ID from the ROL context.
                    EntityViewDefine def = viewCtr.QueryEntityView(entityViewId);
                    int tableId = def.TableID;
                    int profileEntityViewId = EntityViewProfile.GetProfileEntityView(tableId, Context.GetRolContext(_context).UserID);
                    // A profile view ID above zero replaces the original, and zero or a negative
                    // value keeps it. Example: with MasterEntitiesID {12, 30}, if the profile
                    // lookups for their tables return 45 and 0, the entries become "45" and "30".
                    resultIds[i] = (profileEntityViewId > 0 ? profileEntityViewId : entityViewId).ToString();
                }
                // The IDs keep the order of MasterEntitiesID and are joined with semicolons and no
                // trailing separator, so the example above gives "45;30".
                newDefine.EntitiesID = string.Join(";", resultIds);
            }
            
            return newDefine;
        }

        /// <summary>
        /// Decides whether a group's form list makes the group visible. A null or empty list is
        /// always false, so a group with no forms, or none left after filtering, is never shown.
        /// The per-form tests match those in FormCanVisible for each Authority value.
        /// </summary>
        protected virtual bool FormGropCanVisible(IList<FormDefine> formList)
        {
            if (formList == null || formList.Count < 1)
            {
                return false;
            }
            foreach (FormDefine formDef in formList)
            {
                switch (this.Authority)
                {
                    case AuthorityOptions.ReadOnly:
                        if (DataAuthority.CanReadForm(_context, formDef.ID))
                        {
                            return true;
                        }
                        return false;
                    case AuthorityOptions.PreferenceWrite:
                        // In PreferenceWrite mode a form counts only when it can be read but
                        // cannot be written. A form with write permission fails this test.
                        if (DataAuthority.CanReadForm(_context, formDef.ID) && !DataAuthority.CanWriteForm(_context, formDef.ID))
                        {
                            return true;
                        }
                        return false;
                    case AuthorityOptions.OnlyWrite:
                        if (DataAuthority.CanWriteForm(_context, formDef.ID))
                        {
                            return true;
                        }
                        return false;
                }
            }
            // Reached for an empty loop or when Authority matches none of the three cases.
            return false;
        }    
   
        /// <summary>
        /// Checks one form against the current Authority. ReadOnly needs CanReadForm,
        /// PreferenceWrite needs CanReadForm without CanWriteForm, and OnlyWrite needs
        /// CanWriteForm. A null form or any other Authority value gives false. Every form filter in
        /// this class goes through here, and because the method is virtual, an override changes all
        /// of them at once.
        /// </summary>
        public virtual bool FormCanVisible(FormDefine formDef) 
        {
            if (formDef == null)
            {
                return false;
            }
            switch (this.Authority)
            {
                case AuthorityOptions.ReadOnly:
                    if (DataAuthority.CanReadForm(_context, formDef.ID))
                    {
                        return true;
                    }
                    return false;
                case AuthorityOptions.PreferenceWrite:
                    if (DataAuthority.CanReadForm(_context, formDef.ID) && !DataAuthority.CanWriteForm(_context, formDef.ID))
                    {
                        return true;
                    }
                    return false;
                case AuthorityOptions.OnlyWrite:
                    if (DataAuthority.CanWriteForm(_context, formDef.ID))
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }

        }

        /// <summary>
        /// Loads the group's forms with the one-argument lookup, already filtered by
        /// FormCanVisible, and passes them to FormGropCanVisible. QueryFormGroup relies on this for
        /// its null result.
        /// </summary>
        public virtual bool FormGroupCanVisible(FormGroup formGroup)
        {
            if (formGroup == null)
            {
                return false;
            }
            return FormGropCanVisible(this.GetAllFormsInGroup(formGroup.ID));
        }

        #endregion

        #region IRunTimeViewCtlWithAuthority 成员


        /// <summary>
        /// Formula schemes of the task are filtered only by CanReadScheme, so the Authority mode
        /// plays no part here. The schemes come from a new formula definitions manager on each
        /// call, not from the view controller.
        /// </summary>
        public ICollection<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskId)
        {
            List<FormulaSchemeDefine> result = new List<FormulaSchemeDefine>();
            ICollection<FormulaSchemeDefine> schemes = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().GetAllFormulaSchemeDefines(taskId);
            // An empty collection returns the fresh empty list at once, so callers always receive
            // a List rather than the factory's collection.
            if (schemes.Count == 0) return result;
            foreach(FormulaSchemeDefine def in schemes)
            {
                if(DataAuthority.CanReadScheme(_context,def.ID))
                {
                    result.Add(def);
                }
            }
            return result;
        }

        #endregion
    }
}
