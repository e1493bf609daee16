/*
 * Caches the design-time definitions that views need, read through IDesignTimeViewController.
 * Tasks and all form definitions (without binary data) are loaded once in the constructor. Forms
 * are indexed by ID, by FormKey, and per task by code, title and serial number; a name shared by
 * different forms is stored as null to mark it ambiguous. ParseGetForm resolves a form sign to a
 * lazily created form cache, and ParseSearchDataLink uses it to find a data link at given
 * coordinates; both return an error string, or null on success. Data links, data regions and form
 * groups are fetched on first request and then memoized.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache
{
    internal class DesignViewDefinitionProvider
    {
        /// <summary>
        /// Holds form caches by form ID, created on demand in ParseGetForm.
        /// </summary>
        private readonly Dictionary<int, FormCacheBase> _formParserSearch;
        private readonly Dictionary<int, FormDefine> _formIdToFormDefineDic;
        private readonly Dictionary<int, Dictionary<string, FormDefine>> _formDefinesInTaskDic;
        private readonly Dictionary<FormKey, FormDefine> _formKeyToFormDefine;
        private readonly IDesignTimeViewController _controller;
        private readonly Dictionary<int, TaskDefine> _taskDefineDic;
        private readonly BuildSimpleDataLink _buildSimpleDataLink;
        private readonly Dictionary<int, DataLinkDefine> _dataLinkSearchDic;
        private readonly Dictionary<int, DataRegionDefine> _dataRegionSearchDic;
        /// <summary>
        /// Filled lazily by GetFormGroupsByFormId.
        /// </summary>
        private Dictionary<int, IList<FormGroup>> _formIdToFormGroupsDic = new Dictionary<int, IList<FormGroup>>();

        internal DesignViewDefinitionProvider(IDesignTimeViewController controller, BuildSimpleDataLink buildSimpleDataLink)
        {
            this._controller = controller;
            this._dataLinkSearchDic = new Dictionary<int, DataLinkDefine>();
            this._dataRegionSearchDic = new Dictionary<int, DataRegionDefine>();
            this._taskDefineDic = new Dictionary<int, TaskDefine>();
            // This must run before the dictionaries below are created, because their per-task
            // capacity reads _taskDefineDic.Count.
            this.InitTaskDefines();
            this._buildSimpleDataLink = buildSimpleDataLink;
            IList<FormDefine> formDefines = controller.GetAllFormDefinesWithoutBinaryData();

            int dic1Capcity = 0;
            // With no forms, every lookup map is created empty and the loop is skipped. Later
            // lookups then report the form as missing.
            if ((formDefines == null) || (formDefines.Count == 0))
            {
                //formId:formDefine的键值对
                this._formIdToFormDefineDic = new Dictionary<int, FormDefine>(dic1Capcity);
                //这里容量为任务的数量
                this._formDefinesInTaskDic = new Dictionary<int, Dictionary<string, FormDefine>>(this._taskDefineDic.Count);
                //formkey:formDefine键值对
                this._formKeyToFormDefine = new Dictionary<FormKey, FormDefine>(dic1Capcity);
                this._formParserSearch = new Dictionary<int, FormCacheBase>(dic1Capcity);
                return;
            }
            else
            {
                dic1Capcity = formDefines.Count;
            }
            this._formIdToFormDefineDic = new Dictionary<int, FormDefine>(dic1Capcity);
            this._formDefinesInTaskDic = new Dictionary<int, Dictionary<string, FormDefine>>(this._taskDefineDic.Count);
            this._formKeyToFormDefine = new Dictionary<FormKey, FormDefine>(dic1Capcity);
            this._formParserSearch = new Dictionary<int, FormCacheBase>(dic1Capcity);
            foreach (var formDefine in formDefines)
            {
                // Dictionary.Add throws on a duplicate FormKey or form ID, so both must be unique
                // across the loaded forms.
                this._formKeyToFormDefine.Add(new FormKey(formDefine), formDefine);
                this.AddToFormId2FormDefineDic(formDefine.ID, formDefine);
                // Each form is registered in its task's map under its code, title and serial
                // number, so a form sign may be any of the three. Empty values are skipped.
                this.AddToDefineTaskCodeDic(formDefine.TaskId, formDefine.Code, formDefine);
                this.AddToDefineTaskCodeDic(formDefine.TaskId, formDefine.Title, formDefine);
                this.AddToDefineTaskCodeDic(formDefine.TaskId, formDefine.SerialNumber, formDefine);
            }
        }

        #region AddToDefineTaskCodeDic
        private void AddToDefineTaskCodeDic(int taskId, string formInfo, FormDefine formDefine)
        {
            if (string.IsNullOrEmpty(formInfo))
            {
                return;
            }
            Dictionary<string, FormDefine> formIds;
            //根据taskID获取字典
            if (!this._formDefinesInTaskDic.TryGetValue(taskId, out formIds))
            {
                // A task's map is created when its first form arrives, with an initial capacity of
                // 100.
                formIds = new Dictionary<string, FormDefine>(100);
                this._formDefinesInTaskDic.Add(taskId, formIds);
            }
            FormDefine defineExist;
            if (!formIds.TryGetValue(formInfo, out defineExist))
            {
                formIds[formInfo] = formDefine;
                return;
            }
            //同一键对应多个不同表单时置为null，表示有歧义
            if ((defineExist != null) && (formDefine.ID != defineExist.ID))
            {
                formIds[formInfo] = null;
            }
        }
        #endregion

        internal string ParseSearchDataLink(int taskId, string formSign, int colCoord,
            int rowCoord, out DataLinkDefine dataLink)
        {
            dataLink = null;
            if (string.IsNullOrEmpty(formSign))
            {
                return "表单标识不能为空";
            }
            FormCacheBase form;
            var errorMsg = this.ParseGetForm(taskId, formSign, out form);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                return errorMsg;
            }
            // Coordinates are passed to Find as column, then row.
            dataLink = form.Find(colCoord, rowCoord);
            if (dataLink == null)
            {
                // The format places the row first: sign "F1", column 3, row 5 gives F1[5,3].
                return string.Format("数据链接{0}[{2},{1}]不存在", formSign, colCoord, rowCoord);
            }
            return null;
        }
        internal string ParseGetForm(int taskId, string formSign, out FormCacheBase formCache)
        {
            formCache = null;
            if (string.IsNullOrEmpty(formSign))
            {
                return "表单标识不能为空";
            }
            Dictionary<string, FormDefine> formIds;
            if (!this._formDefinesInTaskDic.TryGetValue(taskId, out formIds))
            {
                formIds = null;
            }
            //taskID为0的任务中查找
            if ((formIds == null) || !formIds.ContainsKey(formSign))
            {
                if (taskId != 0)
                {
                    this._formDefinesInTaskDic.TryGetValue(0, out formIds);
                }
            }
            FormDefine form;
            if ((formIds == null) || !formIds.TryGetValue(formSign, out form))
            {
                //可以根据Code/Title/SerialNumber进行关联查找
                return string.Format("表单{0}不存在", formSign);
            }
            // A null entry is the ambiguity marker written by AddToDefineTaskCodeDic.
            if (form == null)
            {
                return string.Format("有多个表单匹配{0}，请使用没有歧义的名称", formSign);
            }
            // Caches are keyed by form ID, so a form reached through its code, title or serial
            // number shares one cache instance.
            if (!this._formParserSearch.TryGetValue(form.ID, out formCache))
            {
                formCache = new DessignTimeFormCache(this._controller, form, this._buildSimpleDataLink);
                this._formParserSearch.Add(form.ID, formCache);
            }
            return null;
        }

        #region 获取任务数据
        /// <summary>
        /// 尝试根据任务Id获取任务信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="taskDefine"></param>
        /// <returns>true若存在并成功获取任务信息</returns>
        public bool TryGetTaskDefine(int taskId, out TaskDefine taskDefine)
        {
            return this._taskDefineDic.TryGetValue(taskId, out taskDefine);
        }

        /// <summary>
        /// Called only from the constructor. A null list leaves the task map empty, and duplicate
        /// task IDs make Add throw.
        /// </summary>
        private void InitTaskDefines()
        {
            IList<TaskDefine> taskDefines = this._controller.GetAllTaskDefines();
            if (taskDefines == null)
            {
                return;
            }
            foreach (TaskDefine taskDefine in taskDefines)
            {
                this._taskDefineDic.Add(taskDefine.ID, taskDefine);
            }
        }
        #endregion


        #region 根据ID获取信息

        internal DataLinkDefine FindDataLink(int dataLinkId)
        {
            DataLinkDefine dataLinkDefine;
            // Whatever the controller returns is stored, null included, so each ID reaches the
            // controller at most once per provider instance.
            if (!this._dataLinkSearchDic.TryGetValue(dataLinkId, out dataLinkDefine))
            {
                dataLinkDefine = this._controller.QueryDataLinkDefine(dataLinkId);
                this._dataLinkSearchDic.Add(dataLinkId, dataLinkDefine);
            }
            return dataLinkDefine;
        }

        internal DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            DataRegionDefine DataRegionDefine;
            // Uses the same memoizing pattern as FindDataLink, storing null results as well.
            if (!this._dataRegionSearchDic.TryGetValue(dataRegionId, out DataRegionDefine))
            {
                DataRegionDefine = this._controller.QueryDataRegionDefine(dataRegionId);
                this._dataRegionSearchDic.Add(dataRegionId, DataRegionDefine);
            }
            return DataRegionDefine;
        }

        public TaskDefine QueryTaskDefine(int taskId)
        {
            TaskDefine taskDefine;
            // Only tasks loaded at construction are visible here, and unknown IDs give null.
            if (TryGetTaskDefine(taskId, out taskDefine))
            {
                return taskDefine;
            }

            return null;
        }

        private void AddToFormId2FormDefineDic(int formId, FormDefine formDefine)
        {
            this._formIdToFormDefineDic.Add(formId, formDefine);
        }

        private bool TryGetFormDefine(int formId, out FormDefine formDefine)
        {
            return _formIdToFormDefineDic.TryGetValue(formId, out formDefine);
        }

        /// <summary>
        /// 获取FormDefine,如果找不到ID为表单ID的定义则返回null
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public FormDefine FindForm(int formId)
        {
            // Reads only the map built in the constructor and makes no controller call.
            FormDefine formDefine = null;
            TryGetFormDefine(formId, out formDefine);
            return formDefine;
        }

        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            IList<FormGroup> formGroups;
            // Memoized like data links, including a null result from the controller.
            if (!this._formIdToFormGroupsDic.TryGetValue(formId, out formGroups))
            {
                formGroups = this._controller.GetFormGroupsByFormId(formId);
                this._formIdToFormGroupsDic.Add(formId, formGroups);
            }
            return formGroups;
        }
        #endregion
    }

}
