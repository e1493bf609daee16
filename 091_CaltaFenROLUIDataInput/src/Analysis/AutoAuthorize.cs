/*
 * Creates a new analysis entity row and grants access to it for an automatic analysis. The
 * constructor copies task, period and data-area settings from the wizard parameters. The analysis
 * and base entity tables are each loaded lazily on first need, through GetEntityView and an entity
 * query, and are kept until Dispose. CreateAutoAnalyzeEntity loads the analysis table, picks an
 * unused key and commits the new row. It then loads the base table and writes control strings,
 * first for the current user and then for users linked to the given units. BaseEntityTable exposes
 * the same cached base table for formula evaluation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Library.Analysis;
using com.miletra.expression.common;
using Crownwood.DotNetMagic.Controls;
using com.miletra.util;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using com.miletra.period;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// 分析实体自动授权的 Helper
    /// </summary>
    class AutoAuthorize : IDisposable
    {
        // 分析任务ID
        private readonly int _analyzeTaskId;
        // 分析时期
        private readonly string _analyzePeriod;

        // 基础任务ID
        private readonly int _baseTaskId;
        // 基础时期
        private readonly string[] _basePeriods;
        
        // 分析数据区域
        private readonly string _dataArea;
        // 基础数据区域
        private readonly string _baseDataArea;

        // 上下文环境
        private readonly IContext _context;

        // 分析实体的实体数据表
        private IEntityTable _analyzeEntityTable;
        // 基础任务实体数据表
        private IEntityTable _baseEntityTable;

        // 计算公式取值的基础
        internal IEntityTable BaseEntityTable
        {
            // Reading this property triggers the lazy load, so the first read may run a query. It
            // returns null when the base task has no non-period master entity view.
            get
            {
                this.GetBaseEntityTable();
                return this._baseEntityTable;
            }
        }



        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public AutoAuthorize(AnalysisWizarParameters wizarParameters, IContext context)
        {
            // Each value is read once here and then held read-only. The base task id comes from
            // the analysis task's AnalSoureTaskId, not from the wizard's own TaskId.
            this._analyzeTaskId = wizarParameters.TaskId;
            this._analyzePeriod = wizarParameters.Period;
            this._baseTaskId = wizarParameters.AnalysisTask.AnalSoureTaskId;
            this._basePeriods = wizarParameters.BasePeriods;
            this._dataArea = wizarParameters.DataAreaCode;
            this._baseDataArea = wizarParameters.BaseDataAreaCode;
            this._context = context;
        }
        #endregion


        #region 获取固定表视图定义
        /// <summary>
        /// 取得任务的固定表视图定义(没有时期，非实体)
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private EntityViewDefine GetEntityView(int taskId)
        {
            IRunTimeViewController viewContrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IEntityViewRuntimeController dataContrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleDataAccess = DefaultDataAccessProvider.NewSimpleAccess(_context);

            // Returns null both when the task is unknown and when none of its master entity views
            // can be found with a non-period table.
            TaskDefine taskDefine = viewContrl.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                return null;
            }

            // Master views are tried in their listed order, and the first whose table is not a
            // period entity wins. A task with several non-period masters therefore yields the
            // earliest one.
            foreach (int viewKey in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityView = dataContrl.QueryEntityView(viewKey);
                if (entityView != null && !simpleDataAccess.IsPeriodEntity(entityView.TableID))
                {
                    return entityView;
                }
            }
            return null;
        }
        #endregion

        #region 获取分析实体数据表
        /// <summary>
        /// 取得分析实体数据表
        /// </summary>
        private void GetAnalyzeEntityTable()
        {
            if (this._analyzeEntityTable != null)   // 已经取过了，不再取
            {
                return;
            }

            // A null view leaves _analyzeEntityTable null without an exception, so the next call
            // repeats the lookup.
            EntityViewDefine entityView = this.GetEntityView(this._analyzeTaskId);
            if (entityView == null)
            {
                return;
            }

            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(this._context);
            // No period master key is set for the analysis table. Instead, the query version date
            // is the last date of the analysis period. Rows are not filtered by the current user's
            // authority, so the key-uniqueness check below runs against every row the query
            // returns.
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.Parent;
            query.FilterRowByAuthority = false;
            query.EntityView = entityView;
            query.DataAreaCode = this._dataArea;
            query.QueryVersionDate = new PeriodWrapper(this._analyzePeriod).GetLastestDate();

            // A null result throws, and the field stays null, so a later call queries again.
            this._analyzeEntityTable = query.ExecuteQuery(this._context);
            if (this._analyzeEntityTable == null)
            {
                throw new Exception("分析错误：分析实体查询失败。");
            }
        }
        #endregion

        #region 取得基础任务的实体数据表
        /// <summary>
        /// 取得基础任务的实体数据表
        /// </summary>
        private void GetBaseEntityTable()
        {
            if (this._baseEntityTable != null)   // 已经取过了，不再取
            {
                return;
            }

            EntityViewDefine entityView = this.GetEntityView(this._baseTaskId);
            if (entityView == null)
            {
                return;
            }

            // Unlike the analysis table, the base table is keyed by the period master key. That
            // key is set to the base period with the latest end date, and the base task id is
            // given as the default task.
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(this._context);
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.Parent;
            query.FilterRowByAuthority = false;
            query.EntityView = entityView;
            query.DataAreaCode = this._baseDataArea;
            query.MasterKeys["时期"] = this.GetLastBasePeriod();
            query.DefaultTaskId = this._baseTaskId;

            this._baseEntityTable = query.ExecuteReader(this._context);
            if (this._baseEntityTable == null)
            {
                throw new Exception("分析错误：基础任务实体查询失败。");
            }
        }
        #endregion

        /// <summary>
        /// 判断某个主键在指定的实体数据表中是否已经存在
        /// </summary>
        private bool ExistsEntityKey(IEntityTable entityTable, object analyzeEntityId)
        {
            IDataRow dr = entityTable.FindByEntityKey(analyzeEntityId);
            return dr != null;
        }

        /// <summary>
        /// 创建一个自动分析实体
        /// </summary>
        /// <param name="analyzeEntityTitle">分析实体标题</param>
        /// <param name="unitsKey">参与分析的单位主键列表(主体分析使用)</param>
        /// <returns>新的分析实体的主键</returns>
        public string CreateAutoAnalyzeEntity(string analyzeEntityTitle, List<string> unitsKey)
        {
            //create new analyze entity Key
            string analyzeEntityId = OrderGenerator.NewStringOrder();
            // Counts consecutive key collisions. The loop throws as soon as the 10000th
            // replacement key has been drawn, because every earlier key was already present in the
            // analysis table.
            int count = 0;
            // 确保分析实体的数据表已经被装入
            this.GetAnalyzeEntityTable();

            // make sure new entity id is unique
            while (this.ExistsEntityKey(this._analyzeEntityTable, analyzeEntityId))
            {
                analyzeEntityId = OrderGenerator.NewStringOrder();
                count++;
                if (count >= 10000) //连续生成主键失败超过10000次，极有可能是数据表中的内容过多
                {
                    throw new Exception("系统旧数据过多，不能生成唯一的分析实体主键，分析强制中断。");
                }
            }

            // create a new row for analyze entity
            IDataRow newEntityRow = this._analyzeEntityTable.NewEmptyRow(true);
            // The new key goes into the table's first business-key field and the title into its
            // CSMC field. The row is validated and committed before any authorization, so it stays
            // stored even if the grant steps below throw.
            FieldDefine idField = this._analyzeEntityTable.GetFieldByID(this._analyzeEntityTable.EntityTableDefine.BizKeyFieldsID[0]);
            FieldDefine titleField = this._analyzeEntityTable.GetFieldByName(this._analyzeEntityTable.EntityTableDefine.Code, "CSMC");
            newEntityRow.SetValue(idField, analyzeEntityId);
            newEntityRow.SetValue(titleField, analyzeEntityTitle);
            newEntityRow.ValidateAll(true);
            this._analyzeEntityTable.CommitChanges(true, false);

            // A failure while loading the base table or writing control strings is rethrown as an
            // ApplicationException. Only the original message is carried over, not the original
            // exception.
            try
            {
                this.GetBaseEntityTable();  // 获取基础任务的实体数据表
                EntityViewDefine analyzeEntityView = this.GetEntityView(this._analyzeTaskId);   // 获取分析实体的视图定义
                ResourceCategory analyzeEntityRecource = DataAuthority.GetTableResource(analyzeEntityView, this._dataArea);  // 获取分析实体的权限对象
                if (analyzeEntityRecource != null) // 有权限对象取权限对象
                {
                    String resourceControlString = analyzeEntityRecource.OperationSet.GetOwnerControlString(); // 获取当前登录用户在权限对象上的权限
                    // 为了防止权限缓存还可用，修改了主体分析实体的权限对象后，需要重置当前用户的授权票
                    Context.GetRolContext(this._context).ResetAuthorityTicket(analyzeEntityRecource.Code);

                    // 给自己授权
                    analyzeEntityRecource.ControlStringManager.forceControlString(Context.GetRolContext(this._context).UserID, analyzeEntityId, resourceControlString);

                    // 授权给自己的下级用户
                    // 构造建立者不可访问，但有建立权限的授权控制串
                    String linkControlString = String.Format("{0}{1}", new String(ControlData.ActAccess.PackedData, 1), new String(ControlData.ForbidAccess.PackedData, analyzeEntityRecource.OperationSet.Size - 1));
                    // linkControlString is as long as the operation set: one ActAccess character
                    // followed by ForbidAccess characters. For example, a set of size 4 gives one
                    // ActAccess character and then three ForbidAccess characters. The HashSet
                    // gathers linked users across all units, so a user linked to several units is
                    // granted once.
                    HashSet<Int32> linkUsersKey = new HashSet<Int32>();
                    foreach (String entityKey in unitsKey)
                    {
                        List<Int32> subUsersKey = new List<Int32>(1);
                        // Fills subUsersKey with the user keys linked to this unit key. The list
                        // is created fresh for each unit, so results from earlier units are not
                        // carried into it.
                        com.miletra.authority.Integration.Default.UserEntityLinkManager.getEntityLinkedUsersKey(entityKey, subUsersKey);
                        foreach (var item in subUsersKey)
                        {
                            if (!linkUsersKey.Contains(item))
                            {
                                linkUsersKey.Add(item);
                            }
                        }
                    }
                    foreach (var item in linkUsersKey)
                    {
                        // Each linked user receives the restricted string. A current user who is
                        // also linked to one of the units gets this call after the earlier grant
                        // to itself.
                        analyzeEntityRecource.ControlStringManager.forceControlString(item, analyzeEntityId, linkControlString);
                    }
                }
                // This line is also reached when the analysis view has no resource category. In
                // that case the row exists, but no control string has been written.
                return analyzeEntityId;
            }
            catch (Exception e)
            {
                throw new ApplicationException("设置实体权限出错：" + e.Message);
            }

        }
        /// <summary>
        /// 获取基础任务的最新时期
        /// </summary>
        /// <returns></returns>
        private string GetLastBasePeriod()
        {
            // Picks the base period whose parsed last date is the latest. The comparison is
            // strict, so when two periods share the same last date, the earlier entry in
            // _basePeriods is kept. With no entries, string.Empty is returned.
            string period = string.Empty;
            DateTime tmpDate = DateTime.MinValue;

            foreach (var item in this._basePeriods)
            {
                com.miletra.period.PeriodWrapper p = new com.miletra.period.PeriodWrapper();
                p.parseString(item);
                DateTime lpd = p.GetLastestDate();
                if (lpd > tmpDate)
                {
                    tmpDate = lpd;
                    period = item;
                }
            }
            return period;
        }

        #region IDisposable 成员

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Disposes only the tables that were actually loaded. Either table may still be null
            // if its lazy load never ran or found no view.
            if (this._analyzeEntityTable != null)
            {
                this._analyzeEntityTable.Dispose();
            }

            if (this._baseEntityTable != null)
            {
                this._baseEntityTable.Dispose();
            }
        }

        #endregion
    }
}
