/*
 * Builds the set of objects related to one master object. SearchRelation calls InitParameter,
 * starts a fresh error list, takes the shared design-time cache, converts the master to an int id
 * and dispatches on its type to a per-type search. Each search reads cache lookups and writes into
 * the base class's Relation* dictionaries keyed by id, so an object reached twice is stored once.
 * Strategy enums are bit flags tested with Has, and each flag switches on one kind of related
 * object. CreateRelationShipInstance must run before SearchRelation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.ParamCheck;

namespace CaltaFen.ROL.ParamCheck.Relation
{
    /// <summary>
    /// 关系查找：从一个主对象（按编号）出发，依查找配置中各类对象的策略，在设计时参数缓存中收集
    /// 与之相关的存储表、指标、表单、任务等。找不到的对象记入 ErrMessage。
    /// </summary>
    public class RelationShip : RelationShipBase
    {
        /// <summary>
        /// Taken from the factory at the start of each SearchRelation; every helper below reads
        /// only through it.
        /// </summary>
        private IDesignTimeCache _cache;

        public override void CreateRelationShipInstance(object masterEntity, MasterEntityType entityType, SearchConfig config)
        {
            MasterEntity = masterEntity;
            MasterEntityType = entityType;
            // A null config falls back to a default SearchConfig, so the strategy properties read
            // in SearchRelation always have an object behind them.
            Config = config ?? new SearchConfig();
        }

        public override void SearchRelation()
        {
            InitParameter();
            ErrMessage = new List<CheckLog>();
            // The flag must be true: the factory throws for anything else.
            _cache = DesignTimeCacheFactory.CreateDesignTimeCache(true);
            // MasterEntity must convert to an int; ParamExportController, for example, passes a
            // boxed table id.
            int id = Convert.ToInt32(MasterEntity);
            switch (MasterEntityType)
            {
                case MasterEntityType.me_Table: SearchTable(id, Config.TableSearchStrategy); break;
                case MasterEntityType.me_Field: SearchField(id, Config.FieldSearchStrategy); break;
                case MasterEntityType.me_Form: SearchForm(id, Config.FormSearchStrategy); break;
                // A fresh visited set starts each search, so recursion through task links never
                // revisits a task within one call.
                case MasterEntityType.me_Task: SearchTask(id, Config.TaskSearchStrategy, new HashSet<int>()); break;
                case MasterEntityType.me_EntityView: SearchEntityView(id, Config.EntityViewSearchStrategy); break;
                case MasterEntityType.me_DataLink: SearchDataLink(id, Config.DataLinkSearchStrategy); break;
                // These kinds have no strategy: only the object itself is looked up and added, or
                // reported as missing.
                case MasterEntityType.me_Formula: AddSelf(_cache.FormulaById(), RelationFormulas, id); break;
                case MasterEntityType.me_FormulaScheme: AddSelf(_cache.FormulaSchemeById(), RelationFormulaScheme, id); break;
                case MasterEntityType.me_PrintTemplet: AddSelf(_cache.PrintById(), RelationPrints, id); break;
                case MasterEntityType.me_Region: AddSelf(_cache.RegionById(), RelationRegions, id); break;
                case MasterEntityType.me_TaskLink: AddSelf(_cache.TaskLinkById(), RelationTaskLink, id); break;
                case MasterEntityType.me_FormGroup: AddSelf(_cache.FormGroupById(), RelationFormGroup, id); break;
                // Any other entity type is logged as not found, even if such an object exists.
                default: NotFound(id); break;
            }
        }

        /// <summary>
        /// Tests for overlapping bits. For example, strategies 6 and flag 4 give 6 &amp; 4 = 4,
        /// which is true. A flag value with several bits is true if any of them is set.
        /// </summary>
        private static bool Has<T>(T strategies, T flag) where T : struct
        {
            return (Convert.ToInt32(strategies) & Convert.ToInt32(flag)) != 0;
        }

        /// <summary>
        /// Logs a critical, unhandled CheckLog under the master entity type. Searches that hit a
        /// missing task link reuse it, so a missing linked task reads as a missing master.
        /// </summary>
        private void NotFound(int id)
        {
            ErrMessage.Add(new CheckLog
            {
                ErrorInfo = string.Format("关系查找的主对象（{0}，编号{1}）不存在", MasterEntityType, id),
                Serverity = Serverity.Critical, EntityType = MasterEntityType, ObjectId = id, CheckTime = DateTime.Now,
                ExceptionUpdateType = ExceptionUpdateType.UnHandler
            });
        }

        /// <summary>
        /// Returns null after logging when the id is absent. Otherwise the object is always stored
        /// under its own id.
        /// </summary>
        private T AddSelf<T>(Dictionary<int, T> all, Dictionary<int, T> found, int id) where T : class
        {
            T item;
            if (!all.TryGetValue(id, out item))
            {
                NotFound(id);
                return null;
            }
            found[id] = item;
            return item;
        }

        /// <summary>
        /// Stores items by key, overwriting, so duplicates collapse and the last item with a given
        /// key wins.
        /// </summary>
        private static void Add<T>(Dictionary<int, T> found, IEnumerable<T> items, Func<T, int> key)
        {
            foreach (T item in items)
                found[key(item)] = item;
        }

        /// <summary>
        /// A missing key yields a new empty list that is not stored in the map, so callers can
        /// iterate without a null check.
        /// </summary>
        private static List<T> Of<T>(Dictionary<int, List<T>> map, int key)
        {
            List<T> list;
            return map.TryGetValue(key, out list) ? list : new List<T>();
        }

        /// <summary>
        /// Unlike the master lookup, a missing id such as 0 is skipped silently, with no error
        /// logged.
        /// </summary>
        private void AddTable(int tableId)
        {
            TableDefine table;
            if (_cache.TableById().TryGetValue(tableId, out table))
                RelationTables[tableId] = table;
        }

        private void AddField(int fieldId)
        {
            FieldDefine field;
            if (_cache.FieldById().TryGetValue(fieldId, out field))
                RelationFields[fieldId] = field;
        }

        /// <summary>
        /// Lazily follows ReferField links from the given field, never yielding the field itself.
        /// The walk stops at a zero link, at an id already seen, or at an id missing from the
        /// cache. With all false only the first hop is yielded. For the cycle A→B→C→A it yields B,
        /// then C, and stops because A is already in seen.
        /// </summary>
        private IEnumerable<FieldDefine> RefChain(FieldDefine field, bool all)
        {
            HashSet<int> seen = new HashSet<int> { field.ID };
            FieldDefine refField;
            while (field.ReferField != 0 && seen.Add(field.ReferField) && _cache.FieldById().TryGetValue(field.ReferField, out refField))
            {
                yield return refField;
                if (!all) yield break;
                field = refField;
            }
        }

        private void SearchTable(int id, TableSearchStrategy s)
        {
            // The table is looked up before any flag is read, so a missing table is reported even
            // when ts_Self is off.
            TableDefine table = _cache.TableById().ContainsKey(id) ? _cache.TableById()[id] : null;
            if (table == null)
            {
                NotFound(id);
                return;
            }
            if (Has(s, TableSearchStrategy.ts_Self)) RelationTables[id] = table;
            // Fields are gathered whether or not ts_OwnField is set, because the reference and
            // user searches below start from them.
            List<FieldDefine> fields = Of(_cache.FieldByTableId(), id);
            if (Has(s, TableSearchStrategy.ts_OwnField)) Add(RelationFields, fields, f => f.ID);
            foreach (FieldDefine field in fields)
            {
                // Either "all" flag makes the walk follow the whole chain. ts_FieldRefField or
                // ts_RefFieldOwnerTable alone reach only the first referenced field.
                bool all = Has(s, TableSearchStrategy.ts_LookUpAllRefField) || Has(s, TableSearchStrategy.ts_AllRefFieldOwnerTable);
                foreach (FieldDefine refField in RefChain(field, all))
                {
                    if (Has(s, TableSearchStrategy.ts_FieldRefField) || Has(s, TableSearchStrategy.ts_LookUpAllRefField)) RelationFields[refField.ID] = refField;
                    if (Has(s, TableSearchStrategy.ts_RefFieldOwnerTable) || Has(s, TableSearchStrategy.ts_AllRefFieldOwnerTable)) AddTable(refField.OwnerTableID);
                }
            }
            if (Has(s, TableSearchStrategy.ts_UsedFieldInTable))
            {
                // Collects fields anywhere whose ReferField points at one of this table's fields,
                // together with the tables that own them. This covers one level of reference only.
                HashSet<int> ids = new HashSet<int>(fields.Select(f => f.ID));
                foreach (FieldDefine user in _cache.FieldRefNotZero().Values.Where(f => ids.Contains(f.ReferField)))
                {
                    RelationFields[user.ID] = user;
                    AddTable(user.OwnerTableID);
                }
            }
            List<EntityViewDefine> views = Of(_cache.EntityViewByTableId(), id);
            if (Has(s, TableSearchStrategy.ts_Entity)) Add(RelationEntityViews, views, v => v.ID);
            // Adds each view's caption fields, parent pointer field and parent prefix code field.
            // Ids of 0 or absent ids are dropped by AddField.
            if (Has(s, TableSearchStrategy.ts_Entity_Attr_Field))
                foreach (EntityViewDefine view in views)
                    foreach (int fieldId in (view.CaptionFieldsID ?? new int[0]).Concat(new[] { view.ParentPointerFieldID, view.ParentPrefixCodeFieldID }))
                        AddField(fieldId);
            // A form qualifies when its table list contains this table. The FormById indexer
            // expects every key of TableByFormId to be present there.
            List<FormDefine> forms = _cache.TableByFormId().Where(p => p.Value.Any(t => t.ID == id)).Select(p => _cache.FormById()[p.Key]).ToList();
            if (Has(s, TableSearchStrategy.ts_Form)) Add(RelationForms, forms, f => f.ID);
            if (Has(s, TableSearchStrategy.ts_DataLink))
                foreach (FormDefine form in forms)
                    Add(RelationDataLinks, Of(_cache.DataLinkByFormId(), form.ID), l => l.ID);
            // Tasks are reached through each qualifying form's TaskId.
            if (Has(s, TableSearchStrategy.ts_TaskByDataLink))
                foreach (FormDefine form in forms)
                    AddTask(form.TaskId);
            if (Has(s, TableSearchStrategy.ts_TaskByMasterEntity))
            {
                HashSet<int> viewIds = new HashSet<int>(views.Select(v => v.ID));
                // Picks tasks that list any of this table's entity views as a master entity. A
                // null MasterEntitiesID counts as empty.
                Add(RelationTasks, _cache.TaskById().Values.Where(t => (t.MasterEntitiesID ?? new int[0]).Any(viewIds.Contains)), t => t.ID);
            }
            FieldGroup group;
            // The owner group is added only when OwnerGroupID resolves in the cache.
            if (Has(s, TableSearchStrategy.ts_TableOwnerGroup) && _cache.FieldGroupById().TryGetValue(table.OwnerGroupID, out group))
                RelationFieldGroups[group.ID] = group;
        }

        private void AddTask(int taskId)
        {
            TaskDefine task;
            if (_cache.TaskById().TryGetValue(taskId, out task))
                RelationTasks[taskId] = task;
        }

        private void SearchField(int id, FieldSearchStrategy s)
        {
            // The field is returned even when fs_Self is off, so the other strategies still run.
            // Only a missing field stops the search, and it is logged.
            FieldDefine field = AddSelfIf(_cache.FieldById(), RelationFields, id, Has(s, FieldSearchStrategy.fs_Self));
            if (field == null)
                return;
            // fs_AllRefFieldOwnTable forces the full chain walk even without fs_LookUpAllRefField,
            // so that every owner table is reached.
            foreach (FieldDefine refField in RefChain(field, Has(s, FieldSearchStrategy.fs_LookUpAllRefField) || Has(s, FieldSearchStrategy.fs_AllRefFieldOwnTable)))
            {
                if (Has(s, FieldSearchStrategy.fs_RefField) || Has(s, FieldSearchStrategy.fs_LookUpAllRefField)) RelationFields[refField.ID] = refField;
                if (Has(s, FieldSearchStrategy.fs_AllRefFieldOwnTable)) AddTable(refField.OwnerTableID);
            }
            TableDefine table;
            // All owner-table strategies depend on the owner table being in the cache. Row-id,
            // period and business-key fields are added only if they resolve.
            if (_cache.TableById().TryGetValue(field.OwnerTableID, out table))
            {
                if (Has(s, FieldSearchStrategy.fs_FieldOwnTable)) RelationTables[table.ID] = table;
                if (Has(s, FieldSearchStrategy.fs_OwnTableRowId)) AddField(table.RowIDFieldID);
                if (Has(s, FieldSearchStrategy.fs_OwnTablePeriodField)) AddField(table.PeriodFieldID);
                if (Has(s, FieldSearchStrategy.fs_OwnTableBizKey))
                    foreach (int keyId in table.BizKeyFieldsID ?? new int[0])
                        AddField(keyId);
            }
            // Direct users only: fields whose ReferField equals this id, with no further hops.
            if (Has(s, FieldSearchStrategy.fs_UsedField))
                Add(RelationFields, _cache.FieldRefNotZero().Values.Where(f => f.ReferField == id), f => f.ID);
            if (Has(s, FieldSearchStrategy.fs_UsedEntity))
                Add(RelationEntityViews, _cache.EntityViewById().Values.Where(v => v.ParentPointerFieldID == id || v.ParentPrefixCodeFieldID == id
                    || (v.CaptionFieldsID ?? new int[0]).Contains(id)), v => v.ID);
            // The form ids are computed once and shared by the form and data-link strategies. The
            // FormById indexer expects each id to be present.
            List<int> formIds = _cache.FieldByFormId().Where(p => p.Value.Any(f => f.ID == id)).Select(p => p.Key).ToList();
            if (Has(s, FieldSearchStrategy.fs_UsedForm))
                foreach (int formId in formIds)
                    RelationForms[formId] = _cache.FormById()[formId];
            if (Has(s, FieldSearchStrategy.fs_UsedDataLink))
                foreach (int formId in formIds)
                    Add(RelationDataLinks, Of(_cache.DataLinkByFormId(), formId), l => l.ID);
        }

        /// <summary>
        /// Like AddSelf, but storing the object is optional. Callers need the returned object to
        /// continue even when it is not added.
        /// </summary>
        private T AddSelfIf<T>(Dictionary<int, T> all, Dictionary<int, T> found, int id, bool self) where T : class
        {
            T item;
            if (!all.TryGetValue(id, out item))
            {
                NotFound(id);
                return null;
            }
            if (self)
                found[id] = item;
            return item;
        }

        private void SearchForm(int id, FormSearchStrategy s)
        {
            FormDefine form = AddSelfIf(_cache.FormById(), RelationForms, id, Has(s, FormSearchStrategy.fs_Self));
            if (form == null)
                return;
            // The form's regions feed both the region list and the regions' input-order fields.
            if (Has(s, FormSearchStrategy.fs_OwnRegion)) Add(RelationRegions, _cache.RegionByFormId(id), r => r.ID);
            if (Has(s, FormSearchStrategy.fs_OwnRegionsInputOrderField))
                foreach (DataRegionDefine region in _cache.RegionByFormId(id))
                    AddField(region.InputOrderFieldID);
            if (Has(s, FormSearchStrategy.fs_OwnDataLink)) Add(RelationDataLinks, Of(_cache.DataLinkByFormId(), id), l => l.ID);
            List<FieldDefine> fields = Of(_cache.FieldByFormId(), id);
            if (Has(s, FormSearchStrategy.fs_EntitysField) || Has(s, FormSearchStrategy.fs_EntitysTableNField)) Add(RelationFields, fields, f => f.ID);
            // Here fs_AllRelTables adds only the form's own tables, the same as fs_EntitysTable.
            if (Has(s, FormSearchStrategy.fs_EntitysTable) || Has(s, FormSearchStrategy.fs_EntitysTableNField) || Has(s, FormSearchStrategy.fs_AllRelTables))
                Add(RelationTables, Of(_cache.TableByFormId(), id), t => t.ID);
            List<FormulaDefine> formulas = Of(_cache.FormulaByFormId(), id);
            if (Has(s, FormSearchStrategy.fs_Formula)) Add(RelationFormulas, formulas, f => f.ID);
            // Only schemes that exist in the cache are added. Formulas with an unknown SchemeID
            // are skipped.
            if (Has(s, FormSearchStrategy.fs_Formula_Secheme))
                foreach (FormulaDefine formula in formulas.Where(f => _cache.FormulaSchemeById().ContainsKey(f.SchemeID)))
                    RelationFormulaScheme[formula.SchemeID] = _cache.FormulaSchemeById()[formula.SchemeID];
            List<PrintTemplet> prints = Of(_cache.PrintByFormId(), id);
            if (Has(s, FormSearchStrategy.fs_Print)) Add(RelationPrints, prints, p => p.ID);
            if (Has(s, FormSearchStrategy.fs_PrintTempletGroup))
                foreach (PrintTemplet print in prints.Where(p => _cache.PrintTempletGroupByID().ContainsKey(p.TempletGroupId)))
                    RelationPrintGroups[print.TempletGroupId] = _cache.PrintTempletGroupByID()[print.TempletGroupId];
            // The form's task is added under either flag. Its master views are added only under
            // fs_Task_MasterEntityView, and only if the task resolves.
            if (Has(s, FormSearchStrategy.fs_AllRelTasks) || Has(s, FormSearchStrategy.fs_Task_MasterEntityView)) AddTask(form.TaskId);
            TaskDefine task;
            if (Has(s, FormSearchStrategy.fs_Task_MasterEntityView) && _cache.TaskById().TryGetValue(form.TaskId, out task))
                AddViews(task);
            // Selects GroupDefine entries whose ID is this form and whose ParentID is a form
            // group. The link key joins parent and id, for example "7_12", so one form under two
            // groups keeps both links.
            List<GroupDefine> links = _cache.GroupDefineById().Values.Where(l => l.ID == id).ToList();
            if (Has(s, FormSearchStrategy.fs_FormGroupLink))
                foreach (GroupDefine link in links)
                    RelationFormGroupLink[link.ParentID + "_" + link.ID] = link;
            if (Has(s, FormSearchStrategy.fs_FormGroup))
                foreach (GroupDefine link in links.Where(l => _cache.FormGroupById().ContainsKey(l.ParentID)))
                    RelationFormGroup[link.ParentID] = _cache.FormGroupById()[link.ParentID];
        }

        private void AddViews(TaskDefine task)
        {
            EntityViewDefine view;
            foreach (int viewId in task.MasterEntitiesID ?? new int[0])
                if (_cache.EntityViewById().TryGetValue(viewId, out view))
                    RelationEntityViews[viewId] = view;
        }

        private void SearchTask(int id, TaskSearchStrategy s, HashSet<int> visited)
        {
            // A task seen before returns at once. This ends cycles such as A→B→A.
            if (!visited.Add(id))
                return;
            // Tasks reached by recursion make visited hold more than one id, so they are always
            // added, even without ts_Self. Only the starting task depends on ts_Self.
            TaskDefine task = AddSelfIf(_cache.TaskById(), RelationTasks, id, Has(s, TaskSearchStrategy.ts_Self) || visited.Count > 1);
            if (task == null)
                return;
            // Links are matched by owner TaskId, scanning every task link in the cache.
            List<TaskLinkDefine> links = _cache.TaskLinkById().Values.Where(l => l.TaskId == id).ToList();
            if (Has(s, TaskSearchStrategy.ts_TaskLink)) Add(RelationTaskLink, links, l => l.Id);
            // Recursion takes precedence, and ts_LinkedTask then has no effect. Each linked task
            // is searched with the same strategy, so it is expanded just like the master.
            if (Has(s, TaskSearchStrategy.ts_LinkedTaskRecursion))
                foreach (TaskLinkDefine link in links)
                    SearchTask(link.LinkTaskId, s, visited);
            else if (Has(s, TaskSearchStrategy.ts_LinkedTask))
                foreach (TaskLinkDefine link in links)
                    AddTask(link.LinkTaskId);
            if (Has(s, TaskSearchStrategy.ts_EntityView)) AddViews(task);
            // Adds the selector views of data links on every form of this task, when the view
            // exists.
            if (Has(s, TaskSearchStrategy.ts_EntityViewByLink))
                foreach (DataLinkDefine link in _cache.FormByTaskId(id).SelectMany(f => Of(_cache.DataLinkByFormId(), f.ID)))
                    if (_cache.EntityViewById().ContainsKey(link.SelectorViewID))
                        RelationEntityViews[link.SelectorViewID] = _cache.EntityViewById()[link.SelectorViewID];
            List<FormDefine> forms = _cache.FormByTaskId(id);
            if (Has(s, TaskSearchStrategy.ts_Form)) Add(RelationForms, forms, f => f.ID);
            List<FormGroup> groups = _cache.FormGroupByTaskId(id);
            if (Has(s, TaskSearchStrategy.ts_FormGroup)) Add(RelationFormGroup, groups, g => g.ID);
            // Adds form-group links whose parent is one of this task's form groups.
            if (Has(s, TaskSearchStrategy.ts_FormGroupLink))
                foreach (GroupDefine link in _cache.GroupDefineById().Values.Where(l => groups.Any(g => g.ID == l.ParentID)))
                    RelationFormGroupLink[link.ParentID + "_" + link.ID] = link;
            List<FormulaSchemeDefine> schemes = Of(_cache.FormulaSchemeByTaskId(), id);
            if (Has(s, TaskSearchStrategy.ts_FormulaScheme)) Add(RelationFormulaScheme, schemes, f => f.ID);
            if (Has(s, TaskSearchStrategy.ts_Formula))
                foreach (FormulaSchemeDefine scheme in schemes)
                    Add(RelationFormulas, Of(_cache.FormulaBySchemeId(), scheme.ID), f => f.ID);
            // Print groups are found by scanning all groups for this TaskId. ts_Print then adds
            // each group's templates.
            List<PrintTempletGroup> printGroups = _cache.PrintTempletGroupByID().Values.Where(g => g.TaskId == id).ToList();
            if (Has(s, TaskSearchStrategy.ts_PrintGroup)) Add(RelationPrintGroups, printGroups, g => g.ID);
            if (Has(s, TaskSearchStrategy.ts_Print))
                foreach (PrintTempletGroup group in printGroups)
                    Add(RelationPrints, Of(_cache.PrintTempletByPTGroupID(), group.ID), p => p.ID);
            // Regions and data links are collected per form of this task.
            foreach (FormDefine form in forms)
            {
                if (Has(s, TaskSearchStrategy.ts_DataRegion)) Add(RelationRegions, _cache.RegionByFormId(form.ID), r => r.ID);
                if (Has(s, TaskSearchStrategy.ts_DataLink)) Add(RelationDataLinks, Of(_cache.DataLinkByFormId(), form.ID), l => l.ID);
            }
            // Tables belong to a task through their TaskId. ts_Field adds every field of those
            // tables.
            List<TableDefine> tables = _cache.TableById().Values.Where(t => t.TaskId == id).ToList();
            if (Has(s, TaskSearchStrategy.ts_Table)) Add(RelationTables, tables, t => t.ID);
            if (Has(s, TaskSearchStrategy.ts_Field))
                foreach (TableDefine table in tables)
                    Add(RelationFields, Of(_cache.FieldByTableId(), table.ID), f => f.ID);
            if (Has(s, TaskSearchStrategy.ts_TableAuth))
                foreach (TableDefine table in tables.Where(t => _cache.TableAuthorityDefineByID().ContainsKey(t.ID)))
                    RelationTableAuth[table.ID] = _cache.TableAuthorityDefineByID()[table.ID];
            if (Has(s, TaskSearchStrategy.ts_FieldGroup))
                Add(RelationFieldGroups, _cache.FieldGroupById().Values.Where(g => g.TaskId == id), g => g.ID);
            // The period definition and the script are keyed by task id, so each is stored under
            // the task's own id.
            if (Has(s, TaskSearchStrategy.ts_TaskPeriodDuring) && _cache.TaskPeriodDic().ContainsKey(id))
                RelationTaskPerionDurs[id] = _cache.TaskPeriodDic()[id];
            if (Has(s, TaskSearchStrategy.ts_TaskScript) && _cache.TaskScriptDic().ContainsKey(id))
                RelationFormulaScript[id] = _cache.TaskScriptDic()[id];
        }

        private void SearchEntityView(int id, EntityViewSearchStrategy s)
        {
            EntityViewDefine view = AddSelfIf(_cache.EntityViewById(), RelationEntityViews, id, Has(s, EntityViewSearchStrategy.es_Self));
            if (view == null)
                return;
            if (Has(s, EntityViewSearchStrategy.es_Tables)) AddTable(view.TableID);
            // Tasks that list this view as a master entity. es_TaskMasterEntites also adds these
            // tasks, then all of their master views.
            List<TaskDefine> tasks = _cache.TaskById().Values.Where(t => (t.MasterEntitiesID ?? new int[0]).Contains(id)).ToList();
            if (Has(s, EntityViewSearchStrategy.es_Tasks) || Has(s, EntityViewSearchStrategy.es_TaskMasterEntites)) Add(RelationTasks, tasks, t => t.ID);
            if (Has(s, EntityViewSearchStrategy.es_TaskMasterEntites))
                foreach (TaskDefine task in tasks)
                    AddViews(task);
            // For each data link that selects from this view, adds the forms whose data-link list
            // contains that link object.
            if (Has(s, EntityViewSearchStrategy.es_Forms))
                foreach (DataLinkDefine link in _cache.DataLinkById().Values.Where(l => l.SelectorViewID == id))
                    foreach (var form in _cache.DataLinkByFormId().Where(p => p.Value.Contains(link)))
                        RelationForms[form.Key] = _cache.FormById()[form.Key];
        }

        private void SearchDataLink(int id, DataLinkSearchStrategy s)
        {
            DataLinkDefine link = AddSelfIf(_cache.DataLinkById(), RelationDataLinks, id, Has(s, DataLinkSearchStrategy.ds_Self));
            if (link == null)
                return;
            DataRegionDefine region;
            // The chain runs link → region → form → task. A missing step ends the search silently,
            // and only a missing link is logged.
            if (!_cache.RegionById().TryGetValue(link.DataRegionID, out region))
                return;
            if (Has(s, DataLinkSearchStrategy.ds_Region)) RelationRegions[region.ID] = region;
            if (Has(s, DataLinkSearchStrategy.ds_Table)) AddTable(region.SingleTableID);
            FormDefine form;
            if (!_cache.FormById().TryGetValue(region.FormID, out form))
                return;
            if (Has(s, DataLinkSearchStrategy.ds_Forms)) RelationForms[form.ID] = form;
            if (Has(s, DataLinkSearchStrategy.ds_FormulasInOwnerForms)) Add(RelationFormulas, Of(_cache.FormulaByFormId(), form.ID), f => f.ID);
            TaskDefine task;
            if (_cache.TaskById().TryGetValue(form.TaskId, out task))
            {
                if (Has(s, DataLinkSearchStrategy.ds_Tasks)) RelationTasks[task.ID] = task;
                if (Has(s, DataLinkSearchStrategy.ds_TaskMasterEntities)) AddViews(task);
            }
        }
    }
}
