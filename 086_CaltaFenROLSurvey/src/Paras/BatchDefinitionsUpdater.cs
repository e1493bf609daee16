/*
 * Queues insert, update and delete requests for task, form group, form, region, data link, table,
 * field, field group and entity view definitions, plus form-to-group links, and sends them to the
 * definition controllers only when EndUpdate runs. Each public Insert, Update, Delete or Remove
 * method only appends to one of ten ParaTrace queues, so no controller is touched before
 * EndUpdate. EndUpdate walks the queues in a fixed order, applies deletes, then updates, then
 * inserts for each kind, and finally clears every queue. The queues are instance state that lasts
 * until EndUpdate empties them. BeginUpdate does nothing, so requests made before it still belong
 * to the next batch.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Authority;
using CaltaFen.Nep;
using CaltaFen.Nep.Definition;


namespace CaltaFen.ROL.Survey.Paras
{
    /// <summary>
    /// 批量操作参数管理器，可批量插入、修改、删除多个需要后台操作的参数
    /// </summary>
    internal class BatchDefinitionsUpdater : IBatchDefinitionsUpdater
    {
        /// <summary>
        /// One queue per definition kind keeps the kinds apart so EndUpdate can route each one to
        /// its own controller call. Each queue holds int ids for deletes and whole definition
        /// objects for inserts and updates.
        /// </summary>
        private ParaTrace<int, TaskDefine> _taskTrace = new ParaTrace<int, TaskDefine>();
        private ParaTrace<int, FormGroup> _formGroupTrace = new ParaTrace<int, FormGroup>();
        private ParaTrace<int, FormDefine> _formTrace = new ParaTrace<int, FormDefine>();
        private ParaTrace<int, DataRegionDefine> _regionTrace = new ParaTrace<int, DataRegionDefine>();
        private ParaTrace<int, DataLinkDefine> _dataLinkTrace = new ParaTrace<int, DataLinkDefine>();
        private ParaTrace<int, TableDefine> _tableTrace = new ParaTrace<int, TableDefine>();
        private ParaTrace<int, FieldDefine> _fieldTrace = new ParaTrace<int, FieldDefine>();
        private ParaTrace<int, FieldGroup> _fieldGroupTrace = new ParaTrace<int, FieldGroup>();
        private ParaTrace<int, EntityViewDefine> _entityTrace = new ParaTrace<int, EntityViewDefine>();
        /// <summary>
        /// Form-to-group links have no object of their own, so the key and the value are both a
        /// "formId;groupId" string; form 12 in group 3 becomes "12;3". Nothing here queues updates
        /// on it, and EndUpdate reads only its DelKeys and InsertItems.
        /// </summary>
        private ParaTrace<string, string> _formGroupLink = new ParaTrace<string, string>();

        /// <summary>
        /// 获取数据定义管理器实例
        /// </summary>
        private IDataDefinitionsDesignController DataCtrl
        {
            get
            {
                // Each read goes back to the factory and nothing is cached in this class, so every
                // use of DataCtrl in EndUpdate makes its own factory call.
                return DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            }
        }

        /// <summary>
        /// 获取表元数据定义管理器实例
        /// </summary>
        private IEntityViewDesigntimeController EntityViewCtrl
        {
            get
            {
                // Resolved through the factory on every read, like DataCtrl; only the entity-view
                // steps of EndUpdate use it.
                return DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();
            }
        }

        /// <summary>
        /// 获取视图定义管理器实例
        /// </summary>
        private IDesignTimeViewController ViewCtrl
        {
            get
            {
                // Resolved on every read like the other controllers; used for tasks, form groups,
                // forms, regions, data links and form-to-group links.
                return ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();
            }
        }

        #region IBatchDefinitionsUpdater 成员

        /// <summary>
        /// 准备开始批量更新
        /// </summary>
        public void BeginUpdate()
        {
        }

        /// <summary>
        /// 结束批量更新，可理解为执行这个方法才是真正的执行更新
        /// </summary>
        public void EndUpdate()
        {
            // Applies everything queued since construction or since the last EndUpdate. Kinds run
            // in the order tasks, form groups, forms, regions, data links, tables, fields, field
            // groups, entity views, then form-group links. Within each kind, deletes go first,
            // then updates, then inserts, whatever order the caller queued them in. For example, a
            // DeleteTaskDefine(5) queued after an InsertTaskDefine still reaches the controller
            // first. Reordering these blocks changes the order the controllers see. Each Count
            // guard also skips the controller lookup entirely when its list is empty.
            if (_taskTrace.DelKeys.Count > 0)
            {
                foreach (int id in _taskTrace.DelKeys)
                {
                    ViewCtrl.DeleteTaskDefine(id, false);
                }
            }
            if (_taskTrace.UpdateItems.Count > 0)
            {
                foreach (TaskDefine taskDefine in _taskTrace.UpdateItems)
                {
                    ViewCtrl.UpdateTaskDefine(taskDefine);
                }
            }
            if (_taskTrace.InsertItems.Count > 0)
            {
                foreach (TaskDefine taskDefine in _taskTrace.InsertItems)
                {
                    ViewCtrl.InsertTaskDefine(taskDefine);
                }
            }
            // Form groups, like tasks above and forms and field groups below, go to the controller
            // one item per call, in queue order; an entry queued twice is sent twice.
            if (_formGroupTrace.DelKeys.Count > 0)
            {
                foreach (int id in _formGroupTrace.DelKeys)
                {
                    ViewCtrl.DeleteFormGroup(id);
                }
            }
            if (_formGroupTrace.UpdateItems.Count > 0)
            {
                foreach (FormGroup formGroup in _formGroupTrace.UpdateItems)
                {
                    ViewCtrl.UpdateFormGroup(formGroup);
                }
            }
            if (_formGroupTrace.InsertItems.Count > 0)
            {
                foreach (FormGroup formGroup in _formGroupTrace.InsertItems)
                {
                    ViewCtrl.InsertFormGroup(formGroup);
                }
            }
            // Forms start only after form groups have finished all three steps, so if a form and a
            // form group are both queued for deletion, the group is deleted first.
            if (_formTrace.DelKeys.Count > 0)
            {
                foreach (int id in _formTrace.DelKeys)
                {
                    ViewCtrl.DeleteFormDefine(id, false);
                }
            }
            if (_formTrace.UpdateItems.Count > 0)
            {
                foreach (FormDefine formDefine in _formTrace.UpdateItems)
                {
                    ViewCtrl.UpdateFormDefine(formDefine);
                }
            }
            if (_formTrace.InsertItems.Count > 0)
            {
                foreach (FormDefine formDefine in _formTrace.InsertItems)
                {
                    ViewCtrl.InsertFormDefine(formDefine);
                }
            }
            // From here on, regions, data links, tables, fields and entity views are sent as one
            // array per operation, so a single call carries the whole list. ToArray copies the
            // live list before the call.
            if (_regionTrace.DelKeys.Count > 0)
            {
                ViewCtrl.DeleteDataRegionDefines(_regionTrace.DelKeys.ToArray(), false);
            }
            if (_regionTrace.UpdateItems.Count > 0)
            {
                ViewCtrl.UpdateDataRegionDefines(_regionTrace.UpdateItems.ToArray());
            }
            if (_regionTrace.InsertItems.Count > 0)
            {
                ViewCtrl.InsertDataRegionDefines(_regionTrace.InsertItems.ToArray());
            }
            if (_dataLinkTrace.DelKeys.Count > 0)
            {
                ViewCtrl.DeleteDataLinkDefines(_dataLinkTrace.DelKeys.ToArray());
            }
            if (_dataLinkTrace.UpdateItems.Count > 0)
            {
                ViewCtrl.UpdateDataLinkDefines(_dataLinkTrace.UpdateItems.ToArray());
            }
            if (_dataLinkTrace.InsertItems.Count > 0)
            {
                ViewCtrl.InsertDataLinkDefines(_dataLinkTrace.InsertItems.ToArray());
            }
            // Tables, fields and field groups go through DataCtrl rather than ViewCtrl. They run
            // after all view-side kinds except form-group links.
            if (_tableTrace.DelKeys.Count > 0)
            {
                DataCtrl.DeleteTableDefines(_tableTrace.DelKeys.ToArray(), false);
            }
            if (_tableTrace.UpdateItems.Count > 0)
            {
                DataCtrl.UpdateTableDefines(_tableTrace.UpdateItems.ToArray());
            }
            if (_tableTrace.InsertItems.Count > 0)
            {
                DataCtrl.InsertTableDefines(_tableTrace.InsertItems.ToArray());
            }
            if (_fieldTrace.DelKeys.Count > 0)
            {
                DataCtrl.DeleteFieldDefines(_fieldTrace.DelKeys.ToArray());
            }
            if (_fieldTrace.UpdateItems.Count > 0)
            {
                DataCtrl.UpdateFieldDefines(_fieldTrace.UpdateItems.ToArray());
            }
            if (_fieldTrace.InsertItems.Count > 0)
            {
                DataCtrl.InsertFieldDefines(_fieldTrace.InsertItems.ToArray());
            }
            // Field groups go one per call through DataCtrl, after the array calls for tables and
            // fields.
            if (_fieldGroupTrace.DelKeys.Count > 0)
            {
                foreach (int id in _fieldGroupTrace.DelKeys)
                {
                    DataCtrl.DeleteFieldGroup(id, false);
                }
            }
            if (_fieldGroupTrace.UpdateItems.Count > 0)
            {
                foreach (FieldGroup fieldGroup in _fieldGroupTrace.UpdateItems)
                {
                    DataCtrl.UpdateFieldGroup(fieldGroup);
                }
            }
            if (_fieldGroupTrace.InsertItems.Count > 0)
            {
                foreach (FieldGroup fieldGroup in _fieldGroupTrace.InsertItems)
                {
                    DataCtrl.InsertFieldGroup(fieldGroup);
                }
            }
            // Entity views go through the separate entity-view controller, after all table, field
            // and field-group changes.
            if (_entityTrace.DelKeys.Count > 0)
            {
                EntityViewCtrl.DeleteEntityViewDefines(_entityTrace.DelKeys.ToArray());
            }
            if (_entityTrace.UpdateItems.Count > 0)
            {
                EntityViewCtrl.UpdateEntityViewDefines(_entityTrace.UpdateItems.ToArray());
            }
            if (_entityTrace.InsertItems.Count > 0)
            {
                EntityViewCtrl.InsertEntityViewDefines(_entityTrace.InsertItems.ToArray());
            }
            // Link deletes run before link inserts, so removing and re-adding the same form/group
            // pair in one batch sends RemoveFormFromGroup and then AddFormToGroup for that pair.
            if (_formGroupLink.DelKeys.Count > 0)
            {
                string[] arr;
                foreach (string formidandgroupid in _formGroupLink.DelKeys)
                {
                    // Splits the key built by InsertForm2Group or RemoveFormFromGroup: "12;3"
                    // gives ["12","3"], so form id 12 and group id 3. A negative id such as "-4;3"
                    // still parses, because the sign stays with its number.
                    arr = formidandgroupid.Split(';');
                    ViewCtrl.RemoveFormFromGroup(int.Parse(arr[0]), int.Parse(arr[1]));
                }
            }
            // Same split and parse as the deletes above, but each pair is added to its group.
            if (_formGroupLink.InsertItems.Count > 0)
            {
                string[] arr;
                foreach (string formidandgroupid in _formGroupLink.InsertItems)
                {
                    arr = formidandgroupid.Split(';');
                    ViewCtrl.AddFormToGroup(int.Parse(arr[0]), int.Parse(arr[1]));
                }
            }
            // The queues are cleared only after every controller call above has returned. If one
            // call throws, none are cleared, so all requests, including those already sent, stay
            // queued for the next EndUpdate.
            _taskTrace.ClearChange();
            _formGroupTrace.ClearChange();
            _formTrace.ClearChange();
            _regionTrace.ClearChange();
            _dataLinkTrace.ClearChange();
            _tableTrace.ClearChange();
            _fieldTrace.ClearChange();
            _fieldGroupTrace.ClearChange();
            _entityTrace.ClearChange();
            _formGroupLink.ClearChange();
        }

        /// <summary>
        /// 插入任务定义
        /// </summary>
        /// <param name="taskDefine">任务定义数据</param>
        public void InsertTaskDefine(TaskDefine taskDefine)
        {
            // Only appends to the queue; the task is not checked or sent here, and queuing the
            // same object twice sends it twice at EndUpdate.
            _taskTrace.InsertItem(taskDefine);
        }

        /// <summary>
        /// 插入单据分组定义
        /// </summary>
        /// <param name="formGroup">单据分组定义</param>
        public void InsertFormGroup(FormGroup formGroup)
        {
            _formGroupTrace.InsertItem(formGroup);
        }

        /// <summary>
        /// 插入表单定义
        /// </summary>
        /// <param name="formDefine">表单定义</param>
        public void InsertFormDefine(FormDefine formDefine)
        {
            _formTrace.InsertItem(formDefine);
        }

        /// <summary>
        /// 插入表达区定义
        /// </summary>
        /// <param name="dataRegionDefine">表达区定义</param>
        public void InsertDataRegion(DataRegionDefine dataRegionDefine)
        {
            _regionTrace.InsertItem(dataRegionDefine);
        }

        /// <summary>
        /// 插入表达区绑定定义
        /// </summary>
        /// <param name="dataLinkDefine">表达区绑定定义</param>
        public void InsertDataLink(DataLinkDefine dataLinkDefine)
        {
            _dataLinkTrace.InsertItem(dataLinkDefine);
        }

        /// <summary>
        /// 插入分组定义
        /// </summary>
        /// <param name="fieldGroup">分组定义数据</param>
        public void InsertFieldGroup(FieldGroup fieldGroup)
        {
            _fieldGroupTrace.InsertItem(fieldGroup);
        }

        /// <summary>
        /// 插入库表定义
        /// </summary>
        /// <param name="tableDefine">库表定义</param>
        public void InsertTableDefine(TableDefine tableDefine)
        {
            _tableTrace.InsertItem(tableDefine);
        }

        /// <summary>
        /// 插入库表字段定义
        /// </summary>
        /// <param name="fieldDefine">库表字段定义</param>
        public void InsertFieldDefine(FieldDefine fieldDefine)
        {
            _fieldTrace.InsertItem(fieldDefine);
        }

        /// <summary>
        /// 插入表元数据定义
        /// </summary>
        /// <param name="entityViewDefine">表元数据定义</param>
        public void InsertEntityViewDefine(EntityViewDefine entityViewDefine)
        {
            _entityTrace.InsertItem(entityViewDefine);
        }

        /// <summary>
        /// 插入单据与单据分组链接数据
        /// </summary>
        /// <param name="formId">单据ID</param>
        /// <param name="groupId">单据分组ID</param>
        public void InsertForm2Group(int formId, int groupId)
        {
            //使用formid和groupid的拼合值进行键更新
            _formGroupLink.InsertItem(formId + ";" + groupId);
        }

        /// <summary>
        /// 更新任务定义
        /// </summary>
        /// <param name="taskDefine">任务定义数据</param>
        public void UpdateTaskDefine(TaskDefine taskDefine)
        {
            // Updates queue the whole object, not an id. EndUpdate sends them after this kind's
            // deletes and before its inserts.
            _taskTrace.UpdateItem(taskDefine);
        }

        /// <summary>
        /// 更新单据分组定义
        /// </summary>
        /// <param name="formGroup">单据分组定义</param>
        public void UpdateFormGroup(FormGroup formGroup)
        {
            _formGroupTrace.UpdateItem(formGroup);
        }

        /// <summary>
        /// 更新表单定义
        /// </summary>
        /// <param name="formDefine">表单定义</param>
        public void UpdateFormDefine(FormDefine formDefine)
        {
            _formTrace.UpdateItem(formDefine);
        }

        /// <summary>
        /// 更新表达区定义
        /// </summary>
        /// <param name="dataRegionDefine">表达区定义</param>
        public void UpdateDataRegion(DataRegionDefine dataRegionDefine)
        {
            _regionTrace.UpdateItem(dataRegionDefine);
        }

        /// <summary>
        /// 更新表达区绑定定义
        /// </summary>
        /// <param name="dataLinkDefine">表达区绑定定义</param>
        public void UpdateDataLink(DataLinkDefine dataLinkDefine)
        {
            _dataLinkTrace.UpdateItem(dataLinkDefine);
        }

        /// <summary>
        /// 更新分组定义
        /// </summary>
        /// <param name="fieldGroup">分组定义数据</param>
        public void UpdateFieldGroup(FieldGroup fieldGroup)
        {
            _fieldGroupTrace.UpdateItem(fieldGroup);
        }

        /// <summary>
        /// 更新库表定义
        /// </summary>
        /// <param name="tableDefine">库表定义</param>
        public void UpdateTableDefine(TableDefine tableDefine)
        {
            _tableTrace.UpdateItem(tableDefine);
        }

        /// <summary>
        /// 更新库表字段定义
        /// </summary>
        /// <param name="fieldDefine">库表字段定义</param>
        public void UpdateFieldDefine(FieldDefine fieldDefine)
        {
            _fieldTrace.UpdateItem(fieldDefine);
        }

        /// <summary>
        /// 更新表元数据定义
        /// </summary>
        /// <param name="entityViewDefine">表元数据定义</param>
        public void UpdateEntityViewDefine(EntityViewDefine entityViewDefine)
        {
            _entityTrace.UpdateItem(entityViewDefine);
        }

        /// <summary>
        /// 删除任务定义
        /// </summary>
        /// <param name="id">删除指定ID的任务</param>
        public void DeleteTaskDefine(int id)
        {
            // Only the id is queued; EndUpdate deletes it before any task updates or inserts in
            // the same batch.
            _taskTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除单据分组定义
        /// </summary>
        /// <param name="id">删除指定ID的单据分组</param>
        public void DeleteFormGroup(int id)
        {
            _formGroupTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除表单定义
        /// </summary>
        /// <param name="id">删除指定ID的表单定义</param>
        public void DeleteFormDefine(int id)
        {
            _formTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除表达区定义
        /// </summary>
        /// <param name="id">删除指定ID的表达区定义</param>
        public void DeleteDataRegion(int id)
        {
            _regionTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除表达区绑定定义
        /// </summary>
        /// <param name="id">删除指定ID的表达区绑定定义</param>
        public void DeleteDataLink(int id)
        {
            _dataLinkTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除分组定义
        /// </summary>
        /// <param name="id">删除指定ID的分组定义</param>
        public void DeleteFieldGroup(int id)
        {
            _fieldGroupTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除库表定义
        /// </summary>
        /// <param name="id">删除指定ID的库表定义</param>
        public void DeleteTableDefine(int id)
        {
            _tableTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除库表字段定义
        /// </summary>
        /// <param name="id">删除指定ID的库表字段定义</param>
        public void DeleteFieldDefine(int id)
        {
            _fieldTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除表元数据定义
        /// </summary>
        /// <param name="id">删除指定ID的表元数据定义</param>
        public void DeleteEntityViewDefine(int id)
        {
            _entityTrace.DeleteItem(id);
        }

        /// <summary>
        /// 删除单据与单据分组链接数据
        /// </summary>
        /// <param name="formId">单据ID</param>
        /// <param name="groupId">单据分组ID</param>
        public void RemoveFormFromGroup(int formId, int groupId)
        {
            // Builds the same "formId;groupId" key as InsertForm2Group so EndUpdate can split it
            // back into the two ids; form 7 in group 2 gives "7;2".
            _formGroupLink.DeleteItem(formId + ";" + groupId);
        }
        #endregion
    }

    /// <summary>
    /// 参数变更队列
    /// </summary>
    /// <typeparam name="K">主键类型</typeparam>
    /// <typeparam name="T">传透参数类型</typeparam>
    internal class ParaTrace<K, T>
    {

        /// <summary>
        /// Three plain lists with no de-duplication or cross-checking. A key that is both deleted
        /// and inserted stays in both lists, and the reader decides the order they are applied. The
        /// properties below return these live lists, not copies, so code holding one sees later
        /// additions and the Clear in ClearChange.
        /// </summary>
        private List<K> _delKeys = new List<K>();
        private List<T> _insertItems = new List<T>();
        private List<T> _updateItems = new List<T>();

        /// <summary>
        /// 获取待删除的参数主键集合
        /// </summary>
        public List<K> DelKeys
        {
            get { return _delKeys; }
        }

        /// <summary>
        /// 获取待修改的参数集合
        /// </summary>
        public List<T> UpdateItems
        {
            get { return _updateItems; }
        }

        /// <summary>
        /// 获取待插入的新参数集合
        /// </summary>
        public List<T> InsertItems
        {
            get { return _insertItems; }
        }

        /// <summary>
        /// 将待删除的参数加入到队列中
        /// </summary>
        /// <param name="key">主键</param>
        public void DeleteItem(K key)
        {
            // Appends without checking for an existing entry, so the same key queued twice appears
            // twice in DelKeys.
            _delKeys.Add(key);
        }

        /// <summary>
        /// 将待插入的参数加入到队列中
        /// </summary>
        /// <param name="value">参数</param>
        public void InsertItem(T value)
        {
            // Appends in call order, and InsertItems keeps that order for whoever reads it.
            _insertItems.Add(value);
        }

        /// <summary>
        /// 将待修改的参数加入到队列中
        /// </summary>
        /// <param name="value">参数</param>
        public void UpdateItem(T value)
        {
            // Same as InsertItem but into UpdateItems; an object already in InsertItems can also
            // be added here and is then in both lists.
            _updateItems.Add(value);
        }

        /// <summary>
        /// 清除所有队列中的数据
        /// </summary>
        public void ClearChange()
        {
            // Empties all three lists in place, so lists obtained earlier through DelKeys,
            // UpdateItems or InsertItems become empty too.
            _updateItems.Clear();
            _insertItems.Clear();
            _delKeys.Clear();
        }

    }



}
