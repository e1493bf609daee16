/*
 * Builds batch-export data for analysis forms that are backed by query templates.
 * QueryAnalysisFormGrids walks each form-to-template pair and copies the template's stored
 * condition and range into a fresh query info bound to the export's task and data area. For every
 * block of that template, it calls InitSleectitems to fill each condition drag's choices and
 * default selection, then runs a capped, unpaged query whose grid is collected under the block
 * title. InitSleectitems relies on GetDWFromTask and GetPeriodFromTask to recognise the task's
 * master unit and period views, on GetConditionSelectCode for the period code that scopes entity
 * lookups, and on QuerySelectItems to reuse choices already on the incoming block. Per-block
 * failures are appended to the message text instead of stopping the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Common;
using CaltaFen.ROL.Query.DataAccess.Manager;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using CaltaFen.Nep;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.DataAccess;
using System.Data;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.Framework;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.DataAccess.Cache;
namespace CaltaFen.ROL.UI.QueryPanel.BatchExport
{
    /// <summary>
    /// 获取模型数据
    /// </summary>
    public class ExpModelBuilder : ExportDataBuilder
    {
        #region 重写基类方法
        /// <summary>
        /// Returns a new empty list whatever ids are passed; no template is looked up and
        /// ModelIdList is not read.
        /// </summary>
        public List<QueryModalDefine> GetQueryModel(List<string> ModelIdList)
        {
            List<QueryModalDefine> models = new List<QueryModalDefine>();
            return models;
        }

        /// <summary>
        /// 获取Grid数据
        /// </summary>
        /// <returns></returns>
        public List<com.miletra.grid.GridData> GetGridListByModelIds(List<string> ModelIdList)
        {
            // As with GetQueryModel, the list is created empty and returned without reading
            // ModelIdList.
            List<com.miletra.grid.GridData> gridDatas = new List<com.miletra.grid.GridData>();
            return gridDatas;
        }
        #endregion

        #region 导出构建
        /// <summary>
        /// 分析表（查询模板）的导出数据：FormDic 的每个报表段对应一个查询模板，模板的每个块按导出参数的
        /// 任务、单位与时期设好条件后查询（不分页，最多 GetMaxCount 行），块标题与其表格为一项
        /// </summary>
        public override Dictionary<int, ExportData> QueryAnalysisFormGrids(ModalParameter dataParameter, ref string message)
        {
            var exportDatas = new Dictionary<int, ExportData>();
            // A null parameter or a null form map yields an empty dictionary, so callers never
            // receive null from this method.
            if (dataParameter == null || dataParameter.FormDic == null)
            {
                return exportDatas;
            }
            IContext context = dataParameter.Context;
            // One controller, taken from the export context, serves every form and block of this
            // call, both for stored settings and for the blocks handed to InitSleectitems.
            IRunTimeQueryController controller = QueryCacheFactory.GetAuthQueryController(context);
            // Key is the form's position in the export result and Value is the query template id;
            // every key gets an entry in the result, even when all of its blocks fail.
            foreach (KeyValuePair<int, int> form in dataParameter.FormDic)
            {
                var grids = new List<KeyValuePair<string, com.miletra.grid.GridData>>();
                // A copy: the stored query setting of the template is cached and stays untouched.
                IQueryInfo stored = controller.FindOneQueryService(form.Value);
                // When the template has no stored setting, the condition and range stay null,
                // while the task and data area still come from the export parameter.
                IQueryInfo queryInfo = new QueryInfo
                {
                    ModalId = form.Value,
                    Condition = stored == null ? null : stored.Condition,
                    Range = stored == null ? null : stored.Range,
                    TaskIds = new int[] { dataParameter.TaskId },
                    DataArea = dataParameter.DataArea
                };
                // All blocks of one template share this one queryInfo instance, so a change made
                // to it while handling one block is seen by the next block of the same form.
                foreach (IQueryBlock block in controller.FindQueryBlockByModal(form.Value))
                {
                    try
                    {
                        // Must be set before InitSleectitems, which reads the block's QueryInfo to
                        // test for history queries and reattaches it to the block it rebuilds.
                        block.QueryInfo = queryInfo;
                        bool done;
                        // The returned block is a rebuilt copy with filled choices and default
                        // selections; the done flag is not consulted here.
                        IQueryBlock queryBlock = InitSleectitems(block, context, dataParameter.TaskId, out done, dataParameter.EntityKey, dataParameter.Period);
                        // Start row 0 with the cap from GetMaxCount gives one unpaged fetch; for
                        // example, a block with a crosstab field is limited to 250 rows and any
                        // other block to 65000.
                        QueryData queryData = new QueryDig(context, queryInfo.TaskIds, queryInfo.DataArea, queryBlock, GetMaxCount(queryBlock), 0, DigInfo.Empty).QueryData;
                        queryData.IsExportGrid = true;
                        queryData.LoadData(context, 0);
                        grids.Add(new KeyValuePair<string, com.miletra.grid.GridData>(queryBlock.BlockTitle, queryData.GridData));
                    }
                    catch (Exception err)
                    {
                        // A failing block adds one "title:error" line to message and the loop
                        // moves on; for example, with blocks A and B where B throws "timeout",
                        // message gains "B:timeout" and grids hold only A.
                        message += block.BlockTitle + ":" + err.Message + Environment.NewLine;
                    }
                }
                // The first argument is null, so only the title/grid pairs of the form are
                // exported.
                exportDatas.Add(form.Key, new ExportData(null, grids));
            }
            return exportDatas;
        }

        /// <summary>
        /// 常规报表不由本构建器导出（见 CommonFormDataBuilder），结果总为空
        /// </summary>
        public override Dictionary<int, ExportData> QueryCommonFormGrids(ExportParameter dataParameter, ref string message)
        {
            // Returns a fresh empty dictionary and leaves message unchanged.
            return new Dictionary<int, ExportData>();
        }
        #endregion

        #region 获取初始化参数方法
        /// <summary>
        /// 获取最大数据条数
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public int GetMaxCount(IQueryBlock block)
        {
            // Default row cap, kept when the block is null or has no field laid out as a crosstab.
            int MaxDataCount = 65000;
            if (block == null)
            {
                return MaxDataCount;
            }
            // Any single Field drag with Crosstable layout lowers the cap to 250, however many
            // such drags exist; for example, drags [Field/Row, Field/Crosstable] give 250, while
            // [EntityView/Crosstable] gives 65000 because only Field drags count.
            if (block.QueryDrags.Count > 0)
            {
                foreach (QueryDragDefine drag in block.QueryDrags)
                {
                    if (drag.DragType == QueryDragType.Field)
                    {
                        if (drag.LayoutType == QueryLayoutType.Crosstable)
                        {
                            MaxDataCount = 250;
                        }
                    }
                }
            }
            return MaxDataCount;
        }

        /// <summary>
        /// 初始化条件抽屉选项——通知应用业务模块实现
        /// 初始化时 将条件拖拽lst中的默认值或无 选项设置为对应的下拉框中的一值 顺便返回此block
        /// </summary>
        /// <param name="queryBlock"></param>
        /// <param name="context"></param>
        /// <param name="TaskId"></param>
        /// <param name="done"></param>
        /// <param name="EntityKey"></param>
        /// <returns></returns>
        public IQueryBlock InitSleectitems(IQueryBlock queryBlock, IContext Context, int TaskId, out bool done, string EntityKey, string Inperiod)
        {
            // done stays false if any step below throws and becomes true only once the rebuilt
            // block is ready.
            done = false;
            // All edits are made on this item form of the block; they reach the caller only
            // through the block rebuilt from it at the end.
            QueryBlockItem blockItem = QueryBlockItemService.BlockToItem(queryBlock);
            IQueryInfo qinfo = queryBlock.QueryInfo;
            /**
             * 获取任务的主维度
             */
            Dictionary<int, string> EntityListFromTask = GetDWFromTask(TaskId, Context);
            Dictionary<int, string> PeriodListFromTask = GetPeriodFromTask(TaskId, Context);
            foreach (QueryDragDefine drag in blockItem.QueryDrags)
            {
                // The relation type belongs to the whole block, so a block with no relation leaves
                // every drag untouched and is only rebuilt.
                if (blockItem.RelationType != BlockRelationType.None)
                {
                    // For a drag on the master unit view, the context's current unit and period
                    // are set from EntityKey and Inperiod, and the unit title from the task's
                    // master view; these writes go to the shared context, not to the drag.
                    if (EntityListFromTask.ContainsKey(drag.ViewId))
                    {
                        //DW环境变量赋值
                        CaltaFen.Nep.Context.GetRolContext(Context).EnvVariables.find(EnvironmentVariables.CurDw).Value = EntityKey;
                        CaltaFen.Nep.Context.GetRolContext(Context).EnvVariables.find(EnvironmentVariables.CurSq).Value = Inperiod;
                        CaltaFen.Nep.Context.GetRolContext(Context).EnvVariables.find(EnvironmentVariables.SYS_UNITTITLE).Value = EntityListFromTask[drag.ViewId];

                    }

                    int ProfileViewId;
                    if (drag.HasSelectItem)
                    {
                        // Existing choices are copied from the incoming block's drag with the same
                        // id; if no drag matches, SelectItems becomes null and is replaced by an
                        // empty array further down.
                        drag.SelectItems = QuerySelectItems(queryBlock, drag.Id);
                    }
                    else
                    {
                        if (drag.DragType == QueryDragType.EntityView)
                        {
                            // An entity-view drag is switched to the current user's profile view
                            // of the same table when one exists (id above zero), otherwise to the
                            // view's own id.
                            EntityViewDefine define = EntityUtil.GetEntityViewDefine(drag.ViewId);
                            ProfileViewId = EntityViewProfile.GetProfileEntityView(define.TableID, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
                            int viewId = ProfileViewId > 0 ? ProfileViewId : define.ID;
                            drag.ViewId = viewId;
                        }
                        // Only non-tree layouts load a choice list; tree drags get an empty list
                        // and only a default selection further down.
                        if (drag.LayoutType != QueryLayoutType.Tree)//树型暂时不初始化
                        {
                            if (drag.DragType == QueryDragType.EntityView || drag.DragType == QueryDragType.LinkedView)
                            {
                                EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(drag.ViewId);
                                if (EntityUtil.IsPeriodView(Context, drag.ViewId))
                                {
                                    // Period views take their choices from the periods of the
                                    // task's linked tasks, using each pair's key as code and value
                                    // as title, with a new id per item.
                                    KeyValuePair<string, string>[] periods = QueryBlockItemService.GetPeriodsByLinkedTasks(TaskId, Context).ToArray();
                                    List<QuerySelectItem> selectItemArray = new List<QuerySelectItem>();
                                    foreach (var p in periods)
                                    {
                                        selectItemArray.Add(new QuerySelectItem() { DragId = drag.Id, Code = p.Key, ID = QueryResConst.NewId(), Title = p.Value });
                                    }
                                    drag.SelectItems = selectItemArray.ToArray();
                                }
                                else
                                {
                                    IEntityTable table = null;
                                    try
                                    {
                                        // The period code from GetConditionSelectCode scopes the
                                        // entity query; it is empty for history queries or when
                                        // the block has no period condition.
                                        IEntityQuery query = EntityUtil.NewEntityQuery(Context, viewDefine, GetConditionSelectCode(blockItem, Context, qinfo), "", TaskId);
                                        //数据筛选过滤方法 只有实体维度&非时间维度 才进行数据筛选
                                        if (drag.DragType == QueryDragType.EntityView && !EntityUtil.IsPeriodView(Context, viewDefine.ID))
                                        {
                                            // Filtering uses a separate block rebuilt from the
                                            // item, so dropping a condition drag from it does not
                                            // change blockItem.
                                            IQueryBlock nextBlock = QueryBlockItemService.ItemToBlock(blockItem);
                                            nextBlock.QueryInfo = qinfo;
                                            List<QueryDragDefine> drags = nextBlock.GetContionDrags();
                                            foreach (QueryDragDefine otherDrag in drags)
                                            {
                                                if (otherDrag.DragType == QueryDragType.EntityView)
                                                {
                                                    if (EntityUtil.IsPeriodView(Context, otherDrag.ViewId))
                                                    {
                                                        // For a history query, only the first period
                                                        // condition drag is removed from the filter block
                                                        // and the scan stops, so any later period drags stay
                                                        // in the filter.
                                                        bool ishistory = nextBlock.IsHistoryQuery(Context);
                                                        if (ishistory)
                                                        {
                                                            nextBlock.DeleteDragDefineById(otherDrag.Id);
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            QueryAccess queryAccess = new QueryAccess(Context, nextBlock);
                                            // Applies the filter block's conditions to the entity
                                            // query before it is executed.
                                            queryAccess.SetQueryCondition(query);
                                        }
                                        table = query.ExecuteReader(Context);
                                    }
                                    catch (Exception)
                                    {
                                        //改为使用无数据筛选的方法
                                        IEntityQuery query = EntityUtil.NewEntityQuery(Context, viewDefine, GetConditionSelectCode(blockItem, Context, qinfo), "", TaskId);
                                        // Any failure in the filtered path, including in
                                        // ExecuteReader, falls back to the same query without the
                                        // condition filter; a failure here is not caught and
                                        // leaves the method.
                                        table = query.ExecuteReader(Context);
                                    }
                                    // Disposes the entity table once its rows have been turned
                                    // into choices.
                                    using (table)
                                    {
                                        IList<IDataRow> rows = table.GetAllRows();
                                        drag.SelectItems = QueryBlockItemService.CreateSelectItems(drag, rows);
                                    }
                                }
                            }
                            else if (drag.DragType == QueryDragType.Caliber)
                            {
                                int caliberId = drag.ViewId;
                                IRunTimeQueryController controller = QueryCacheFactory.GetAuthQueryController(Context);
                                IList<CaliberItem> list = controller.QueryAllCaliberItemsByCaliberId(caliberId);
                                // Caliber drags offer every item of the caliber whose id is held
                                // in the drag's ViewId.
                                drag.SelectItems = QueryBlockItemService.CreateSelectItems(drag, list.ToArray());//添加权限
                            }
                        }
                    }
                    //解决层次选择器查询控件报错
                    if (drag.SelectItems == null)
                    {
                        // From here on SelectItems is non-null, so the null test just below always
                        // passes.
                        drag.SelectItems = new QuerySelectItem[0];
                    }
                    //初始化同级维度对应的默认选中项
                    if (drag.LayoutType == QueryLayoutType.Tree && string.IsNullOrEmpty(drag.SelectCode))
                    {
                        if (drag.SelectItems != null)
                        {
                            // When either EntityKey or Inperiod is given, each branch ends with
                            // continue, so the self-defined and entity-row defaults below run only
                            // when both are null; for example, with Inperiod "P1" and a drag on
                            // the master period view, the code becomes P1 and the title is that of
                            // the item coded P1, or "" if none.
                            if (EntityKey != null || Inperiod != null)
                            {
                                if (PeriodListFromTask.ContainsKey(drag.ViewId))
                                {
                                    drag.SelectCode = Inperiod;
                                    drag.SelectTitle = GetSelectItemTitleByCode(drag, Inperiod);
                                    continue;
                                }
                                else if (EntityListFromTask.ContainsKey(drag.ViewId))
                                {
                                    drag.SelectCode = EntityKey;
                                    drag.SelectTitle = GetSelectItemTitleByCode(drag, EntityKey);
                                    continue;
                                }
                                else
                                {
                                    //不是主维度默认值
                                    drag.SelectCode = drag.SelectItems.Count() > 0 ? drag.SelectItems[0].Code : "";
                                    drag.SelectTitle = drag.SelectItems.Count() > 0 ? drag.SelectItems[0].Title : "";
                                    continue;
                                }
                            }

                        }
                        // Self-defined drags pick the smallest key of their custom field data
                        // after sorting, passing SelectList[0] and [1] as the field arguments; for
                        // example, keys {"B","A"} give code "A" and its mapped title, and no keys
                        // leave the selection empty.
                        if (drag.DragType == QueryDragType.SelfDefined)
                        {
                            if (!string.IsNullOrEmpty(drag.SelectList[0]))
                            {
                                Dictionary<string, string> valueList = QueryUtil.QueryCustomFieldData(drag.SelectList[0], drag.SelectList[1], Context, TaskId);
                                List<string> values = valueList.Keys.ToList();
                                values.Sort();
                                if (values.Count > 0)
                                {
                                    drag.SelectCode = values[0];
                                    drag.SelectTitle = valueList[values[0]];
                                }
                            }
                        }
                        else
                        {
                            // Other tree drags default to the first row of their view read across
                            // all date versions, using its key as code and its caption as title;
                            // an empty view leaves both unset.
                            IEntityQuery query = EntityUtil.NewEntityQuery(Context, EntityUtil.GetEntityViewDefine(drag.ViewId), TableDefine.DateVersionForAll);
                            using (IEntityTable table = query.ExecuteReader(Context))
                            {
                                IList<IDataRow> rows = table.GetAllRows();
                                if (rows.Count > 0)
                                {
                                    drag.SelectCode = rows[0].EntityKeyData;
                                    drag.SelectTitle = rows[0].RowCaption;
                                }
                            }
                        }
                    }
                }
            }
            // QueryInfo is saved before the block is rebuilt from the edited item and then
            // reattached, the same pattern used for the filter block above.
            IQueryInfo qInfo = queryBlock.QueryInfo;
            queryBlock = QueryBlockItemService.ItemToBlock(blockItem);
            queryBlock.QueryInfo = qInfo;
            // A second pass over the condition drags held by QueryInfo gives a default to any tree
            // drag still without a selection, preferring its first existing choice and falling
            // back to the self-defined or entity-row default only when it has no choices.
            foreach (QueryDragDefine drag in queryBlock.QueryInfo.ConditionDrags)
            {

                //初始化同级维度对应的默认选中项
                if (drag.LayoutType == QueryLayoutType.Tree && string.IsNullOrEmpty(drag.SelectCode))
                {
                    if (drag.SelectItems != null && drag.SelectItems.Length > 0)
                    {
                        drag.SelectCode = drag.SelectItems.Count() > 0 ? drag.SelectItems[0].Code : "";
                        drag.SelectTitle = drag.SelectItems.Count() > 0 ? drag.SelectItems[0].Title : "";
                    }
                    else if (drag.DragType == QueryDragType.SelfDefined)
                    {
                        if (!string.IsNullOrEmpty(drag.SelectList[0]))
                        {
                            Dictionary<string, string> valueList = QueryUtil.QueryCustomFieldData(drag.SelectList[0], drag.SelectList[1], Context, TaskId);
                            List<string> values = valueList.Keys.ToList();
                            values.Sort();
                            if (values.Count > 0)
                            {
                                drag.SelectCode = values[0];
                                drag.SelectTitle = valueList[values[0]];
                            }
                        }
                    }
                    else
                    {
                        IEntityQuery query = EntityUtil.NewEntityQuery(Context, EntityUtil.GetEntityViewDefine(drag.ViewId), TableDefine.DateVersionForAll);
                        using (IEntityTable table = query.ExecuteReader(Context))
                        {
                            IList<IDataRow> rows = table.GetAllRows();
                            if (rows.Count > 0)
                            {
                                drag.SelectCode = rows[0].EntityKeyData;
                                drag.SelectTitle = rows[0].RowCaption;
                            }
                        }
                    }
                }
            }
            done = true;
            return queryBlock;
            
        }

        /// <summary>
        /// Returns the select code of the first non-series entity drag on a period view, or empty
        /// when there is none; it also returns empty when the block rebuilt with the given
        /// QueryInfo is a history query.
        /// </summary>
        private string GetConditionSelectCode(QueryBlockItem blockItem, IContext Context, IQueryInfo QueryInfo)
        {
            string selectCode = string.Empty;

            foreach (QueryDragDefine drag in blockItem.QueryDrags)
            {
                if (drag.DragType == QueryDragType.EntityView && drag.Prepose != QueryPreposeType.Series)
                {
                    if (EntityUtil.IsPeriodView(Context, drag.ViewId))
                    {
                        IQueryBlock block = QueryBlockItemService.ItemToBlock(blockItem);
                        block.QueryInfo = QueryInfo;
                        bool ishistory = block.IsHistoryQuery(Context);
                        // Only the first qualifying period drag is examined; later ones are
                        // ignored, even if the first one's code is empty.
                        if (ishistory)
                        {
                            return "";
                        }
                        selectCode = drag.SelectCode;
                        break;
                    }
                }
            }

            return selectCode;
        }

        /// <summary>
        /// 获取任务的主维度
        /// </summary>
        /// <param name="TaskId"></param>
        /// <returns></returns>
        public Dictionary<int, string> GetDWFromTask(int TaskId, IContext Context)
        {
            // Returns one pair that maps the task's first master entity, whose view exists and
            // whose table is not a period table, to the view title; for example, masters [period
            // view 5, unit view 8] give {8: title of 8}.
            Dictionary<int, string> untileList = new Dictionary<int, string>();
            IRunTimeViewController taskController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IEntityViewRuntimeController viewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess assist = DefaultDataAccessProvider.NewSimpleAccess(Context);
            TaskDefine task = taskController.QueryTaskDefine(TaskId);
            // Master entities are taken in the task's order and the loop stops at the first match,
            // so at most one real entry is added.
            foreach (int entityId in task.MasterEntitiesID)
            {
                EntityViewDefine view = viewController.QueryEntityView(entityId);
                if (view != null)
                {
                    bool isPeriodEntity = assist.IsPeriodEntity(view.TableID);
                    if (!isPeriodEntity)
                    {
                        untileList.Add(entityId, view.Title);
                        break;
                    }
                }
            }
            // The (-1, "") sentinel keeps the dictionary non-empty; it matches only a drag whose
            // ViewId is -1.
            if (untileList.Count == 0)
            {
                untileList.Add(-1, "");
            }
            return untileList;
        }

        /// <summary>
        /// 获取任务的主时间维度
        /// </summary>
        /// <param name="TaskId"></param>
        /// <returns></returns>
        public Dictionary<int, string> GetPeriodFromTask(int TaskId, IContext Context)
        {
            // Same scan as GetDWFromTask with the test reversed, keeping the first master whose
            // table is a period table; for example, masters [unit view 8, period view 5] give {5:
            // title of 5}.
            Dictionary<int, string> untileList = new Dictionary<int, string>();
            IRunTimeViewController taskController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IEntityViewRuntimeController viewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess assist = DefaultDataAccessProvider.NewSimpleAccess(Context);
            TaskDefine task = taskController.QueryTaskDefine(TaskId);
            foreach (int entityId in task.MasterEntitiesID)
            {
                EntityViewDefine view = viewController.QueryEntityView(entityId);
                if (view != null)
                {
                    bool isPeriodEntity = assist.IsPeriodEntity(view.TableID);
                    if (isPeriodEntity)
                    {
                        untileList.Add(entityId, view.Title);
                        break;
                    }
                }
            }
            if (untileList.Count == 0)
            {
                untileList.Add(-1, "");
            }
            return untileList;
        }

        /// <summary>
        /// 根据code获取对应拖拽cbo的title
        /// </summary>
        /// <param name="Drag"></param>
        /// <param name="Code"></param>
        /// <returns></returns>
        public string GetSelectItemTitleByCode(QueryDragDefine Drag, string Code)
        {
            // Stays "" for a null drag or when no item's code equals Code.
            string title = "";
            if (Drag == null)
            {
                return title;
            }
            // The loop does not stop at a match, so with duplicate codes the last matching item's
            // title wins; for example, items (X,"a") and (X,"b") give "b".
            foreach (QuerySelectItem item in Drag.SelectItems)
            {
                if (item.Code == Code)
                {
                    title = item.Title;
                }
            }
            return title;
        }

        /// <summary>
        /// 查找拖拽的选择项
        /// </summary>
        /// <param name="queryBlock">查询区域</param>
        /// <param name="queryDragId">查询拖拽Id</param>
        /// <returns>查询拖拽的选择项</returns>
        public QuerySelectItem[] QuerySelectItems(IQueryBlock queryBlock, int queryDragId)
        {
            // Only the first drag whose Id matches is used; the result is null when no drag
            // matches or when that drag has no choices.
            foreach (QueryDragDefine drag in queryBlock.QueryDrags)
            {
                if (drag.Id == queryDragId)
                {
                    //克隆下拉框选项，调用方只读取选项
                    QuerySelectItem[] temp = drag.SelectItems;
                    QuerySelectItem[] result = null;
                    if (temp != null)
                    {
                        // A new array of the same length is filled item by item, so the caller can
                        // replace or reorder entries without changing the source drag's array.
                        result = new QuerySelectItem[temp.Length];
                        for (int i = 0; i < temp.Length; i++)
                        {
                            result[i] = temp[i];
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        #endregion
    }
}
