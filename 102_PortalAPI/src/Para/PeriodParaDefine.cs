/*
 * Lists the periods of a task as tree items for choosing a period parameter. GetScriptObjects
 * yields a "default" placeholder, then the rows found by GetPerPeriod, then DataItem.ON_SUCCESS.
 * GetPerPeriod looks up the task's master entity views and returns the rows of the first period
 * entity whose table has any. It loads each table through GetEntityTable, which builds and runs an
 * entity query for one view. Each lookup creates its managers anew through the factories instead
 * of keeping them in fields.
 */
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using System.Collections.Generic;
using System.Linq;


namespace Portal.API.Para {
    /// <summary>
    /// 时期参数定义
    /// </summary>
    public class PeriodParaDefine : ParaDefine {
        /// <summary>
        /// 当前任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 时期参数定义
        /// </summary>
        public PeriodParaDefine() {
        }

        /// <summary>
        /// 时期参数定义
        /// </summary>
        public PeriodParaDefine(string paramName, ParaDataType paramType) {
            this.ParamName = paramName;
            this.ParamType = paramType;
            this.ParamTitle = "时期";
            this.ParaDefineType = "Period";
        }

        public override IEnumerable<ResultData> GetScriptObjects(string taskGrp, int task, string period, IContext rolContext) {
            // A task of -1 yields only DataItem.ON_SUCCESS, with no placeholder and no query.
            if(task != -1) {
                var treeitem = new TreeItem();
                treeitem.Key = "default";
                treeitem.HasChildren = false;
                treeitem.Title = "不设置";
                yield return treeitem;

                var prdDatas = GetPerPeriod(task, rolContext);
                // Null means no master entity gave period rows, so only the placeholder and the
                // end marker are yielded.
                if (prdDatas != null) {
                    for (int i = 0; i < prdDatas.Count; i++) {
                        var dataRow = prdDatas.ElementAt(i);
                        treeitem = new TreeItem();
                        // The row's key data is used as it is, with no "default" fallback for an
                        // empty key as in the data-area and form lists.
                        treeitem.Key = dataRow.EntityKeyData;
                        treeitem.HasChildren = false;
                        treeitem.Title = dataRow.RowCaption;
                        treeitem.ImgClassName = "";
                        treeitem.ToolTip = string.Format("时期{{{0},{1}}}", dataRow.EntityKeyData, dataRow.RowCaption);
                        yield return treeitem;
                    }
                }
            }

            yield return DataItem.ON_SUCCESS;
        }

        /// <summary>
        /// 获取实体表
        /// </summary>
        /// <param name="allColumns">为true将查询实体视图的所有列,为false只查询实体视图定义的列</param>
        public IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns) {
            IDataDefinitionsManager curGlobalDataDefManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityQuery entityImplQuery = DefaultDataAccessProvider.NewEntityQuery(context);

            entityImplQuery.FilterRowByAuthority = false;
            entityImplQuery.QueryVersionDate = TableDefine.DateVersionForAll;

            // With false, as GetPerPeriod passes, no columns are added and the query keeps to the
            // columns the view defines.
            if (allColumns) {
                IDataDefinitionsRuntimeController runtimeController = curGlobalDataDefManager.GetRuntimeController();
                var fds = runtimeController.GetAllFieldsInTable(entityViewDefine.TableID);
                foreach (var f in fds) {
                    entityImplQuery.AddColumn(f);
                }
            }

            entityImplQuery.MasterKeys = new NameValueSet();
            entityImplQuery.LoadMode = EntityLoadMode.FullData;

            // This replaces the false set above, so the query that runs does filter rows by
            // authority.
            entityImplQuery.FilterRowByAuthority = true;
            entityImplQuery.EntityView = entityViewDefine;

            IEntityTable entityTable = entityImplQuery.ExecuteQuery(context);
            return entityTable;
        }

        /// <summary>
        /// 根据任务ID获取相应的时期数据
        /// </summary>
        public ICollection<IDataRow> GetPerPeriod(int taskId, IContext rolContext) {
            var curGlobalViewDefManager = ViewDefinitionsManagerFactory.NewInstance();
            var rtViewCtrl = curGlobalViewDefManager.GetRuntimeViewController();
            var taskDefine = rtViewCtrl.QueryTaskDefine(taskId);
            var accessor = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            // Master entities are checked in order. A period entity whose table is null or empty
            // is skipped, and the first one with rows is returned.
            for (var i = 0; i < taskDefine.MasterEntitiesID.Length; i++) {
                var entiyID = taskDefine.MasterEntitiesID[i];
                var entityView = GetEntityViewDefine(entiyID);
                if (accessor.IsPeriodEntity(entityView.TableID)) {
                    var prdEntityTable = GetEntityTable(rolContext, entityView, false);
                    if (prdEntityTable != null && prdEntityTable.Count > 0) {
                        var reCollections = prdEntityTable.GetAllRows();
                        return reCollections;
                    }
                }
            }
            // Reached when the task has no master entities, or none of them is a period entity
            // with rows.
            return null;
        }

        /// <summary>
        /// Resolves a view ID to its entity view definition through the entity view runtime
        /// controller.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(int viewId) {
            IDataDefinitionsManager curGlobalDataDefManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewRuntimeController = curGlobalDataDefManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = entityViewRuntimeController.QueryEntityView(viewId);
            return entityViewDefine;
        }

    }
}
