/*
 * Creates, checks and updates analysis entities for one task, period and data area, which are all
 * fixed at construction. GetAnalysisEntityNewValue lists the editable fields of the task's
 * non-period master entity view, each paired with an empty value, for callers to fill in.
 * IsExistAnalysisEntity tests whether the filled business key is already used.
 * SaveAnalysisEntityNewValue inserts a new row and gives the current user owner rights on it,
 * while UpdateAnlysisEntityValue writes onto an existing row instead. Every operation queries a
 * fresh entity table through GetEntityTable, using the end date of the period as the version date,
 * and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisEntityHelper
    {
        /// <summary>
        /// The task id, period key and data area code never change after construction. Every query
        /// built here uses them.
        /// </summary>
        private int _analysisTaskId;
        private string _period;
        private string _dataAreaCode;

        public AnalysisEntityHelper(int analysisTaskId, string period, string dataAreaCode)
        {
            this._analysisTaskId = analysisTaskId;
            this._period = period;
            this._dataAreaCode = dataAreaCode;
            
        }


        /// <summary>
        /// The field list comes from the table behind the task's non-period view. Resource and file
        /// fields are dropped, and every remaining field maps to string.Empty. For example, a table
        /// with 5 fields, one of them a file field, yields 4 entries. The method throws if the
        /// table has no fields or if all of them are filtered out.
        /// </summary>
        public Dictionary<FieldDefine, object> GetAnalysisEntityNewValue(IContext rolContext)
        {
            
            EntityViewDefine entityViewDefine = GetEntityViewDefineExPeriod(this._analysisTaskId, rolContext);

            ICollection<FieldDefine> definitions = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllFieldsInTable(entityViewDefine.TableID);

            if (definitions==null||definitions.Count==0)
            {
                throw new NullReferenceException("对应的分析表任务没有查询到任何实体视图指标！");
            }

            // The dictionary's keys become the row order of the entry grid. Its values are the
            // defaults shown in each field's cell.
            Dictionary<FieldDefine, object> fieldValues = new Dictionary<FieldDefine, object>(definitions.Count);

            foreach (FieldDefine field in definitions)
                {
                    if (!IsFilterField(field))
                    {
                        fieldValues.Add(field, string.Empty);
                    }
                }

            if (fieldValues.Count == 0)
            {
                throw new NullReferenceException("对应的分析表任务没有任何可以进行设置值的指标！");
            }

            return fieldValues;
        }

        /// <summary>
        /// Inserts one new row with the given values, validates it and commits it. It then forces
        /// the owner control string for the current user onto the new entity's key and returns that
        /// key. Any failure is rethrown as an ApplicationException with a prefixed message. A
        /// failure in the authority part is prefixed twice, because its wrapped exception is caught
        /// again by the outer handler.
        /// </summary>
        public string SaveAnalysisEntityNewValue(Dictionary<FieldDefine, object> fieldValues , IContext rolContext)
        {
            try
            {
                // The table is queried without row filtering by authority, so rows the user cannot
                // see still exist for this insert.
                using (IEntityTable entityTable = GetEntityTable(rolContext, this._analysisTaskId, this._dataAreaCode, false))
                {
                    IDataRow dataRow = entityTable.NewEmptyRow(true);
                    foreach (KeyValuePair<FieldDefine, object> keyValuePair in fieldValues)
                    {
                        dataRow.SetValue(keyValuePair.Key, keyValuePair.Value);
                    }
                    
                    
                    // All values are validated before the commit, so an invalid value stops the
                    // insert before anything is written.
                    dataRow.ValidateAll(true);
                    entityTable.CommitChanges(true,false);
                    // The key is read after the commit, and this is the key that the authority
                    // step below applies to.
                    string analysisEntityId = dataRow.EntityKeyData;
                    
                    try
                    {
                        EntityViewDefine viewDefine = GetEntityViewDefineExPeriod(this._analysisTaskId,rolContext);
                        com.miletra.authority.resources.ResourceCategory resourceCategory = (com.miletra.authority.resources.ResourceCategory)DataAuthority.GetTableResource(viewDefine, this._dataAreaCode);
                        // A view and data area with no table resource skip the authority step, and
                        // the new key is still returned.
                        if (resourceCategory != null)
                        {
                            // The user's authority ticket for this resource category is reset
                            // first. The owner control string is then forced for this user on the
                            // new entity.
                            Context.GetRolContext(rolContext).ResetAuthorityTicket(resourceCategory.Code);
                            resourceCategory.ControlStringManager.forceControlString(Context.GetRolContext(rolContext).UserID, analysisEntityId, resourceCategory.OperationSet.GetOwnerControlString());
                        }
                        return dataRow.EntityKeyData;
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("设置实体权限出错，原因为：" + ex.Message);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("保存分析实体出错，出错原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a query over the task's non-period master view, restricted to the given data
        /// area, with every field added, no master keys and CSS loading off. The version date is
        /// the end date of the period given to the constructor. The caller owns the returned table
        /// and must dispose it; every method here does so with using.
        /// </summary>
        private IEntityTable GetEntityTable(IContext rolContext, int taskId,string dataArea, bool isFilterByAuthority)
        {
            EntityViewDefine entityViewDefine = GetEntityViewDefineExPeriod(taskId, rolContext);
            IEntityQuery q = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            q.LoadEntityCss = false;
            q.MasterKeys = new com.miletra.expression.common.NameValueSet();
            q.LoadMode = EntityLoadMode.SomeFields;
            q.FilterRowByAuthority = isFilterByAuthority;
            q.EntityView = entityViewDefine;
            q.DataAreaCode = dataArea;
            q.QueryVersionDate = this.GetQueryVersionDate(taskId, this._period);
            EntityUtil.AddAllFields(q, false);
            IEntityTable table = q.ExecuteQuery(rolContext);
            return table;
        }

        /// <summary>
        /// 新增的分析实体是否已经存在
        /// </summary>
        /// <param name="fieldValues"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public bool IsExistAnalysisEntity(Dictionary<FieldDefine, object> fieldValues, IContext rolContext)
        {
            // Requires the storage table to have exactly one business key field. The matching
            // field in fieldValues is found by ID, its value must be a non-empty string, and the
            // method returns true when a row already has that key.
            using (IEntityTable entityTable = GetEntityTable(rolContext, this._analysisTaskId, this._dataAreaCode, false))
            {
                if (entityTable.EntityTableDefine.BizKeyFieldsID.Length>1)
                {
                    throw new ArgumentException("分析实体对应的存储表主键个数大于1！");
                }
                var bizKeyDefine = entityTable.GetFieldByID(entityTable.EntityTableDefine.BizKeyFieldsID[0]);
                FieldDefine bizKeyFiled = null;
                foreach (KeyValuePair<FieldDefine, object> keyValuePair in fieldValues)
                {
                    // Fields are matched by ID rather than by reference, because the keys come
                    // from a different query than this table's field definitions.
                    if (((FieldDefine)keyValuePair.Key).ID.Equals(bizKeyDefine.ID))
                    {
                        bizKeyFiled = keyValuePair.Key;
                        break;
                    }
                }

                if (bizKeyFiled==null)
                {
                    throw new NullReferenceException("分析实体指标存在问题！");
                }

                object value = fieldValues[bizKeyFiled];
                // A missing or empty main code is reported as an exception rather than as false,
                // so the caller gets a message to show.
                if (value == null || string.IsNullOrEmpty((string)value))
                {
                    throw new NullReferenceException("请填写分析实体主代码！");
                }
                var dataRow1 = entityTable.FindByEntityKey(value);
                return !(dataRow1 == null);
            }
        }

        /// <summary>
        /// 处理 “根据前面录入的查找到虚实体” 的情况
        /// </summary>
        /// <param name="fieldValues"></param>
        /// <param name="rolContext"></param>
        /// <param name="fxZdm"></param>
        public void UpdateAnlysisEntityValue(Dictionary<FieldDefine, object> fieldValues, IContext rolContext,string fxZdm)
        {
            // Overwrites the fields of the existing row whose entity key is fxZdm, then validates
            // and commits it as Save does. No authority step follows, and a missing row throws.
            using (IEntityTable entityTable = GetEntityTable(rolContext, this._analysisTaskId, this._dataAreaCode, false))
            {
                var dataRow = entityTable.FindByEntityKey(fxZdm);
                if (dataRow == null)
                {
                    throw new NullReferenceException("没有查找到分析实体ID为：" + fxZdm + " 的实体！");
                }

                foreach (KeyValuePair<FieldDefine, object> keyValuePair in fieldValues)
                {
                    dataRow.SetValue(keyValuePair.Key, keyValuePair.Value);
                }

                dataRow.ValidateAll(true);
                entityTable.CommitChanges(true, false);
            }
        }


        /// <summary>
        /// 获取历史版本查询时点
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        private DateTime GetQueryVersionDate(int taskId, string period)
        {
            // The version date is the end date of the task's duration definition for this period.
            // Queries therefore see entity data as of the end of that period.
            DateTime dateTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            return dateTime;
        }

        /// <summary>
        /// 判断指标是否过滤出去
        /// </summary>
        /// <param name="define"></param>
        /// <returns></returns>
        private bool IsFilterField(FieldDefine define)
        {

            // Resource and file fields are filtered out. Every other value type stays editable.
            if (define.ValueType == FieldValueType.FIELD_VALUE_RESOURCE || define.ValueType == FieldValueType.FIELD_VALUE_FILE)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 根据关联任务ID获取实体视图定义，获取的视图是除时期外的实体视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static EntityViewDefine GetEntityViewDefineExPeriod(int taskId, IContext rolContext)
        {
            // The task is read through an authority-aware controller, so a task the user may not
            // see is treated like a missing one. The loop returns the first master entity view
            // whose table is not a period entity. For example, master views {12, 30}, where 12 is
            // the period view, give view 30. If every master view is a period view, the method
            // throws.
            IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            TaskDefine task = runTimeViewCtl.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Context.GetRolContext(rolContext).UserID, taskId));
            }

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] entityViewIds = task.MasterEntitiesID;
            int masterEntityViewdId = 0;
            var revision = DataDefinitionsManagerFactory.NewInstance();
            var entityViewRuntimeController = revision.GetEntityViewRuntimeController();

            EntityViewDefine define = null;
            for (int i = 0; i < entityViewIds.Length; i++)
            {
                define = entityViewRuntimeController.QueryEntityView(entityViewIds[i]);
                if (!simpleAccess.IsPeriodEntity(define.TableID))
                {
                    masterEntityViewdId = entityViewIds[i];
                    break;
                }
            }

            if (masterEntityViewdId == 0)
            {
                throw new System.ApplicationException("没有查找到除时期外的视图！");
            }

            
            
            // The loop breaks on the match, so define still holds the chosen view here.
            return define;
        }

        /// <summary>
        /// 根据关联任务ID获取实体视图定义，获取的是时期实体视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static  EntityViewDefine GetPeriodEntityViewId(int taskId, IContext rolContext)
        {
            // Mirrors GetEntityViewDefineExPeriod but keeps the first master view whose table is a
            // period entity. It returns the view definition, and throws if the task is invisible
            // or has no period view.
            IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            TaskDefine task = runTimeViewCtl.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Context.GetRolContext(rolContext).UserID, taskId));
            }

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] entityViewIds = task.MasterEntitiesID;
            int masterEntityViewdId = 0;
            var revision = DataDefinitionsManagerFactory.NewInstance();
            var entityViewRuntimeController = revision.GetEntityViewRuntimeController();

            EntityViewDefine define = null;
            for (int i = 0; i < entityViewIds.Length; i++)
            {
                define = entityViewRuntimeController.QueryEntityView(entityViewIds[i]);
                if (simpleAccess.IsPeriodEntity(define.TableID))
                {
                    masterEntityViewdId = entityViewIds[i];
                    break;
                }
            }

            if (masterEntityViewdId == 0)
            {
                throw new System.ApplicationException("没有查找到除时期外的视图！");
            }



            return define;
        }
    }
}
