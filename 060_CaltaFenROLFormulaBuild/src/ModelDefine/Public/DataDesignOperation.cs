/*
 * Gives read-only design-time access to task, table, field-group, field, form-group, form,
 * data-region and data-link definitions, mostly by fetching a fresh design-time controller from
 * ViewDefinitionsManagerFactory or DataDefinitionsManagerFactory on each call. Tree browsing goes
 * through GetAllBaseDefine and GetAllBaseDefineExField, which decode an "FG"/"TD"-prefixed parent
 * key and merge the child lists of the single-level getters into one array. Form listing passes
 * through FilterFormDefines or FiltFormGroup, which drop InternalSurvey and StaticPage forms and
 * can narrow by a list of form IDs. GetAllFormGroupByTaskFormIds can put a synthetic group with ID
 * -2 first, built by AddTaskFormGroup. The only instance state is the context handed to the
 * constructor, and no method relies on another having been called first.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using System.Collections.Generic;
using System.Linq;
using System;
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public{
    /// <summary>
    /// 公式的基本设计时操作类，只能读取不可编辑
    /// </summary>
    public class DataDesignOperation : IDataOperation{
        
        /// <summary>
        /// Used only by AddTaskFormGroup as the ID of its synthetic task-wide group, so that group
        /// can be told apart from stored form groups.
        /// </summary>
        private const int taskGroupIdWhenNoTask = -2;

        /// <summary>
        /// 附报文档分组名称，不参与表单分组展示
        /// </summary>
        private const string AppendFormGroupName = "附报文档";

        /// <summary>
        /// 按任务显示的所有表单分组名称
        /// </summary>
        private const string otherGroupName = "所有表单分组";
        #region IDataOperation 成员

        /// <summary>
        /// Assigned once in the constructor and has no setter, so the context cannot change for the
        /// lifetime of the instance.
        /// </summary>
        private IContext _RolContext;
        public IContext RolContext{
            get { return _RolContext; }
        }

        #endregion 

        /// <summary>
        /// 传进来的自定义任务，取任务组的任务列表，目前传入的自定义任务可能是一个任务，所以先取第一个任务，之后如果禁止任务组设置为表达式，这里将不需要处理
        /// <remarks>只有取第一个任务不为空即可</remarks>
        /// </summary>
        /// <param name="taskIdList"></param>
        /// <returns></returns>
        public TaskDefine GetCustomTask(List<int> taskIdList) {
            // A null list throws here, and an empty list gives null; every ID after the first is
            // ignored.
            if (taskIdList.Count <= 0)
                return null;
#pragma warning disable 612           
            // Warning 612 (use of a member marked obsolete) is suppressed only around the
            // controller calls.
            IDesignTimeViewController dc = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            TaskDefine td = dc.QueryTaskDefine(taskIdList[0]);
#pragma warning restore
            return td;

        }

        /// <summary>
        /// 获取所有的任务组，这个方法将会优化，缓存任务组数据
        /// </summary>
        /// <param name="taskIdList">已经选中的任务的任务ID</param>
        /// <returns></returns>
        public IList<TaskDefine> GetAllTaskDefines(List<int> taskIdList) {
            
            #pragma warning disable 612
            IDesignTimeViewController dc = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();

            List<TaskDefine> tds = dc.GetAllTaskDefines();
#pragma warning restore
            // With no ID filter the controller's full list is returned as is, which may itself be
            // null.
            if (taskIdList == null || taskIdList.Count == 0) {
                return tds;
            }
            // With a filter but no tasks the result is null, not an empty list.
            if (tds == null || tds.Count == 0) {
                return null;
            }

            // The dictionary serves only as a set for fast lookup; a duplicate ID in taskIdList
            // makes Add throw ArgumentException.
            Dictionary<int, int> dic = new Dictionary<int, int>(taskIdList.Count);
            foreach (int id in taskIdList) {
                dic.Add(id, id);
            }
            {
                // The result keeps the controller's task order, not the filter's order, and IDs
                // with no matching task are dropped. Example: tasks [1,2,3] with filter [3,1,9]
                // give [1,3].
                IList<TaskDefine> ret = new List<TaskDefine>(tds.Count);
                foreach (TaskDefine td in tds) {
                    if (dic.ContainsKey(td.ID)) {
                        ret.Add(td);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// The context is stored without any null check.
        /// </summary>
        public DataDesignOperation(IContext rolContext) {
            _RolContext = rolContext;
        }


        public TableDefine GetTable(int tableId) {
            // Makes the same controller call as QueryTableDefine.
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefine (tableId);
        }
        /// <summary>
        /// 获取指定用户数据表
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <returns></returns>
        public List<TableDefine> GetAllTable(int parentGroupId) {
            List<TableDefine> bfmeTables = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefineByGroupId(parentGroupId);
            // A null controller result passes through as null, while an empty result gives an
            // empty list.
            if (bfmeTables == null) {
                return null;
            }
            // The elements are copied into a new list, so adding or removing items in the returned
            // list leaves the controller's list unchanged.
            List<TableDefine> ret = new List<TableDefine>();
            foreach (TableDefine bfmt in bfmeTables) {

                ret.Add(bfmt);
            }
            return ret;
        }

        /// <summary>
        /// 获取表下定义的字段
        /// </summary>
        /// <param name="parentTableId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetAllFieldInTable(int parentTableId) {
            // Same null and copy behaviour as GetAllTable; GetAllFieldsInTable further down
            // returns the controller's collection without copying.
            List<FieldDefine> bfmeTables = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().GetAllFieldsInTable(parentTableId);
            if (bfmeTables == null) {
                return null;
            }
            List<FieldDefine> ret = new List<FieldDefine>();
            foreach (FieldDefine bfmt in bfmeTables) {

                ret.Add(bfmt);
            }
            return ret;
        }

        /// <summary>
        /// 获取跟字段组
        /// </summary>
        /// <returns></returns>
        public List<FieldGroup> GetRootFieldGroup(int taskId) {
            //此处由于之前的任务组都可见，目前没必要每个任务里找自己的，之前理解为每个任务的分组是单独的，现在还共享
            List<FieldGroup> fieldGroup = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryAllRootFieldGroupsInTask(taskId);
            // Fallback used when the task has no root groups of its own: a root group whose Title
            // equals the task's Title is taken instead.
            if (fieldGroup == null || fieldGroup.Count == 0) {
                fieldGroup = new List<FieldGroup>();
                //获取所有任务的根分组
                List<FieldGroup> rootGroups = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryAllRootFieldGroups();
                IDesignTimeViewController dc = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
                
                TaskDefine task = dc.QueryTaskDefine(taskId);
                // An unknown task ID gives null.
                if (task == null)
                    return null;
                // Only the first title match is kept. Example: root groups titled "B", "A", "A"
                // for task "A" give just the first "A" group.
                foreach (FieldGroup fg in rootGroups) {
                    if (fg.Title == task.Title) {
                        fieldGroup.Add(fg);
                        break;
                    }
                }
                // When no title matches, the result is null rather than an empty list.
                if (fieldGroup.Count == 0) {
                    return null;
                }
            }
            // The list is copied, so callers can change the result without touching the
            // controller's list.
            List<FieldGroup> ret = new List<FieldGroup>();
            foreach (FieldGroup bfmt in fieldGroup) {

                ret.Add(bfmt);
            }
            return ret;
        }

        /// <summary>
        /// 获取某个字段组下面的直接子组
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <returns></returns>
        public List<FieldGroup> GetFieldGroup(int parentGroupId) {
            // Null from the controller passes through as null; otherwise the children are copied
            // into a new list.
            List<FieldGroup> fieldGroup = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().GetChildFieldGroups(parentGroupId);
            if (fieldGroup == null) {
                return null;
            }
            List<FieldGroup> ret = new List<FieldGroup>();
            foreach (FieldGroup bfmt in fieldGroup) {

                ret.Add(bfmt);
            }
            return ret;
        }

        /// <summary>
        /// 获取分组下所有字段
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetAllField(int parentGroupId) {
            // Returns the fields directly under the group, with the same null and copy rules as
            // GetFieldGroup.
            List<FieldDefine> fieldGroup = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().GetAllFieldsInGroup(parentGroupId);
            if (fieldGroup == null) {
                return null;
            }
            List<FieldDefine> ret = new List<FieldDefine>();
            foreach (FieldDefine bfmt in fieldGroup) {

                ret.Add(bfmt);
            }
            return ret;
        }


        /// <summary>
        /// 获取字段组，字段以及数据表的组合数据，目前就分组-字段-数据表，把分组数据放第一位
        /// </summary>
        /// <param name="parentId">父Id可能由多种组合，目前将FG作为父ID前缀表示字段分组，TD作为前缀表示数据表，字段暂时仅做扩展性的考量无其他用途</param>
        /// <param name="taskId">任务ID没有什么用途，保留先</param>
        /// <returns></returns>
        public BaseDefine[] GetAllBaseDefine(string parentId, int taskId) {

            List<FieldGroup> fieldGroups = null;
            List<FieldDefine> fields = null;
            List<FieldDefine> fieldInTable = null;
            List<TableDefine> tables = null;
            int tableCount = 0;
            int fieldInTableCount = 0;
            int groupCount = 0;
            int fieldCount = 0;
            // An empty key means the root level, where only root field groups are listed and no
            // fields or tables.
            if (string.IsNullOrEmpty(parentId)) {
                //没有父节点代表第一次进来
                fieldGroups = GetRootFieldGroup(taskId);

            } else {

                // The key is a two-character prefix followed by a decimal ID. Example: "FG15"
                // gives pre "FG" and parent 15. A key shorter than two characters throws
                // ArgumentOutOfRangeException, and a non-numeric remainder, including the empty
                // remainder of "FG", throws FormatException.
                string pre = parentId.Substring(0, 2);
                string id = parentId.Substring(2, parentId.Length - 2);
                int parent = Convert.ToInt32(id);
                // Any prefix other than "FG" or "TD" leaves every list null, so an empty array is
                // returned.
                switch (pre) {
                    case "FG": {
                            fieldGroups = GetFieldGroup(parent);
                            // For a group key, the same numeric ID is used as the parent for
                            // subgroups, fields and tables in three separate queries.
                            fields = GetAllField(parent);//点击分组，把子分组、子字段和数据表弄出来，这几部分是分开获取的
                            tables = GetAllTable(parent);
                        }
                        break;
                    case "TD": {
                            // For a table key only the table's fields are listed.
                            fieldInTable = GetAllFieldInTable(parent);
                        }
                        break;
                }
            }
            groupCount = (fieldGroups == null) ? 0 : fieldGroups.Count;
            fieldCount = fields == null ? 0 : fields.Count;
            tableCount = tables == null ? 0 : tables.Count;
            fieldInTableCount = fieldInTable == null ? 0 : fieldInTable.Count;
            // The array is sized to the exact total, so the four copy loops below fill it
            // completely with i ending at allCount.
            int allCount =  groupCount + fieldCount + tableCount + fieldInTableCount;
            BaseDefine[] basedefs = new BaseDefine[allCount];
            int i = 0;

            // Fixed order: groups, then group fields, then tables, then table fields. Example:
            // "FG7" with 2 subgroups, 3 fields and 1 table gives indices 0-1 groups, 2-4 fields
            // and 5 the table.
            if (fieldGroups != null && groupCount != 0) {
                foreach (FieldGroup fg in fieldGroups.ToArray()) {
                    basedefs[i++] = fg;
                }
            }
            if (fields != null && fieldCount != 0) {
                foreach (FieldDefine fd in fields.ToArray()) {
                    basedefs[i++] = fd;
                }
            }
            if (tables != null && tableCount != 0) {
                foreach (TableDefine fd in tables.ToArray()) {
                    basedefs[i++] = fd;
                }
            }
            if (fieldInTable != null && fieldInTableCount != 0) {
                foreach (FieldDefine fd in fieldInTable.ToArray()) {
                    basedefs[i++] = fd;
                }
            }
            return basedefs;
        }

        /// <summary>
        /// 选择一个字段组的时候，可能会要求将所有子分组和子数据表显示处理，将它区分开来
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public BaseDefine[] GetAllBaseDefineExField(string parentId, int taskId) {
            List<FieldGroup> fieldGroups = null;
            List<TableDefine> tables = null;
            int tableCount = 0;
            int groupCount = 0;
            if (string.IsNullOrEmpty(parentId)) {
                //没有父节点代表第一次进来
                fieldGroups = GetRootFieldGroup(taskId);

            } else {

                // Key parsing matches GetAllBaseDefine and throws the same exceptions on a
                // malformed key.
                string pre = parentId.Substring(0, 2);
                string id = parentId.Substring(2, parentId.Length - 2);
                int parent = Convert.ToInt32(id);
                // Only "FG" is handled here, so a "TD" key gives an empty array, unlike in
                // GetAllBaseDefine.
                switch (pre) {
                    case "FG": {
                            fieldGroups = GetFieldGroup(parent);
                            tables = GetAllTable(parent);
                        }
                        break;

                }
            }
            groupCount = fieldGroups == null ? 0 : fieldGroups.Count;
            tableCount = tables == null ? 0 : tables.Count;

            int allCount = groupCount + tableCount;
            BaseDefine[] basedefs = new BaseDefine[allCount];
            // The empty array is returned early, before any copying.
            if (allCount == 0) {
                return basedefs;
            }
            int i = 0;
            if (fieldGroups != null && groupCount != 0) {
                foreach (FieldGroup fg in fieldGroups.ToArray()) {
                    basedefs[i++] = fg;
                }
            }

            if (tables != null && tableCount != 0) {
                foreach (TableDefine fd in tables.ToArray()) {
                    basedefs[i++] = fd;
                }
            }

            return basedefs;
        }


        /// <summary>
        /// 过滤掉时间戳类型的字段
        /// </summary>
        /// <param name="sour"></param>
        /// <returns></returns>
        public List<FieldDefine> FilterFieldTimeStamp(List<FieldDefine> sour) {
            // Null input gives null, and an empty list is returned as the same instance rather
            // than a copy.
            if (sour == null) {
                return null;
            }
            if (sour.Count == 0) {
                return sour;
            }
            List<FieldDefine> ret = new List<FieldDefine>(sour.Count);
            foreach (FieldDefine f in sour) {
                // Only fields whose Type is FieldType.TimeSpan are dropped; all others are kept in
                // their original order in a new list.
                if (f.Type != FieldType.TimeSpan) {
                    ret.Add(f);
                }
            }
            return ret;
        }

        #region Page
        /// <summary>
        /// 获取任务下面的根任务表单分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetRootFormGroup(int taskId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryRootGroupsByTask(taskId);
        }

        /// <summary>
        /// 获取指定的父分组下的所有子分组
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public IList<FormGroup> GetChildFormGroups(int parentId) {
            // Returns only the direct children, without recursing.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetChildFormGroups(parentId);
        }

        

        /// <summary>
        /// Converts the integer IDs to decimal strings so the string-based filter can compare them
        /// with ID.ToString(). Example: [5,12] becomes ["5","12"]. A null list becomes an empty
        /// list, which means no ID filter.
        /// </summary>
        public IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<int> showIds) {
            if (showIds == null)
                return GetAllChildFormDefineByIds(parentId, new List<string>());
            List<string> ids = new List<string>();
            foreach (int id in showIds)
                ids.Add(id.ToString());
            return GetAllChildFormDefineByIds(parentId, ids);
        }

        /// <summary>
        ///  按任务ID获取该任务下面的所有启用的页面
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormDefine> GetAllChildFormDefineInTask(int taskId, List<string> showIds) {
            // The task's forms go through the same type and ID filter as group-based listing.
            List<FormDefine> forms = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryAllFormDefinesByTask(taskId);
            return FilterFormDefines(forms, showIds);
        }

        public IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<string> showIds){
            IList<FormDefine> formList;
            // An empty or negative parentId lists every form. Example: "-2", the synthetic group
            // ID, lands here and yields all forms, not only the task's forms. A non-numeric
            // parentId throws FormatException.
            if(string.IsNullOrEmpty(parentId) || Convert.ToInt32(parentId)<0){
                formList = GetAllFormDefine();
            }
            else{
                formList = GetAllChildFormDefine(Convert.ToInt32(parentId));
            }
            return FilterFormDefines(formList, showIds);
        }

        /// <summary>
        /// A null or empty input gives null, while input whose forms are all filtered out gives an
        /// empty list.
        /// </summary>
        private IList<FormDefine> FilterFormDefines(IList<FormDefine> formList, List<string> showIds) {
            if (formList == null || formList.Count == 0)
                return null;
            IList<FormDefine> filterList = new List<FormDefine>();
            foreach (FormDefine formDefine in formList) {
                // A non-empty showIds narrows the result to the listed IDs; both branches always
                // drop InternalSurvey and StaticPage forms. Example: showIds ["3"] with form 3
                // being a StaticPage and form 4 unlisted gives an empty list.
                if (showIds != null && showIds.Count != 0) {
                    // The match is by exact string, so "05" does not match ID 5.
                    if (showIds.Contains(formDefine.ID.ToString()) &&
                        formDefine.FormType != FormType.InternalSurvey &&
                        formDefine.FormType != FormType.StaticPage) {
                        filterList.Add(formDefine);
                    }
                } else if (formDefine.FormType != FormType.InternalSurvey &&
                        formDefine.FormType != FormType.StaticPage) {
                    filterList.Add(formDefine);
                }
            }
            return filterList;
        }

        /// <summary>
        /// 查询下一级分组
        /// </summary>
        public IList<FormGroup> GetChildFormGroupInTask(int taskId){
            // Makes the same controller call as GetRootFormGroup; GetAllFormGroupByTaskFormIds
            // uses this one when no form IDs are given.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryRootGroupsByTask(taskId);
        }


        /// <summary>
        /// 按分组ID查询所有的表单
        /// </summary>
        public IList<FormDefine> GetAllChildFormDefine(int parentId) {
            // Passes true as the second argument, while FiltFormGroup passes false for the same
            // query.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllFormsInGroup(parentId, true);
        }


        /// <summary>
        /// 获取所有的表单
        /// </summary>
        public List<FormDefine> GetAllFormDefine() {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryAllFormDefines();
        }


        /// <summary>
        /// 根据ID查找一个表单信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FormDefine QueryFormDefineById(int id) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryFormById(id);
        }

        /// <summary>
        /// 先查询这个表单定义的分组，如果没有分组则按照任务确定分组。
        /// 如果分组查询表达式没有选定，则表达式在指定任务下查询的表单里查询。
        /// </summary>
        /// <param name="formDefineId"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public int QueryFirstFormGroupId(int formDefineId, int taskId) {
            // When the form belongs to groups, the ID of the first one returned by the controller
            // wins.
            IList<FormGroup> groups = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetFormGroupsByFormId(formDefineId);
            if (groups.Count < 1) {
                // With no group, taskId is passed as the group ID of the query; the result is
                // taskId if the form is found there, else -1. Example: form 8 with no groups and
                // taskId 3, where the query for 3 lists form 8, returns 3.
                IList<FormDefine> forms = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllFormsInGroup(taskId,true);
                bool ret = false;
                foreach (FormDefine form in forms) {
                    if (formDefineId == form.ID) {
                        ret = true;
                        break;
                    }
                }
                if (ret) {
                    return taskId;
                } else {
                    return -1;
                }
            } else {
                return groups[0].ID;
            }

        }

        /// <summary>
        /// 查询这个表单定义的第一个分组，没有分组则返回空
        /// </summary>
        /// <param name="formDefineId"></param>
        /// <returns></returns>
        public FormGroup QueryFirstFormGroupDefine(int formDefineId) {
            IList<FormGroup> groups = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetFormGroupsByFormId(formDefineId);
            // An empty group list gives null; otherwise the first group is returned, as in
            // QueryFirstFormGroupId.
            if (groups.Count < 1) {
                return null;
            } else {
                return groups[0];
            }

        }

        public IList<FormGroup> FiltFormGroup(IList<FormGroup> formGroups, List<int> formDefineIds){
            IList<FormGroup> filtedFormGroups = new List<FormGroup>();
            // The flag is reset after each group so that one group's match does not carry over to
            // the next.
            bool contain = false;
            IDesignTimeViewController dc = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            if(formDefineIds == null || formDefineIds.Count == 0){
                foreach(FormGroup fg in formGroups){
                    // The appendix-document group is always skipped by exact title, whether or not
                    // it holds visible forms.
                    if (fg.Title == AppendFormGroupName){
                        continue;
                    }
                    // Makes one controller query per group. A group is kept only if at least one
                    // of its forms is neither InternalSurvey nor StaticPage. Example: a group with
                    // only a StaticPage form is dropped, and a group with a StaticPage form and a
                    // normal form is kept.
                    IList<FormDefine> filds = dc.GetAllFormsInGroup(fg.ID, false);
                    foreach(FormDefine fd in filds){
                        if (fd.FormType != FormType.InternalSurvey &&
                        fd.FormType != FormType.StaticPage){
                            contain = true;
                            break;
                        }
                    }
                    if(contain){
                        filtedFormGroups.Add(fg);
                    }
                    contain = false;
                }
            }
            else{
                foreach(FormGroup fg in formGroups){
                    if (fg.Title == AppendFormGroupName) {
                        continue;
                    }
                    IList<FormDefine> filds = dc.GetAllFormsInGroup(fg.ID, false);
                    foreach(FormDefine fd in filds){
                        // With IDs given, a group is kept only if one of its visible forms is in
                        // formDefineIds.
                        if(formDefineIds.Contains(fd.ID) &&
                        fd.FormType != FormType.InternalSurvey &&
                        fd.FormType != FormType.StaticPage){
                            contain = true;
                            break;
                        }
                    }
                    if(contain){
                        filtedFormGroups.Add(fg);
                    }
                    contain = false;
                }
            }
            return filtedFormGroups;
        }



        /// <summary>
        /// 根据优先级获取表单分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formDefineIds"></param>
        /// <returns></returns>
        public IList<FormGroup> GetAllFormGroupByTaskFormIds(int taskId, List<int> formDefineIds) {

            // Throws ApplicationException only when both the task ID (zero or less) and the form
            // ID list (null or empty) are missing.
            if (taskId <= 0) {
                if (formDefineIds == null || formDefineIds.Count == 0) {
                    throw new ApplicationException("错误，表单分组查询需要至少任务ID和表单列表ID中一个");
                }
            }
            IList<FormGroup> subActionIds;
            // With form IDs, each form's first group is collected, and the dictionary keeps one
            // entry per group ID; forms without a group contribute nothing. .NET does not
            // guarantee that dictionary Values come out in insertion order.
            if (formDefineIds != null && formDefineIds.Count != 0) {

                Dictionary<int, FormGroup> fgs = new Dictionary<int, FormGroup>();
                FormGroup fg;
                foreach (int da in formDefineIds) {
                    fg = QueryFirstFormGroupDefine(da);
                    if (fg != null && !fgs.ContainsKey(fg.ID)) {
                        fgs.Add(fg.ID, fg);
                    }
                }
                subActionIds = fgs.Values.ToList();
            } else {
                subActionIds = GetChildFormGroupInTask(taskId);
            }
            // The same IDs are applied again, so a collected group survives only if it holds one
            // of the listed forms as a visible form.
            subActionIds = FiltFormGroup(subActionIds, formDefineIds);
            {
                // AddTaskFormGroup is called even when taskId is zero or less; it puts the
                // synthetic group first only when the task has forms.
                FormGroup allFormGroup = AddTaskFormGroup(taskId);
                if (allFormGroup != null) {
                    
                    subActionIds.Insert(0, allFormGroup);
                }
                return subActionIds;
            }
        }

        /// <summary>
        /// 增加任务表单分组，指定任务以所有表单分组分组显示
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private FormGroup AddTaskFormGroup(int taskId) {
            //根据任务查找表单，将这些表单封装到一个表单分组里面，主要显示 按任务
            int tId = taskId;
            //具体的表单
            List<FormDefine> fds = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryAllFormDefinesByTask(taskId);
            // A task with no forms gets no synthetic group.
            if (fds == null || fds.Count == 0) {
                //没有表单则不需要这个按任务的分组
                return null;
            }
            // The ID is always -2, whatever the task.
            tId = taskGroupIdWhenNoTask;
            //目前指定为文件独有的任务分组,这里只有ID是不可用的，查询的时候判断是不是-2，是的话就用任务ID查询所有表单
            FormGroup taskGroup = new FormGroup();
            // Only ID and Title are set, and the task's forms are not attached to the group.
            taskGroup.ID = tId;
            taskGroup.Title = otherGroupName;
            return taskGroup;
        }

        /// <summary>
        /// 获取一个表单下所有的数据视图
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<DataRegionDefine> GetAllDataRegionInForm(int formId) {
            // Makes the same controller call as GetAllRegionsInForm.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllRegionsInForm(formId);
        }

        /// <summary>
        /// 按表单查询定义的所有数据集
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<DataLinkDefine> GetAllDataLinkInForm(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllLinksInForm(formId);
        }


        /// <summary>
        /// 获取字段枚举的实体关系Id
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public string GetEnumEntityViewId(int fieldId) {
            IDataDefinitionsDesignController dc = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            FieldDefine f = dc.QueryFieldDefine(fieldId);
            // A ReferField of 0 means the field refers to nothing, and the result is null.
            if (f.ReferField != 0) {
                // Follows the reference once, to the referenced field's owning table, and returns
                // the ID of that table's default entity view as a string. Example: field 10
                // referring to field 42, which is owned by table 7, returns the ID of table 7's
                // default entity view.
                f = dc.QueryFieldDefine(f.ReferField);
                int tableId = f.OwnerTableID;
                EntityViewDefine dt = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController().GetDefaultEntityViewByTable(tableId);
                return dt.ID.ToString();
            }
            return null;
        }

        /// <summary>
        /// 当点击的是页面视图时，显示视图下所设置的条件
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataRegionDefine(dataRegionId);
        }

        /// <summary>
        /// 查找表单设计
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public FormDefine QueryFormById(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryFormById(formId);
        }

        

        /// <summary>
        /// 获取表单下所有数据视图
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public IList<DataRegionDefine> GetAllRegionsInForm(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllRegionsInForm(formId);
        }

        /// <summary>
        /// 存储表达式之前判断单表数据集下该字段是否已经存在
        /// </summary>
        /// <param name="fieldCode"></param>
        /// <param name="singleTableId"></param>
        /// <returns></returns>
        public FieldDefine QueryFieldByCodeInTable(string fieldCode, int singleTableId) {
            // Returns whatever the controller finds for the code within that one table.
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefineByCodeInTable(fieldCode, singleTableId);
        }

        public TableDefine QueryTableDefine(int singleTableId) {
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefine(singleTableId);
        }

        public TableDefine QueryTableDefineByCode(string dw) {
            // The controller call returns a single TableDefine for the code.
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryTableDefinesByCode(dw);
        }

        /// <summary>
        /// 获取一个表下所有的字段
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public ICollection<FieldDefine> GetAllFieldsInTable(int tableId) {
            // Returns the controller's collection directly, unlike GetAllFieldInTable, which
            // copies it.
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().GetAllFieldsInTable(tableId);
        }

        /// <summary>
        /// 按照任务获取任务下所有表单
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public IList<FormDefine> GetAllFormByTask(int taskId) {
            // Unlike GetAllChildFormDefineInTask, this applies no filter, so InternalSurvey and
            // StaticPage forms are included.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryAllFormDefinesByTask(taskId);
        }

        public IList<TaskDefine> GetAllTaskDefines() {
            // Unlike the overload taking taskIdList, this one applies no filter and does not
            // suppress warning 612.
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().GetAllTaskDefines();
        }


        /// <summary>
        /// 按任务ID查询任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public TaskDefine QueryTaskDefine(int taskId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryTaskDefine(taskId);
        }

        /// <summary>
        /// 根据字段ID查询字段
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public FieldDefine QueryFieldByID(int fieldId) {
            return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController().QueryFieldDefine(fieldId);
        }

        public DataLinkDefine QueryDataLinkById(int dataLinkId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController().QueryDataLinkDefine(dataLinkId);
        }
        #endregion
    }
}
