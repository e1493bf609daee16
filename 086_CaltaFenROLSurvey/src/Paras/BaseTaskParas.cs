/*
 * Resolves, lazily, the task-level objects a survey needs. These are the field group that mirrors
 * the survey's place in the form-group tree, the key field of the dimension dictionary table, the
 * period and master key fields of the task's master entities, and per-table field lookups. The
 * constructor only stores the task and survey ID; the lookups run on first access of their
 * property and are then kept in private fields. FieldGroupOfSurvey runs FixFieldGroup, which gets
 * the title path from RecursiveGroups and then walks it, while RefZdmField and RefSQField share
 * InitRefFields.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.Paras
{
    /// <summary>
    /// 任务相关的基础参数
    /// </summary>
    internal class BaseTaskParas
    {
        /// <summary>
        /// ID of the form that RecursiveGroups searches the form-group tree for; it is compared
        /// with form IDs, not field group IDs.
        /// </summary>
        private int _surveyId;
        private FieldGroup _fieldGroupOfSurvey;
        private FieldDefine _refWdField;
        private FieldDefine _refZdmField;
        private FieldDefine _refSQField;
        /// <summary>
        /// Tables already loaded by QueryFieldByTable, keyed by table ID; a key here means the
        /// table's fields are already in _fieldDicByTable.
        /// </summary>
        private readonly Dictionary<int, TableDefine> _tableDic = new Dictionary<int, TableDefine>();
        /// <summary>
        /// Per table ID, that table's fields keyed by field code; filled together with the
        /// _tableDic entry and never evicted for the life of this instance.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, FieldDefine>> _fieldDicByTable = new Dictionary<int, Dictionary<string, FieldDefine>>();

        public BaseTaskParas(TaskDefine task, int surveyId)
        {
            Task = task;
            _surveyId = surveyId;
        }

        /// <summary>
        /// 任务
        /// </summary>
        public TaskDefine Task
        {
            get;
            private set;
        }

        /// <summary>
        /// 问卷所属的指标分组
        /// </summary>
        public FieldGroup FieldGroupOfSurvey
        {
            get
            {
                // Follows the survey's group path from the root, reusing a group only under the
                // same parent and building the missing ones.
                if (_fieldGroupOfSurvey == null)
                {
                    // Any failure in the lookup or insert is replaced by a generic exception, so
                    // the original cause is not passed on. A null result is not kept, so the next
                    // read runs the search again.
                    try
                    {
                        _fieldGroupOfSurvey = FixFieldGroup();
                    }
                    catch (Exception)
                    {
                        throw new Exception("参数有误，获取问卷所属的指标分组出错");
                    }
                }
                return _fieldGroupOfSurvey;
            }
            set
            {
                // Replaces the lazily built group; assigning null makes the next read run
                // FixFieldGroup again.
                _fieldGroupOfSurvey = value;
            }
        }

        /// <summary>
        /// 按问卷所在的表单分组逐级创建指标分组
        /// </summary>
        private FieldGroup FixFieldGroup()
        {
            var groupTitles = new Stack<string>();
            RecursiveGroups(groupTitles, DesignCtrl.ViewCtrl.QueryRootGroupsByTask(Task.ID));
            // Stack.ToArray lists the top item first, so titles[0] is the survey's form title and
            // the last entry is the root group. Example: root A holding group B holding survey S
            // gives [S, B, A], and the loop below visits A, B, S. If the survey is in no group the
            // array is empty and null is returned.
            var titles = groupTitles.ToArray();
            FieldGroup parent = null;
            for (int i = titles.Length - 1; i >= 0; i--)
            {
                var title = titles[i];
                // Lookup uses the task ID. An existing group with the same title under the same
                // parent is reused as the parent instead of being created.
                var groups = DesignCtrl.DataCtrl.QueryFieldGroupByTitleInTask(Task.ID, title);
                // Top-level titles are matched and created with parent ID 0.
                var parentId = parent == null ? 0 : parent.ID;
                FieldGroup existing = null;
                foreach (var item in groups)
                {
                    if (item.ParentID == parentId)
                    {
                        existing = item;
                        break;
                    }
                }
                if (existing != null)
                {
                    parent = existing;
                }
                else
                {
                    var group = DesignCtrl.DataCtrl.CreateFieldGroup();
                    group.Title = title;
                    group.ServerCode = SurveyParasUtil.ServerCode;
                    group.ParentID = parent == null ? 0 : parent.ID;
                    DesignCtrl.DataCtrl.InsertFieldGroup(group);
                    // The group just handled becomes the parent of the next title, so its ID is
                    // what the next level matches and stores as ParentID.
                    parent = group;
                }
            }
            return parent;
        }

        /// <summary>
        /// 查找问卷所在的表单分组路径
        /// </summary>
        private bool RecursiveGroups(Stack<string> stuck, IEnumerable<FormGroup> formGroups)
        {
            foreach (var formGroup in formGroups)
            {
                // Depth-first search: a group's title is pushed before its forms and children are
                // checked, and popped again if the survey is in neither. On success the stack
                // holds exactly the path from the root group to the survey's form title.
                stuck.Push(formGroup.Title);
                // Direct forms of a group are checked before its child groups, and the first match
                // ends the whole search.
                foreach (var form in DesignCtrl.ViewCtrl.GetAllFormsInGroup(formGroup.ID, false))
                {
                    if (form.ID == _surveyId)
                    {
                        stuck.Push(form.Title);
                        return true;
                    }
                }
                if (RecursiveGroups(stuck, DesignCtrl.ViewCtrl.GetChildFormGroups(formGroup.ID)))
                {
                    return true;
                }
                stuck.Pop();
            }
            return false;
        }

        /// <summary>
        /// 维度字典表的主键指标
        /// </summary>
        public FieldDefine RefWdField
        {
            get
            {
                if (_refWdField == null)
                {
                    var table = DesignCtrl.DataCtrl.QueryTableDefinesByCode(SurveyParasConst.TableWD);
                    if (table == null)
                    {
                        throw new Exception("获取当前任务维度字典表有误");
                    }
                    // Takes the first business key field of the table, so that table needs at
                    // least one; a missing table throws again on every access because nothing is
                    // stored.
                    _refWdField = DesignCtrl.DataCtrl.QueryFieldDefine(table.BizKeyFieldsID[0]);
                }
                return _refWdField;
            }
        }

        /// <summary>
        /// Business key field of a master entity table without a period field; set as a side effect
        /// of InitRefFields.
        /// </summary>
        public FieldDefine RefZdmField
        {
            get
            {
                if (_refZdmField == null)
                {
                    InitRefFields();
                }
                return _refZdmField;
            }
        }

        /// <summary>
        /// First Period-typed field found among the master entity tables, also set by
        /// InitRefFields.
        /// </summary>
        public FieldDefine RefSQField
        {
            get
            {
                if (_refSQField == null)
                {
                    InitRefFields();
                }
                return _refSQField;
            }
        }

        /// <summary>
        /// 根据任务的主控实体初始化引用指标
        /// </summary>
        private void InitRefFields()
        {
            try
            {
                // Once the period field is known nothing is recomputed, so a later RefZdmField
                // read returns whatever the first run left, which may be null.
                if (_refSQField != null)
                {
                    return;
                }
                // Master entities are visited in order. The period field comes from the first
                // table that has one, and every table where none was taken overwrites _refZdmField
                // with its first business key, so the last such table wins. Example: entities
                // [unit, period] give the unit table's key and the period table's Period field.
                foreach (int entityId in Task.MasterEntitiesID)
                {
                    var entityView = DesignCtrl.EntityViewCtrl.QueryEntityView(entityId);
                    var table = DesignCtrl.DataCtrl.QueryTableDefine(entityView.TableID);
                    var fields = DesignCtrl.DataCtrl.GetAllFieldsInTable(table.ID);
                    bool found = false;
                    if (_refSQField == null)
                    {
                        foreach (var field in fields)
                        {
                            if (field.ValueType == FieldValueType.Period)
                            {
                                _refSQField = field;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        _refZdmField = DesignCtrl.DataCtrl.QueryFieldDefine(table.BizKeyFieldsID[0]);
                    }
                }
            }
            catch
            {
                // Every exception, including a missing entity view or table, surfaces as this one
                // generic message.
                throw new Exception("获取问卷的主控实体信息出错");
            }
        }

        /// <summary>
        /// 任务文件前缀
        /// </summary>
        public string CodePre
        {
            get
            {
                // Read from the task on every access; nothing is cached here.
                return Task.TaskFileFix;
            }
        }

        /// <summary>
        /// 按表查询指标，查询过的表会缓存其指标
        /// </summary>
        internal FieldDefine QueryFieldByTable(string fieldCode, int tableId)
        {
            FieldDefine field;
            // The first request for a table loads it and all its fields into both caches; later
            // requests for any code in that table are served from memory. A table that does not
            // exist is not cached, so it is queried again on each call.
            if (!_tableDic.ContainsKey(tableId))
            {
                var dataCtrl = DesignCtrl.DataCtrl;
                var table = dataCtrl.QueryTableDefine(tableId);
                if (table == null)
                {
                    return null;
                }
                _tableDic.Add(tableId, table);
                var fieldDic = new Dictionary<string, FieldDefine>();
                _fieldDicByTable.Add(tableId, fieldDic);
                var fields = dataCtrl.GetAllFieldsInTable(tableId);
                foreach (var item in fields)
                {
                    // Dictionary.Add throws if two fields of one table share a code; code lookups
                    // are case-sensitive.
                    fieldDic.Add(item.Code, item);
                }
                if (fieldDic.TryGetValue(fieldCode, out field))
                {
                    return field;
                }
                return null;
            }

            Dictionary<string, FieldDefine> cachedFields;
            if (!_fieldDicByTable.TryGetValue(tableId, out cachedFields))
            {
                return null;
            }
            if (!cachedFields.TryGetValue(fieldCode, out field))
            {
                return null;
            }
            return field;
        }
    }
}
