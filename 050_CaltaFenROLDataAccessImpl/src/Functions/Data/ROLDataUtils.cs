/*
 * Static helpers that resolve definitions for ROL functions. They look up a task's single
 * non-period master dimension, the definitions cache held on the ROL context, and the first
 * non-period master entity view of a task. They also map a data link to the entity view used to
 * select its values. The data-link path runs LookupEnityViewDefine, then the field's reference
 * chain, then the owner table, then that table's default entity view. Failures raise
 * ROLDataException with the identifiers involved.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Data
{
    using CaltaFen.Nep;
    using CaltaFen.ROL;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataAccess.Impl.Definitions;
    using CaltaFen.ROL.Definitions;

    using com.miletra.expression.common;
    using com.miletra.expression.nodes;

    internal static class ROLDataUtils
    {

        /// <summary>
        /// 查询主维度名称（不考虑时期）
        /// </summary>
        internal static string GetMasterDimName(IContext context, int taskId)
        {
            // Requires exactly one master dimension once the period dimension is excluded. Zero,
            // or two or more, both throw ROLDataException; otherwise the single name is returned.
            IDataAssist assist = DefaultDataAccessProvider.NewSimpleAccess(context);
            DimensionSet masterDims = assist.GetMasterDimensionsExceptPeriod(taskId);
            if (masterDims.Count == 0)
            {
                throw new ROLDataException("没有主控维度（不考虑时期）");
            }

            if (masterDims.Count > 1)
            {
                throw new ROLDataException("主控维度不唯一（不考虑时期）");
            }

            return masterDims[0];
        }

        /// <summary>
        /// 获取DefinitionsCache, 如果没有指定的DefinitionsCache则抛出异常
        /// </summary>
        internal static DefinitionsCache GetDefinitionsCache(CaltaFen.Nep.IContext context)
        {
            // The compiled cache stored on the ROL context instance is cast to DefinitionsCache. A
            // null value throws here, so callers such as EntityDataManager always receive a
            // non-null cache.
            CaltaFen.Framework.ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            DefinitionsCache cache = (DefinitionsCache)rolContext.Instance.CompiledCache;
            if (cache == null)
            {
                throw new ROLDataException("DefinitionsCache未初始化");
            }
            return cache;
        }

        /// <summary>
        /// 根据任务查找对应的主控维度实体定义
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        internal static EntityViewDefine GetMasterEntityViewDefine(IContext context, int taskId)
        {
            // Resolves the task through the runtime view controller. An unknown task, or a null or
            // empty MasterEntitiesID array, throws before any entity view is queried.
            IRunTimeViewController runtimeViewController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = runtimeViewController.QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new ROLDataException("找不到指定的任务定义，指定的任务标识为：" + taskId);
            }

            int[] masterEntityIDs = taskDefine.MasterEntitiesID;
            if (masterEntityIDs == null || masterEntityIDs.Length == 0)
            {
                throw new ROLDataException(string.Format("指定的任务[ID: {0}, 名称：{1}]没有主控维度", taskId, taskDefine.Title));
            }

            IDataDefinitionsManager ddm = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController viewRtc = ddm.GetEntityViewRuntimeController();

            IDataAssist assist = DefaultDataAccessProvider.NewSimpleAccess(context);
            EntityViewDefine result = null;

            // Walks the master entity IDs in order and stops at the first one whose view exists
            // and whose table is not a period entity. Example: with a period view listed first and
            // a non-period view second, the second is returned.
            for (int index = 0; index < masterEntityIDs.Length; index++)
            {
                result = viewRtc.QueryEntityView(masterEntityIDs[index]);
                if (result != null && !assist.IsPeriodEntity(result.TableID))
                { // 只考虑实体视图，非实体视图跳过，不考虑时期维度
                    break;
                }
            }

            if (result == null)
            {
                throw new ROLDataException(string.Format("找不到任务[ID: {0}, 名称：{1}]的主控维度（不考虑时期）", taskId, taskDefine.Title));
            }
            return result;
        }

        /// <summary>
        /// The definitions cache extracts the data link that the expression node refers to.
        /// </summary>
        internal static DataLinkDefine LookupDataLinkDefine(DefinitionsCache cache, Node node)
        {
            return cache.ExtractDataLink(node);
        }

        /// <summary>
        /// 查询数据连接对应的默认实体视图
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="dataLinkDefine"></param>
        /// <returns></returns>
        internal static EntityViewDefine LookupEnityViewDefine(DefinitionsCache cache, DataLinkDefine dataLinkDefine)
        {
            // A non-zero SelectorViewID wins. Otherwise a link expression that parses as an
            // integer is taken as a field ID and mapped to its table's default view. Any other
            // expression returns null, which callers treat as the master dimension context.
            // Example: with SelectorViewID 0, "1024" looks up field 1024, while "A+B" returns
            // null.
            int id = dataLinkDefine.SelectorViewID;//显示EntityViewID
            if (id != 0)
            {
                // 使用绑定的显示实体视图
                return cache.DataDefinitions.EntityViewController.QueryEntityView(id);
            }

            // 使用指标指标的默认实体视图
            string expression = dataLinkDefine.LinkExpression;
            if (int.TryParse(expression, out id))    // 指标
            {
                FieldDefine fieldDefine = cache.DataDefinitions.FindField(id);
                // A numeric expression that names no field throws rather than falling back to
                // null.
                if (fieldDefine == null)
                {
                    throw new ROLDataException(string.Format("查找不到标识为[{0}]的指标。", expression));
                }
                return LookupDefaultEntityViewByField(cache, fieldDefine);
            }

            // 表达式，不处理，当作主控维度实体
            return null; // 按主控维度上下文处理
        }

        #region 私有方法

        /// <summary>
        /// 获取指标的引用指标
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        private static FieldDefine GetRefField(DefinitionsCache cache, FieldDefine fieldDefine)
        {
            // Follows ReferField links until a field with ReferField 0 is reached and returns that
            // last field. Example: field 5 referring to 9, where 9 refers to nothing, returns
            // field 9. A missing link in the chain throws with the referring field's title, ID and
            // target.
            IDataDefinitionsRuntimeController controller = cache.DataDefinitions.DataController;

            // 依次取指标的引用指标，直到没有引用指标为止
            while (fieldDefine.ReferField != 0)
            {
                FieldDefine oldFieldDefine = fieldDefine;

                fieldDefine = controller.QueryFieldDefine(fieldDefine.ReferField);
                if (fieldDefine == null)
                {
                    throw new ROLDataException("指标" + oldFieldDefine.Title + "[" + oldFieldDefine.ID + "]" + "的引用指标" + oldFieldDefine.ReferField + " 查询不到，请检查参数。");
                }
            }
            return fieldDefine;
        }

        /// <summary>
        /// 获取指标的默认实体视图
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        private static EntityViewDefine LookupDefaultEntityViewByField(DefinitionsCache cache, FieldDefine fieldDefine)
        {
            // The default view comes from the table that owns the end of the reference chain, not
            // from the table of the field passed in.
            fieldDefine = GetRefField(cache, fieldDefine);

            TableDefine tableDefine = cache.DataDefinitions.DataController.QueryTableDefine(fieldDefine.OwnerTableID);
            if (tableDefine == null)
            {
                throw new ROLDataException(string.Format("无法查询到指标{0}所在的存储表{1}", fieldDefine.ID, fieldDefine.OwnerTableID));
            }

            return ROLDataUtils.LookupDefaultEntityViewByTable(cache, tableDefine);
        }

        /// <summary>
        /// 获取存储表的默认实体视图
        /// 如果是实体表直接返回，如果是基础数据表则查询基础数据关联的默认实体视图
        /// </summary>
        /// <param name="tableDefine"></param>
        /// <returns></returns>
        internal static EntityViewDefine LookupDefaultEntityViewByTable(DefinitionsCache cache, TableDefine tableDefine)
        {
            // Only AtomicData and CommonData tables are mapped to a default entity view; every
            // other table kind yields null.
            if (tableDefine.Kind == TableKind.AtomicData || tableDefine.Kind == TableKind.CommonData)  // 只有基础数据表有实体视图
            {
                return cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(tableDefine.ID);
            }
            return null;
        }
        #endregion
    }
}
