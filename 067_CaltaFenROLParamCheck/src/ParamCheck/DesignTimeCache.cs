/*
 * Holds an in-memory snapshot of design-time definitions and builds lookup tables from it. The
 * constructor loads every list once from the data, view, formula, print and task-link controllers,
 * and turns a null list into an empty one. Each public method then builds a fresh dictionary or
 * list over that snapshot on every call. Callers may change these containers without touching the
 * cache, but the definition objects inside are the cached ones, shared by all callers. Later
 * changes in the controllers are not seen by an existing instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    /// <summary>
    /// 设计时参数缓存：首次使用时从设计时控制器读出全部参数定义，其后的查询都在内存中完成，
    /// 直到工厂重建缓存（ResetDesignTimeCache）。
    /// </summary>
    public class DesignTimeCache : IDesignTimeCache
    {
        private readonly List<TableDefine> _tables;
        private readonly List<FieldDefine> _fields;
        private readonly List<FieldGroup> _fieldGroups;
        private readonly List<FormDefine> _forms;
        private readonly List<FormGroup> _formGroups;
        private readonly List<GroupDefine> _formGroupLinks;
        private readonly List<PrintTemplet> _prints;
        private readonly List<PrintTempletGroup> _printGroups;
        private readonly List<FormulaDefine> _formulas;
        private readonly List<FormulaSchemeDefine> _schemes;
        private readonly List<TaskDefine> _tasks;
        private readonly List<DataRegionDefine> _regions;
        private readonly List<DataLinkDefine> _links;
        private readonly List<EntityViewDefine> _views;
        private readonly List<TaskLinkDefine> _taskLinks;
        private readonly List<TableAuthorityDefine> _tableAuths;
        private readonly List<TaskPeriodDurDefine> _periodDurs;
        private readonly List<FormulaScriptDefine> _scripts;
        /// <summary>
        /// Keeps a field list per form from GetAllFieldsInForm, since form membership is not
        /// derivable from _fields.
        /// </summary>
        private readonly Dictionary<int, List<FieldDefine>> _fieldsByForm;

        public DesignTimeCache()
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsDesignController data = manager.GetDesignTimeController();
            IDesignTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            IFormulaDefinitionsDesignController formula = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();
            PrintTempletDesignController print = new PrintTempletDesignController();
            ITaskLinkDesignController taskLink = TaskLinkManagerFactory.NewInstance().GetDesignTimeController();

            _tables = data.GetAllTableDefine() ?? new List<TableDefine>();
            _fields = data.GetAllFields() ?? new List<FieldDefine>();
            _fieldGroups = data.GetAllFieldGroups() ?? new List<FieldGroup>();
            _tasks = view.GetAllTaskDefines() ?? new List<TaskDefine>();
            _forms = view.GetAllFormDefinesWithoutBinaryData() ?? new List<FormDefine>();
            _formGroups = view.GetAllFormGroups() ?? new List<FormGroup>();
            _formGroupLinks = view.GetAllFormGroupLink() ?? new List<GroupDefine>();
            // ToDictionary needs distinct form ids and throws on a repeated one.
            _fieldsByForm = _forms.ToDictionary(f => f.ID, f => data.GetAllFieldsInForm(f.ID) ?? new List<FieldDefine>());
            // Regions are gathered form by form, so only regions of cached forms are held.
            _regions = _forms.SelectMany(f => view.GetAllRegionsInForm(f.ID) ?? new List<DataRegionDefine>()).ToList();
            _links = view.GetAllLinks() ?? new List<DataLinkDefine>();
            _periodDurs = view.GetAllTaskPeriodDurDefines() ?? new List<TaskPeriodDurDefine>();
            _views = manager.GetEntityViewDesignTimeController().GetAllEntityView() ?? new List<EntityViewDefine>();
            _tableAuths = manager.GetTableAuthDesignTimeController().GetAllTableAuthDefines() ?? new List<TableAuthorityDefine>();
            _formulas = formula.GetAllFormulas() ?? new List<FormulaDefine>();
            _schemes = formula.GetAllFormulaSchemes() ?? new List<FormulaSchemeDefine>();
            _scripts = formula.GetAllFormulaScriptDefines() ?? new List<FormulaScriptDefine>();
            _printGroups = print.GetAllPrintTempletGroup() ?? new List<PrintTempletGroup>();
            // Templates are gathered per template group, and task links per cached task below.
            _prints = _printGroups.SelectMany(g => print.GetPrintTempletByGroup(g.ID) ?? new List<PrintTemplet>()).ToList();
            _taskLinks = _tasks.SelectMany(t => taskLink.QueryLinksByTask(t.ID) ?? new List<TaskLinkDefine>()).ToList();
        }

        /// <summary>
        /// On a repeated key the later item replaces the earlier, so the last one wins.
        /// </summary>
        private static Dictionary<int, T> ById<T>(IEnumerable<T> items, Func<T, int> key)
        {
            Dictionary<int, T> result = new Dictionary<int, T>();
            foreach (T item in items)
                result[key(item)] = item;
            return result;
        }

        /// <summary>
        /// Each list keeps the source order of its items.
        /// </summary>
        private static Dictionary<K, List<T>> GroupBy<K, T>(IEnumerable<T> items, Func<T, K> key)
        {
            return items.GroupBy(key).ToDictionary(g => g.Key, g => g.ToList());
        }

        private static string LinkKey(int groupId, int formId)
        {
            return groupId + "_" + formId;
        }

        /// <summary>
        /// 链接表达式的区域部分（“区域编号.”之前），以定位同一区域的链接
        /// </summary>
        private DataLinkDefine LinkByExpression(string linkExp)
        {
            // Finds the first link whose whole expression equals linkExp exactly, case included.
            return _links.FirstOrDefault(l => l.LinkExpression == linkExp);
        }

        /// <summary>
        /// Both methods build the same id-to-field map from the full field list.
        /// </summary>
        public Dictionary<int, FieldDefine> FieldById() { return ById(_fields, f => f.ID); }
        public Dictionary<int, FieldDefine> AllFieldById() { return ById(_fields, f => f.ID); }
        public Dictionary<int, List<FieldDefine>> FieldByTableId() { return GroupBy(_fields, f => f.OwnerTableID); }

        public Dictionary<int, List<FieldDefine>> FieldByFieldGroupId()
        {
            Dictionary<int, TableDefine> tables = TableById();
            // Fields whose owner table is not cached are left out. The rest are grouped by their
            // table's OwnerGroupID.
            return GroupBy(_fields.Where(f => tables.ContainsKey(f.OwnerTableID)), f => tables[f.OwnerTableID].OwnerGroupID);
        }

        public Dictionary<int, List<FieldDefine>> FieldByFormId()
        {
            // The inner lists are copied too, so changing them leaves _fieldsByForm intact.
            return _fieldsByForm.ToDictionary(p => p.Key, p => p.Value.ToList());
        }

        public Dictionary<int, FieldDefine> GetFieldByTableId(int tableID) { return ById(_fields.Where(f => f.OwnerTableID == tableID), f => f.ID); }

        public Dictionary<int, FieldDefine> GetFieldsInSameTable(int fieldID)
        {
            FieldDefine field = _fields.FirstOrDefault(f => f.ID == fieldID);
            return field == null ? new Dictionary<int, FieldDefine>() : GetFieldByTableId(field.OwnerTableID);
        }

        public Dictionary<string, FieldDefine> GetFieldsIndexByCodeGroupByTableId(int tableId)
        {
            Dictionary<string, FieldDefine> result = new Dictionary<string, FieldDefine>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldDefine field in _fields.Where(f => f.OwnerTableID == tableId))
                result[field.Code] = field;
            return result;
        }

        public Dictionary<int, FieldDefine> FieldUsedAsRefFields()
        {
            // A field is returned when some field, itself included, names its id in ReferField.
            HashSet<int> refs = new HashSet<int>(_fields.Select(f => f.ReferField));
            return ById(_fields.Where(f => refs.Contains(f.ID)), f => f.ID);
        }

        public Dictionary<int, FieldDefine> FieldRefNotZero() { return ById(_fields.Where(f => f.ReferField != 0), f => f.ID); }
        public Dictionary<int, FieldGroup> FieldGroupById() { return ById(_fieldGroups, g => g.ID); }
        public Dictionary<int, TableDefine> TableById() { return ById(_tables, t => t.ID); }

        public Dictionary<string, TableDefine> TableByCode()
        {
            Dictionary<string, TableDefine> result = new Dictionary<string, TableDefine>(StringComparer.OrdinalIgnoreCase);
            foreach (TableDefine table in _tables)
                result[table.Code] = table;
            return result;
        }

        public Dictionary<int, List<TableDefine>> TableByFormId()
        {
            Dictionary<int, TableDefine> tables = TableById();
            // Each form lists every table that owns one of its fields, once, skipping tables not
            // in the cache.
            return FieldByFormId().ToDictionary(p => p.Key,
                p => p.Value.Select(f => f.OwnerTableID).Distinct().Where(tables.ContainsKey).Select(id => tables[id]).ToList());
        }

        public Dictionary<int, List<TableDefine>> TableByFieldGroup() { return GroupBy(_tables, t => t.OwnerGroupID); }
        public Dictionary<int, FormDefine> FormById() { return ById(_forms, f => f.ID); }
        /// <summary>
        /// A null code is grouped under "" because a dictionary key cannot be null. FormulaByCode
        /// does the same.
        /// </summary>
        public Dictionary<string, List<FormDefine>> FormByCode() { return GroupBy(_forms, f => f.Code ?? ""); }
        public Dictionary<int, List<FormDefine>> FormByTaskId() { return GroupBy(_forms, f => f.TaskId); }
        public List<FormDefine> FormByTaskId(int taskId) { return _forms.Where(f => f.TaskId == taskId).ToList(); }

        public Dictionary<int, List<FormDefine>> FormByFormGroupId()
        {
            return _formGroups.ToDictionary(g => g.ID, g => FormByFormGroupId(g.ID));
        }

        public List<FormDefine> FormByFormGroupId(int groupId)
        {
            // In the group links, ParentID is the form group and ID the form, so this keeps forms
            // linked under groupId.
            HashSet<int> formIds = new HashSet<int>(_formGroupLinks.Where(l => l.ParentID == groupId).Select(l => l.ID));
            return _forms.Where(f => formIds.Contains(f.ID)).ToList();
        }

        public Dictionary<int, List<FormGroup>> FormGroupByTaskId() { return GroupBy(_formGroups, g => g.TaskId); }
        public List<FormGroup> FormGroupByTaskId(int taskId) { return _formGroups.Where(g => g.TaskId == taskId).ToList(); }
        public Dictionary<int, FormGroup> FormGroupById() { return ById(_formGroups, g => g.ID); }

        /// <summary>
        /// 键为“表单分组编号_表单编号”
        /// </summary>
        public Dictionary<string, GroupDefine> GroupDefineById()
        {
            // Example: form 12 linked under group 5 is stored under "5_12". A repeated pair keeps
            // the last link.
            Dictionary<string, GroupDefine> result = new Dictionary<string, GroupDefine>();
            foreach (GroupDefine link in _formGroupLinks)
                result[LinkKey(link.ParentID, link.ID)] = link;
            return result;
        }

        public Dictionary<int, PrintTemplet> PrintById() { return ById(_prints, p => p.ID); }
        public Dictionary<int, List<PrintTemplet>> PrintByFormId() { return GroupBy(_prints, p => p.FormId); }
        public Dictionary<int, PrintTempletGroup> PrintTempletGroupByID() { return ById(_printGroups, g => g.ID); }
        public Dictionary<int, List<PrintTemplet>> PrintTempletByPTGroupID() { return GroupBy(_prints, p => p.TempletGroupId); }
        public Dictionary<int, FormulaDefine> FormulaById() { return ById(_formulas, f => f.ID); }
        public Dictionary<string, List<FormulaDefine>> FormulaByCode() { return GroupBy(_formulas, f => f.Code ?? ""); }
        public Dictionary<int, List<FormulaDefine>> FormulaBySchemeId() { return GroupBy(_formulas, f => f.SchemeID); }
        public Dictionary<int, List<FormulaDefine>> FormulaByFormId() { return GroupBy(_formulas, f => f.FormID); }
        public Dictionary<int, FormulaSchemeDefine> FormulaSchemeById() { return ById(_schemes, s => s.ID); }
        public Dictionary<int, List<FormulaSchemeDefine>> FormulaSchemeByTaskId() { return GroupBy(_schemes, s => s.TaskID); }
        public Dictionary<int, TaskDefine> TaskById() { return ById(_tasks, t => t.ID); }
        public Dictionary<int, DataRegionDefine> RegionById() { return ById(_regions, r => r.ID); }
        public List<DataRegionDefine> RegionByFormId(int formId) { return _regions.Where(r => r.FormID == formId).ToList(); }
        public Dictionary<int, DataLinkDefine> DataLinkById() { return ById(_links, l => l.ID); }
        public Dictionary<int, DataLinkDefine> AllDataLinkById() { return ById(_links, l => l.ID); }

        public Dictionary<int, List<DataLinkDefine>> DataLinkByFormId()
        {
            Dictionary<int, DataRegionDefine> regions = RegionById();
            // Links are grouped by the form of their region. Links whose region is not cached are
            // dropped.
            return GroupBy(_links.Where(l => regions.ContainsKey(l.DataRegionID)), l => regions[l.DataRegionID].FormID);
        }

        public Dictionary<int, List<DataLinkDefine>> DataLinkByRegionId() { return GroupBy(_links, l => l.DataRegionID); }
        public Dictionary<int, DataLinkDefine> GetDataLinkByRegionID(int regionID) { return ById(_links.Where(l => l.DataRegionID == regionID), l => l.ID); }

        public Dictionary<int, DataLinkDefine> GetDataLinkInSameRegion(string linkExp)
        {
            DataLinkDefine link = LinkByExpression(linkExp);
            // An unknown expression yields an empty map, not null.
            return link == null ? new Dictionary<int, DataLinkDefine>() : GetDataLinkByRegionID(link.DataRegionID);
        }

        public Dictionary<int, DataLinkDefine> GetDataLinkInSameRegionByViewID(int viewID)
        {
            // Collects every region holding a link with this selector view, then returns all links
            // in those regions, including links of other views.
            HashSet<int> regions = new HashSet<int>(_links.Where(l => l.SelectorViewID == viewID).Select(l => l.DataRegionID));
            return ById(_links.Where(l => regions.Contains(l.DataRegionID)), l => l.ID);
        }

        public Dictionary<int, EntityViewDefine> EntityViewById() { return ById(_views, v => v.ID); }
        public Dictionary<int, List<EntityViewDefine>> EntityViewByTableId() { return GroupBy(_views, v => v.TableID); }
        public Dictionary<int, TaskLinkDefine> TaskLinkById() { return ById(_taskLinks, l => l.Id); }

        public Dictionary<int, List<TaskDefine>> TaskDefineByCurTaskID()
        {
            Dictionary<int, TaskDefine> tasks = TaskById();
            // For each task, the cached tasks it links to. Links to tasks not in the cache are
            // skipped, and Distinct removes repeats.
            return _tasks.ToDictionary(t => t.ID, t => _taskLinks.Where(l => l.TaskId == t.ID && tasks.ContainsKey(l.LinkTaskId))
                .Select(l => tasks[l.LinkTaskId]).Distinct().ToList());
        }

        public Dictionary<int, List<TaskDefine>> TaskDefineAsTargetTaskID()
        {
            Dictionary<int, TaskDefine> tasks = TaskById();
            // The reverse of TaskDefineByCurTaskID: for each task, the cached tasks that link to
            // it.
            return _tasks.ToDictionary(t => t.ID, t => _taskLinks.Where(l => l.LinkTaskId == t.ID && tasks.ContainsKey(l.TaskId))
                .Select(l => tasks[l.TaskId]).Distinct().ToList());
        }

        /// <summary>
        /// Keyed by table id, not by the authority's own id; a later entry for the same table wins.
        /// </summary>
        public Dictionary<int, TableAuthorityDefine> TableAuthorityDefineByID() { return ById(_tableAuths, a => a.TableID); }

        /// <summary>
        /// 任务编号 → 期间编码 → 期间时段
        /// </summary>
        public Dictionary<int, Dictionary<string, TaskPeriodDurDefine>> TaskPeriodDic()
        {
            Dictionary<int, Dictionary<string, TaskPeriodDurDefine>> result = new Dictionary<int, Dictionary<string, TaskPeriodDurDefine>>();
            foreach (TaskPeriodDurDefine dur in _periodDurs)
            {
                if (!result.ContainsKey(dur.TaskId))
                    result[dur.TaskId] = new Dictionary<string, TaskPeriodDurDefine>();
                // A null period code is stored under "". A repeated task and code pair keeps the
                // last duration.
                result[dur.TaskId][dur.PeriodCode ?? ""] = dur;
            }
            return result;
        }

        /// <summary>
        /// Keyed by task id, so for a task with several scripts only the last one read is kept.
        /// </summary>
        public Dictionary<int, FormulaScriptDefine> TaskScriptDic() { return ById(_scripts, s => s.TaskId); }
    }
}
