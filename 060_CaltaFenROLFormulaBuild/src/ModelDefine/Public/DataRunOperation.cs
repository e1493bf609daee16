/*
 * Answers metadata lookups for formula building: tasks, field groups, tables, fields, form groups,
 * forms, data regions and links. Definition lookups go through a controller from
 * DataDefinitionsManagerFactory or ViewDefinitionsManagerFactory created on each call. Task and
 * form queries go through a permission-checked controller built from the IContext given to the
 * constructor. GetAllBaseDefine and GetAllBaseDefineExField expand one node of a definition tree,
 * addressed by a two-letter prefix plus a numeric id, into a flat BaseDefine array.
 * GetAllFormGroupByTaskFormIds gathers form groups, keeps the ones holding a visible, readable
 * form, and puts a synthetic all-forms group in front. The parameterless constructor leaves the
 * context null, so every member that reads RolContext then passes null on.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public {
    public class DataRunOperation : IDataOperation {
        /// <summary>
        /// Profile section that GetCustomTask reads to find the user's stored default task id.
        /// </summary>
        public const string DefaultTaskProfileSection = "entitymanage_task_default";

        /// <summary>
        /// ID given to the synthetic group built by AddTaskFormGroup; it differs from the -1 that
        /// QueryFirstFormGroupId returns for "not found".
        /// </summary>
        private static readonly int taskGroupIdWhenNoTask = -2;

        /// <summary>
        /// Replaces the task list only when TaskIds is missing or null and TaskId is missing or not
        /// positive. For example, {TaskId: 0} with no TaskIds returns a new FormulaAccessList
        /// holding every task id the context may see, while {TaskId: 5} returns sour unchanged.
        /// Convert.ToInt32 turns a null TaskId into 0, so null counts as zero; a non-numeric value
        /// throws.
        /// </summary>
        public static Dictionary<String, Object> ReturnFormulaAccessWithAllTask(Dictionary<String, Object> sour, IContext rolContext) {
            bool needQueryAllTask = false;
            Object taskIds;
            if(!sour.TryGetValue("TaskIds", out taskIds)) {
                needQueryAllTask = true;
            }
            else if(taskIds == null) {
                needQueryAllTask = true;
            }

            bool taskIdIsZero = false;
            // The taskIds variable is reused here to hold the single TaskId value.
            if(!sour.TryGetValue("TaskId", out taskIds)) {
                taskIdIsZero = true;
            }
            else if(Convert.ToInt32(taskIds) <= 0) {
                taskIdIsZero = true;
            }

            // Both conditions must hold; a present TaskIds list or a positive TaskId keeps the
            // caller's scope.
            needQueryAllTask = needQueryAllTask && taskIdIsZero;

            if(needQueryAllTask) {
                var runTimeViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
                var allTask = runTimeViewCtrl.GetAllTaskDefines();
                List<int> taskIdList = new List<int>(allTask.Count);
                foreach(var task in allTask) {
                    taskIdList.Add(task.ID);
                }

                // The result wraps sour in a FormulaAccessList, so the caller gets a different
                // object back in this branch only.
                var formulaAccess = new FormulaAccessList(sour);
                formulaAccess.TaskIds = taskIdList;

                return formulaAccess;
            }

            return sour;
        }


        private IContext _RolContext;
        public IContext RolContext {
            get {
                return _RolContext;
            }
        }

        /// <summary>
        /// Looks up the user id through the ROL context; GetCustomTask and the error message in
        /// GetRootFieldGroup use it.
        /// </summary>
        private static int GetUserId(IContext context) {
            var rolContext = Context.GetRolContext(context);
            return rolContext.UserID;
        }

        public DataRunOperation() {
        }
        public DataRunOperation(IContext rolContext) {
            _RolContext = rolContext;
        }

        /// <summary>
        /// Picks one task from taskIdList. If the user has a profile entry, its Contents are parsed
        /// as a task id. That task is used when it is in the list; otherwise the first list entry
        /// is used. For example, a stored "7" with list [3,7] gives task 7, and with [3,5] gives
        /// task 3. Without a profile, the first authorized task in the filtered list is used, or
        /// null. A non-numeric profile value throws FormatException, and an empty list throws in
        /// the fallback.
        /// </summary>
        public TaskDefine GetCustomTask(List<int> taskIdList) {
            var profileServices = new ProfileServices();
            ProfileDef<String> userTaskDefineInput = new ProfileDef<string>();
            userTaskDefineInput.UserID = GetUserId(_RolContext);
            userTaskDefineInput.Section = DefaultTaskProfileSection;
            userTaskDefineInput.IsSerialize = false;
            ProfileDef<String> userTaskDefine = userTaskDefineInput;

            // The as-cast gives null for any other result type, which sends control to the
            // no-profile branch.
            userTaskDefine = profileServices.QueryProfile<String>(userTaskDefine) as ProfileDef<String>;
            var dataAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(RolContext);

            TaskDefine defaultTask = null;
            if(userTaskDefine != null) {
                int userDefaultTask = int.Parse(userTaskDefine.Contents);
                bool isFindTask = false;
                foreach(var taskId in taskIdList) {
                    if(userDefaultTask == taskId) {
                        defaultTask = dataAccess.QueryTaskDefine(userDefaultTask);
                        isFindTask = true;
                        break;
                    }
                }

                // The stored task is not among the allowed ids, so the first allowed id is used
                // instead.
                if(false == isFindTask) {
                    defaultTask = dataAccess.QueryTaskDefine(taskIdList[0]);
                }
            }
            else {
                // A null or empty taskIdList makes GetAllTaskDefines return every authorized task,
                // so the first one overall is chosen.
                var taskDefineColl = GetAllTaskDefines(taskIdList);
                if(taskDefineColl != null && taskDefineColl.Count != 0) {
                    defaultTask = taskDefineColl[0];
                }
                else {
                    defaultTask = null;
                }
            }


            return defaultTask;
        }

        /// <summary>
        /// Filters the authorized tasks by id while keeping the controller's order, not the order
        /// of taskIdList. A null or empty filter returns the unfiltered result, which may itself be
        /// null. A filter with no tasks available returns null. Duplicate ids in taskIdList make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public IList<TaskDefine> GetAllTaskDefines(List<int> taskIdList) {
            var dataAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(RolContext);
            List<TaskDefine> allTasks = dataAccess.GetAllTaskDefines();
            if(taskIdList == null || taskIdList.Count == 0) {
                return allTasks;
            }

            if(allTasks == null || allTasks.Count == 0) {
                return null;
            }

            Dictionary<int, int> taskIdDic = new Dictionary<int, int>(taskIdList.Count);
            foreach(var item in taskIdList) {
                taskIdDic.Add(item, item);
            }

            IList<TaskDefine> filterTaskResult = new List<TaskDefine>(allTasks.Count);
            foreach(var item in allTasks) {
                if(taskIdDic.ContainsKey(item.ID)) {
                    filterTaskResult.Add(item);
                }
            }

            return filterTaskResult;
        }

        public TableDefine GetTable(int tableId) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(tableId);
        }

        /// <summary>
        /// Copies the group's tables into a new List. A null result from the controller stays null;
        /// an empty one becomes an empty list.
        /// </summary>
        public List<TableDefine> GetAllTable(int parentGroupId) {
            ICollection<TableDefine> allTables = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController().QueryTableDefineByGroupId(parentGroupId);

            if(allTables == null) {
                return null;
            }

            List<TableDefine> allTableList = new List<TableDefine>();
            foreach(var item in allTables) {
                allTableList.Add(item);
            }

            return allTableList;
        }

        /// <summary>
        /// Same copy pattern as GetAllTable, for the fields of one table.
        /// </summary>
        public List<FieldDefine> GetAllFieldInTable(int parentTableId) {
            ICollection<FieldDefine> allFields = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController().GetAllFieldsInTable(parentTableId);

            if(allFields == null) {
                return null;
            }

            List<FieldDefine> allFieldList = new List<FieldDefine>();
            foreach(var item in allFields) {
                allFieldList.Add(item);
            }

            return allFieldList;
        }

        /// <summary>
        /// Returns the task's root field groups. When the controller has none, it scans all root
        /// field groups for the first one whose Title equals the task's Title. It returns null when
        /// nothing matches. It throws NullReferenceException with a message naming the user and
        /// task when the permission-checked lookup gives no task.
        /// </summary>
        public List<FieldGroup> GetRootFieldGroup(int taskId) {
            var allRootFieldGroups = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController().QueryAllRootFieldGroupsInTask(taskId);

            if(allRootFieldGroups == null || allRootFieldGroups.Count == 0) {
                allRootFieldGroups = new List<FieldGroup>();
                ICollection<FieldGroup> totalGroups = DataDefinitionsManagerFactory
                    .NewInstance().GetRuntimeController().QueryAllRootFieldGroups();

                var dataAccess = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(RolContext);

                var task = dataAccess
                    .QueryTaskDefine(taskId);

                if(task == null) {
                    throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", GetUserId(RolContext), taskId));
                }

                // The break keeps only the first group with a matching title, so the fallback
                // yields at most one group.
                foreach(var item in totalGroups) {
                    if(item.Title == task.Title) {
                        allRootFieldGroups.Add(item);
                        break;
                    }
                }

                if(allRootFieldGroups.Count == 0) {
                    return null;
                }
            }

            // Both paths end by copying into a fresh List, so callers can change the result
            // without touching the controller's collection.
            List<FieldGroup> allRootFieldGroupList = new List<FieldGroup>();
            foreach(var item in allRootFieldGroups) {
                allRootFieldGroupList.Add(item);
            }

            return allRootFieldGroupList;
        }

        /// <summary>
        /// Child field groups of one group, copied into a new List; null stays null.
        /// </summary>
        public List<FieldGroup> GetFieldGroup(int parentGroupId) {
            ICollection<FieldGroup> allFieldGroups = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController().GetChildFieldGroups(parentGroupId);

            if(allFieldGroups == null) {
                return null;
            }

            List<FieldGroup> allFieldGroupList = new List<FieldGroup>();
            foreach(var item in allFieldGroups) {
                allFieldGroupList.Add(item);
            }

            return allFieldGroupList;
        }

        /// <summary>
        /// Fields directly in one field group, copied the same way.
        /// </summary>
        public List<FieldDefine> GetAllField(int parentGroupId) {
            ICollection<FieldDefine> allFields = DataDefinitionsManagerFactory
                .NewInstance().GetRuntimeController().GetAllFieldsInGroup(parentGroupId);

            if(allFields == null) {
                return null;
            }

            List<FieldDefine> allFieldList = new List<FieldDefine>();
            foreach(var item in allFields) {
                allFieldList.Add(item);
            }

            return allFieldList;
        }


        /// <summary>
        /// Removes Timestamp fields. Null input returns null. Empty input returns the same list
        /// instance. Otherwise a new list is returned and the input is left unchanged.
        /// </summary>
        public List<FieldDefine> FilterFieldTimeStamp(List<FieldDefine> sour) {
            if(sour == null) {
                return null;
            }

            if(sour.Count == 0) {
                return sour;
            }
            List<FieldDefine> result = new List<FieldDefine>(sour.Count);
            foreach(var item in sour) {
                if(item.Type != FieldType.Timestamp) {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Expands one tree node into its children. An empty parentId gives the task's root field
        /// groups. "FG12" gives child groups, fields and tables of group 12. "TD5" gives the fields
        /// of table 5. Any other prefix gives an empty array. Results are always ordered groups,
        /// fields, tables, then table fields.
        /// </summary>
        public BaseDefine[] GetAllBaseDefine(string parentId, int taskId) {
            List<FieldGroup> fieldGroupList = null;
            List<FieldDefine> fieldList = null, entityFieldColl = null;
            List<TableDefine> tableList = null;

            int childFieldGroupCount = 0;
            int childFieldCount = 0, childEntityCount = 0, childEntityFieldCount = 0, allCount = 0;

            if(string.IsNullOrEmpty(parentId)) {
                fieldGroupList = GetRootFieldGroup(taskId);
            }
            else {
                // The first two characters select the node kind and the rest must be an integer.
                // An id shorter than two characters throws ArgumentOutOfRangeException, and a
                // non-numeric suffix throws FormatException.
                string taget = parentId.Substring(0, 2);
                string idVal = parentId.Substring(2, parentId.Length - 2);
                int intVal = Convert.ToInt32(idVal);


                switch(taget) {
                    case "FG":
                        fieldGroupList = GetFieldGroup(intVal);
                        fieldList = GetAllField(intVal);
                        tableList = GetAllTable(intVal);
                        break;
                    case "TD":
                        entityFieldColl = GetAllFieldInTable(intVal);
                        break;

                }
            }

            childFieldGroupCount = fieldGroupList == null ? 0 : fieldGroupList.Count;
            childFieldCount = fieldList == null ? 0 : fieldList.Count;
            childEntityCount = tableList == null ? 0 : tableList.Count;
            childEntityFieldCount = entityFieldColl == null ? 0 : entityFieldColl.Count;
            // The array is sized to the exact sum of the four counts, so the sequential location
            // index below fills it with no gaps and no overflow.
            allCount = childFieldGroupCount + childFieldCount + childEntityCount + childEntityFieldCount;

            BaseDefine[] allBaseDefineArr = new BaseDefine[allCount];

            int location = 0;
            if(fieldGroupList != null && childFieldGroupCount != 0) {
                foreach(FieldGroup fieldGroup in fieldGroupList.ToArray()) {
                    allBaseDefineArr[location++] = fieldGroup;
                }
            }

            if(fieldList != null && childFieldCount != 0) {
                foreach(FieldDefine field in fieldList.ToArray()) {
                    allBaseDefineArr[location++] = field;
                }
            }

            if(tableList != null && childEntityCount != 0) {
                foreach(TableDefine table in tableList.ToArray()) {
                    allBaseDefineArr[location++] = table;
                }
            }

            if(entityFieldColl != null && childEntityFieldCount != 0) {
                foreach(FieldDefine field in entityFieldColl.ToArray()) {
                    allBaseDefineArr[location++] = field;
                }
            }

            return allBaseDefineArr;
        }

        /// <summary>
        /// Like GetAllBaseDefine, but it returns only field groups and tables, never fields. Under
        /// an "FG" node that is a root group of the task, the task's master entity tables are added
        /// in front of the group's own tables. "TD" and unknown prefixes give an empty array.
        /// </summary>
        public BaseDefine[] GetAllBaseDefineExField(string parentId, int taskId) {
            List<FieldGroup> fieldGroupList = null;
            List<TableDefine> tableList = null;

            int childEntityCount = 0;
            int childFieldGroupCount = 0, allCount = 0;

            if(string.IsNullOrEmpty(parentId)) {
                fieldGroupList = GetRootFieldGroup(taskId);
            }
            else {
                string taget = parentId.Substring(0, 2);
                string idVal = parentId.Substring(2, parentId.Length - 2);
                int intVal = Convert.ToInt32(idVal);

                switch(taget) {
                    case "FG":
                        fieldGroupList = GetFieldGroup(intVal);
                        tableList = GetAllTable(intVal);

                        // The list from GetAllTable is passed in and may be changed in place.
                        tableList = AddTaskMasterEntityViewTable(tableList, intVal, taskId);
                        break;
                }
            }

            childFieldGroupCount = fieldGroupList == null ? 0 : fieldGroupList.Count;
            childEntityCount = tableList == null ? 0 : tableList.Count;
            allCount = childFieldGroupCount + childEntityCount;

            BaseDefine[] allBaseDefineArr = new BaseDefine[allCount];

            //没有子节点
            if(allCount == 0) {
                return allBaseDefineArr;
            }

            int location = 0;
            if(fieldGroupList != null && childFieldGroupCount != 0) {
                foreach(FieldGroup fieldGroup in fieldGroupList.ToArray()) {
                    allBaseDefineArr[location++] = fieldGroup;
                }
            }

            if(tableList != null && childEntityCount != 0) {
                foreach(TableDefine table in tableList.ToArray()) {
                    allBaseDefineArr[location++] = table;
                }
            }

            return allBaseDefineArr;
        }

        /// <summary>
        /// Adds the task's master tables only when parentFieldGroupId is one of the task's root
        /// field groups. For each master entity view id, it looks up the view and then its storage
        /// table. It throws ROLDataException when the task, a view or a table is missing. Tables
        /// not already present, judged by TableDefine's own equality, go to the front in master
        /// order. For example, [A,B] with masters [B,C] becomes [C,A,B].
        /// </summary>
        private List<TableDefine> AddTaskMasterEntityViewTable(List<TableDefine> tableDefineList, int parentFieldGroupId, int taskId) {
            var rootFieldGroupList = GetRootFieldGroup(taskId);
            if(rootFieldGroupList == null) {
                return tableDefineList;
            }

            bool isExist = false;
            foreach(var fieldGroupItem in rootFieldGroupList) {
                if(fieldGroupItem.ID == parentFieldGroupId) {
                    isExist = true;
                }
            }

            if(false == isExist) {
                return tableDefineList;
            }

            // The task is read here through the view controller without the permission wrapper,
            // unlike the lookup inside GetRootFieldGroup.
            var runTimeViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            var tasDefine = runTimeViewCtrl.QueryTaskDefine(taskId);
            if(tasDefine == null) {
                throw new ROLDataException(string.Format("任务【{0}】不存在！", taskId));
            }

            var masterEntitiesId = tasDefine.MasterEntitiesID;
            // A task with no master entity views leaves the list as it was.
            if(masterEntitiesId == null || masterEntitiesId.Length == 0) {
                return tableDefineList;
            }

            List<TableDefine> masterTableDefineList = new List<TableDefine>(masterEntitiesId.Length);

            var entityViewCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var tableDefineCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            HashSet<TableDefine> tableDefineSet = null;
            if (tableDefineList != null) {
                tableDefineSet = new HashSet<TableDefine>(tableDefineList);
            }

            EntityViewDefine entityViewDefine;
            TableDefine table;

            foreach (var item in masterEntitiesId) {
                entityViewDefine = entityViewCtrl.QueryEntityView(item);
                if (entityViewDefine == null) {
                    throw new ROLDataException(string.Format("任务【{0}】对应的主控视图【{1}】不存在！", tasDefine.Title, item));
                }

                table = tableDefineCtrl.QueryTableDefine(entityViewDefine.TableID);
                if (table == null) {
                    throw new ROLDataException(string.Format("任务【{0}】中主控视图【{1}】对应的存储表【{2}】不存在！", tasDefine.Title, entityViewDefine.Title, entityViewDefine.TableID));
                }

                if (tableDefineSet == null || !tableDefineSet.Contains(table)) {
                    masterTableDefineList.Add(table);
                }

            }

            // With no existing list, the master tables alone are returned as a new list.
            if (tableDefineList == null) {
                return masterTableDefineList.ToList();
            }
            
            // InsertRange changes the caller's list and returns that same instance.
            tableDefineList.InsertRange(0, masterTableDefineList);
            return tableDefineList;
        }

        public IList<FormGroup> GetRootFormGroup(int taskId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryRootGroupsByTask(taskId);
        }

        /// <summary>
        /// Created on first access from _RolContext and reused for the object's lifetime.
        /// GetCustomTask, GetAllTaskDefines(list) and GetRootFieldGroup build their own controller
        /// instead.
        /// </summary>
        private IRunTimeViewCtlWithAuthority _RunTimeViewCtrlWithAuthority;
        public IRunTimeViewCtlWithAuthority RunTimeViewCtrlWithAuthority {
            get {
                return _RunTimeViewCtrlWithAuthority
                    ?? (_RunTimeViewCtrlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_RolContext));
            }
        }

        public IList<FormDefine> GetAllChildFormDefine(int parentId) {
            return RunTimeViewCtrlWithAuthority.GetAllFormsInGroup(parentId, true);
        }

        public List<FormDefine> GetAllFormDefine() {
            // The cast throws InvalidCastException if the controller returns an IList that is not
            // a List<FormDefine>.
            return (List<FormDefine>)RunTimeViewCtrlWithAuthority.GetAllFormDefines();
        }

        /// <summary>
        /// Returns the ID of the first group holding the form. If the form is in no group, it
        /// returns taskId when the form is among the forms found under taskId, and -1 otherwise.
        /// For example, form 9 with no group but listed under task 4 gives 4.
        /// </summary>
        public int QueryFirstFormGroupId(int formDefineId, int taskId) {
            IList<FormGroup> result = RunTimeViewCtrlWithAuthority.GetFormGroupsByFormId(formDefineId);
            if(result.Count < 1) {
                IList<FormDefine> allFormInTask = RunTimeViewCtrlWithAuthority.GetAllFormsInGroup(taskId, true);

                bool isExist = false;
                foreach(FormDefine item in allFormInTask) {
                    if(formDefineId == item.ID) {
                        isExist = true;
                        break;
                    }
                }

                if(isExist) {
                    return taskId;
                }

                return -1;
            }

            return result[0].ID;
        }

        /// <summary>
        /// Like QueryFirstFormGroupId, but it returns the group itself, or null when the form
        /// belongs to no group.
        /// </summary>
        public FormGroup QueryFirstFormGroupDefine(int formDefineId) {
            IList<FormGroup> result = RunTimeViewCtrlWithAuthority.GetFormGroupsByFormId(formDefineId);
            if(result.Count < 1) {
                return null;
            }

            return result[0];
        }

        public IList<FormGroup> GetChildFormGroupInTask(int taskId) {
            return RunTimeViewCtrlWithAuthority.GetAllRootFormGroupsByTask(taskId);
        }

        public IList<FormGroup> GetChildFormGroups(int parentId) {
            return RunTimeViewCtrlWithAuthority.GetChildFormGroups(parentId);
        }


        /// <summary>
        /// Converts the int ids to strings for the string overload. A null list becomes an empty
        /// one, which means no id filter.
        /// </summary>
        public IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<Int32> showIds) {
            if(showIds == null) {
                return GetAllChildFormDefineByIds(parentId, new List<String>());
            }
            List<String> newShowIdsCol = new List<String>();
            foreach(int id in showIds)
                newShowIdsCol.Add(id.ToString());
            return GetAllChildFormDefineByIds(parentId, newShowIdsCol);
        }

        /// <summary>
        /// An empty or negative parentId lists all authorized forms; otherwise it lists the forms
        /// in that group. A non-numeric parentId throws FormatException.
        /// </summary>
        public IList<FormDefine> GetAllChildFormDefineByIds(string parentId, List<String> showIds) {
            IList<FormDefine> formDefinleList;
            if(string.IsNullOrEmpty(parentId) || Convert.ToInt32(parentId) < 0) {
                formDefinleList = GetAllFormDefine();
            }
            else {
                formDefinleList = GetAllChildFormDefine(Convert.ToInt32(parentId));
            }

            return FilterFormDefines(formDefinleList, showIds);
        }

        /// <summary>
        /// Search and Query forms are always dropped. A non-empty showIds also keeps only forms
        /// whose ID, as a string, is in the list. Null or empty input returns null rather than an
        /// empty list.
        /// </summary>
        public IList<FormDefine> FilterFormDefines(IList<FormDefine> formList, List<String> showIds) {
            if(formList == null || formList.Count == 0) {
                return null;
            }

            IList<FormDefine> filterResult = new List<FormDefine>();
            foreach(var item in formList) {
                if(showIds != null && showIds.Count != 0) {
                    if(showIds.Contains(item.ID.ToString()) && item.FormType != FormType.Search && item.FormType != FormType.Query) {
                        filterResult.Add(item);
                    }
                }
                else if(item.FormType != FormType.Search && item.FormType != FormType.Query) {
                    filterResult.Add(item);
                }
            }

            return filterResult;
        }

        public IList<FormDefine> GetAllChildFormDefineInTask(int taskId, List<String> showIds) {
            IList<FormDefine> allFormList = RunTimeViewCtrlWithAuthority.GetAllFormByTask(taskId);
            return FilterFormDefines(allFormList, showIds);
        }

        public FormDefine QueryFormDefineById(int id) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(id);
        }

        /// <summary>
        /// Keeps a group only if it holds at least one form that is not Search or Query, that
        /// DataAuthority lets the context read, and, when formDefineIds is given, whose id is
        /// listed. Groups with the fixed excluded title are skipped. Input order is kept. The flag
        /// is reset after each group so one group's result does not carry into the next.
        /// </summary>
        public IList<FormGroup> FiltFormGroup(IList<FormGroup> formGroups, List<int> formDefineIds) {
            IList<FormGroup> returnFGs = new List<FormGroup>();
            bool isExistFormDefines = false;
            if(formDefineIds == null || formDefineIds.Count == 0) {
                foreach(FormGroup formGroup in formGroups) {
                    if(formGroup.Title == "附报文档")
                        continue;
                    IList<FormDefine> formDefineList = RunTimeViewCtrlWithAuthority.GetAllFormsInGroup(formGroup.ID);
                    foreach(FormDefine lFormDefineItem in formDefineList) {
                        if(lFormDefineItem.FormType != FormType.Search && lFormDefineItem.FormType != FormType.Query && DataAuthority.CanReadForm(_RolContext, lFormDefineItem.ID)) {
                            isExistFormDefines = true;
                            break;
                        }
                    }

                    if(isExistFormDefines) {
                        returnFGs.Add(formGroup);
                    }

                    isExistFormDefines = false;
                }
            }
            else {
                foreach(FormGroup formGroup in formGroups) {
                    if(formGroup.Title == "附报文档")
                        continue;
                    IList<FormDefine> formDefineList = RunTimeViewCtrlWithAuthority.GetAllFormsInGroup(formGroup.ID);
                    foreach(FormDefine lFormDefineItem in formDefineList) {
                        if(formDefineIds.Contains(lFormDefineItem.ID) && lFormDefineItem.FormType != FormType.Search && lFormDefineItem.FormType != FormType.Query && DataAuthority.CanReadForm(_RolContext, lFormDefineItem.ID)) {
                            isExistFormDefines = true;
                            break;
                        }
                    }

                    if(isExistFormDefines) {
                        returnFGs.Add(formGroup);
                    }

                    isExistFormDefines = false;
                }
            }

            return returnFGs;
        }

        /// <summary>
        /// Needs a positive taskId or a non-empty formDefineIds, and throws ApplicationException
        /// otherwise. With form ids, it collects each form's first group, deduplicated by group ID.
        /// Without them, it uses the task's root form groups. Both sets are then filtered by
        /// FiltFormGroup, and the synthetic all-forms group is put first when the task has forms.
        /// </summary>
        public IList<FormGroup> GetAllFormGroupByTaskFormIds(int taskId, List<int> formDefineIds) {
            if(taskId <= 0) {
                if(formDefineIds == null || formDefineIds.Count == 0) {
                    throw new ApplicationException("错误，表单分组查询需要至少任务ID和表单列表ID中一个");
                }
            }

            IList<FormGroup> allChildFormGroup;

            if(formDefineIds != null && formDefineIds.Count != 0) {
                //根据显示的formdefine集合来查询formgroup
                Dictionary<int, FormGroup> formGroupSet = new Dictionary<int, FormGroup>();

                FormGroup groupTemp;
                // Forms that belong to no group add nothing, so the result can be empty even when
                // ids are given.
                foreach(int fd in formDefineIds) {
                    groupTemp = QueryFirstFormGroupDefine(fd);
                    if(groupTemp != null && !formGroupSet.ContainsKey(groupTemp.ID)) {
                        formGroupSet.Add(groupTemp.ID, groupTemp);
                    }
                }

                allChildFormGroup = formGroupSet.Values.ToList();
            }
            else {
                allChildFormGroup = GetChildFormGroupInTask(taskId);
            }

            allChildFormGroup = FiltFormGroup(allChildFormGroup, formDefineIds);
            // Runs even on the form-id path with a non-positive taskId; the synthetic group is
            // then added only if that taskId returns forms.
            FormGroup newGroup = AddTaskFormGroup(taskId);
            if(newGroup != null) {
                // FiltFormGroup always returns a List, so Insert at position 0 works here.
                allChildFormGroup.Insert(0, newGroup);
            }

            return allChildFormGroup;
        }

        /// <summary>
        /// Returns null when the task has no forms. Otherwise it returns a new, unsaved FormGroup
        /// with ID taskGroupIdWhenNoTask and a fixed title; the initial taskId value of returnId is
        /// always overwritten.
        /// </summary>
        private FormGroup AddTaskFormGroup(int taskId) {
            int returnId = taskId;
            var allTableGroup = RunTimeViewCtrlWithAuthority.GetAllFormByTask(taskId);

            if(allTableGroup == null || allTableGroup.Count == 0) {
                return null;
            }
            returnId = taskGroupIdWhenNoTask;
            FormGroup newGroup = new FormGroup();
            newGroup.ID = returnId;
            newGroup.Title = "所有表单分组";

            return newGroup;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the controller's collection is not a
        /// List&lt;DataRegionDefine&gt;.
        /// </summary>
        public List<DataRegionDefine> GetAllDataRegionInForm(int formId) {
            return (List<DataRegionDefine>)
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllRegionsInForm(formId);
        }

        /// <summary>
        /// ToList copies the links into a new list whatever collection type the controller returns.
        /// </summary>
        public List<DataLinkDefine> GetAllDataLinkInForm(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                .GetAllLinksInForm(formId).ToList();
        }

        /// <summary>
        /// Follows a referencing field to the field it refers to, takes that field's owner table,
        /// and returns the table's default entity view id as a string. For example, field 10 with
        /// ReferField 20, where field 20 is owned by table 3, gives the default view id of table 3.
        /// A ReferField of 0 returns null.
        /// </summary>
        public string GetEnumEntityViewId(int fieldId) {
            IDataDefinitionsRuntimeController runCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldIdGetTable = runCtrl.QueryFieldDefine(fieldId);
            if(fieldIdGetTable.ReferField != 0) {
                fieldIdGetTable = runCtrl.QueryFieldDefine(fieldIdGetTable.ReferField);
                int tableId = fieldIdGetTable.OwnerTableID;
                return DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                    .GetDefaultEntityViewByTable(tableId).ID + "";
            }
            return null;
        }

        /// <summary>
        /// This and the following definition lookups delegate to a controller created on each call,
        /// with no context or permission check.
        /// </summary>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataRegionDefine(dataRegionId);
        }
        public FormDefine QueryFormById(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(formId);
        }

        public IList<DataRegionDefine> GetAllRegionsInForm(int formId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllRegionsInForm(formId);
        }

        public FieldDefine QueryFieldByCodeInTable(string fieldCode, int singleTableId) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldByCodeInTable(fieldCode, singleTableId);
        }

        public TableDefine QueryTableDefine(int singleTableId) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(singleTableId);
        }

        public TableDefine QueryTableDefineByCode(String dw) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefineByCode(dw);
        }

        /// <summary>
        /// Returns the controller's collection directly, unlike GetAllFieldInTable, which copies it
        /// into a new List.
        /// </summary>
        public System.Collections.Generic.ICollection<FieldDefine> GetAllFieldsInTable(int tableId) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(tableId);
        }

        /// <summary>
        /// This method and the next two use the cached permission-checked controller, so results
        /// are limited to what RolContext may see.
        /// </summary>
        public IList<FormDefine> GetAllFormByTask(int taskId) {
            return RunTimeViewCtrlWithAuthority.GetAllFormByTask(taskId);
        }

        public IList<TaskDefine> GetAllTaskDefines() {
            return RunTimeViewCtrlWithAuthority.GetAllTaskDefines();
        }

        public TaskDefine QueryTaskDefine(int taskId) {
            return RunTimeViewCtrlWithAuthority.QueryTaskDefine(taskId);
        }

        /// <summary>
        /// Unlike the task lookups above, field lookups are not filtered by the context.
        /// </summary>
        public FieldDefine QueryFieldByID(int fieldId) {
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(fieldId);
        }

        /// <summary>
        /// Reads a data link definition by id through a fresh view controller.
        /// </summary>
        public DataLinkDefine QueryDataLinkById(int dataLinkId) {
            return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(dataLinkId);
        }
    }
}
