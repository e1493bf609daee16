/*
 * Implements the INSAMEEG expression function. It returns true when the given entity shares an end
 * group, beneath a uniquely named root group, with an entity bound to the current user or lying
 * below one. InSameEntityGroup gathers every key of each end group that contains the entity. It
 * then compares that set with the user's linked keys and their descendants. The user-side set is
 * built once per entity view and kept in the execution context's function cache under a key owned
 * by this function instance, so repeated calls reuse it. Authority filtering is turned off on both
 * queries.
 */
using System;
using System.Collections.Generic;

using static com.miletra.authority.Integration;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;

using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 同一实体分组
    /// </summary>
    public class InSameEg : Function
    {
        #region 构造/析构方法

        /// <summary>
        /// 构造函数，声明函数的两个参数
        /// </summary>
        public InSameEg()
            : base("INSAMEEG", "浮动行数据过滤", "其它函数")
        {
            // callFunction reads the entity key from position 0 and the group name from position
            // 1.
            this.Description = "根据实体分组过滤浮动行数据";
            this.appendParameter("ENTITYKEY", "实体主代码", DataType.STRING);
            this.appendParameter("EGNAME", "实体分组名称", DataType.STRING);
        }

        #endregion

        /// <summary>
        /// A fresh object per function instance, used as this instance's slot in FunctionCache. A
        /// plain object compares by reference, so only this same object matches the slot.
        /// </summary>
        private readonly object _cacheKey = new object();

        #region 实现 Function 成员

        /// <summary>
        /// 函数值类型，如果不是string类型，返回对应的类型值<see cref="DataType"/>
        /// </summary>
        /// <returns></returns>
        public override int judgeResultType(com.miletra.expression.nodes.NodeList parameters)
        {
            return DataType.BOOL;
        }

        public override AbstractData callFunction(ExprExecContext context, com.miletra.expression.nodes.NodeList parameters)
        {
            if (parameters.Count != base.ParameterCount)
            {
                throw new ExpressionException(string.Format("函数{0}参数个数错误，需要的参数个数为{1}。", this.name, ParameterCount));
            }

            AbstractData data1 = parameters[0].GetResult(context);
            // A null entity key returns false before the group name is evaluated; a null group
            // name throws.
            if (data1.isNull)
            {
                return new BoolData(false);
            }

            AbstractData data2 = parameters[1].GetResult(context);
            if (data2.isNull)
            {
                throw new ExpressionException(string.Format("函数{0}执行失败，实体分组名称不能为空。", this.name));
            }

            bool result = InSameEntityGroup(data1.AsString, data2.AsString, context);
            return new BoolData(result);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 判断当前实体是否和当前登录用户有相同的实体分组
        /// </summary>
        /// <param name="curEntityKey">当前实体主代码</param>
        /// <param name="entityGroupName">实体分组名称，参数传入时没有唯一确定一个实体分组，所以可能出现多个实体分组，找到包含指定实体主代码的实体分组即可</param>
        /// <param name="context">ROL运算表达式上下文</param>
        /// <returns>是否属于相同的实体分组</returns>
        private bool InSameEntityGroup(string curEntityKey, string entityGroupName, ExprExecContext context)
        {
            // Example: end groups E1 {a, b} and E2 {c} under the root with key b give the set {a,
            // b}. If the user is linked to x and a lies below x, the result is true. An entity in
            // no end group gives an empty set and returns false before the user's links are
            // loaded.
            bool result = false;
            ROLExecContext rolExecContext = (ROLExecContext)context.GlobalContext;

            HashSet<string> nameValues = new HashSet<string>();
            CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine rootEntityGroupDefine = null;
            CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery entityGroupQuery = GetEntityGroupQuery(rolExecContext, entityGroupName, out rootEntityGroupDefine);

            GetEntityKeysInSameGroup(nameValues, curEntityKey, rootEntityGroupDefine, entityGroupQuery);
            if (nameValues.Count <= 0)
            {
                return false;
            }

            // 用户当前绑定实体
            HashSet<string> userLinkedEntityKeys = GetUserLinkedEntityKeys(rolExecContext, entityGroupQuery.EntityView);
            // Stops at the first linked key found in the group set.
            foreach (string userLinkedEntityKey in userLinkedEntityKeys)
            {
                if (nameValues.Contains(userLinkedEntityKey))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获找到用户绑定的实体操作功能可操作的实体集合
        /// </summary>
        /// <param name="rolExecContext"></param>
        /// <returns></returns>
        private HashSet<string> GetUserLinkedEntityKeys(ROLExecContext rolExecContext, CaltaFen.ROL.Definitions.EntityViewDefine entityView)
        {
            // The cached set itself is returned, so callers must only read it. The set is stored
            // even when empty, so a user without links is not looked up again for the same view.
            HashSet<string> nameValues = new HashSet<string>(); // 如果用户未绑定实体或者绑定的是非基础数据表中的实体，会返回一个空集合

            Dictionary<EntityViewDefine, HashSet<string>> viewCaches = null;
            // The per-view dictionary is created on first use and registered under _cacheKey
            // before it is filled.
            if (rolExecContext.FuncDataCaches.FunctionCache.ContainsKey(_cacheKey))
            {
                viewCaches = (Dictionary<EntityViewDefine, HashSet<string>>)rolExecContext.FuncDataCaches.FunctionCache[_cacheKey];
            }
            else
            {
                viewCaches = new Dictionary<EntityViewDefine, HashSet<string>>();
                rolExecContext.FuncDataCaches.FunctionCache[_cacheKey] = viewCaches;
            }

            // 没有使用缓存
            if (!viewCaches.ContainsKey(entityView))
            {
                // The user ID comes from the ROL context behind the execution context, and
                // getUserLinkedEntitysKey appends that user's linked keys to the list.
                int userId = CaltaFen.Nep.Context.GetRolContext(rolExecContext.Context).UserID;

                List<string> linkedEntityKeys = new List<string>();
                // 用户绑定了实体
                Default.UserEntityLinkManager.getUserLinkedEntitysKey(userId, linkedEntityKeys);

                if (linkedEntityKeys.Count > 0)
                {
                    // The entity table is loaded only when the user has at least one link.
                    IEntityTable entitys = GetEntityTable(rolExecContext.Context, rolExecContext.DataAreaCode, entityView);
                    foreach (string entityKey in linkedEntityKeys)
                    {
                        if (!nameValues.Contains(entityKey))
                        {
                            nameValues.Add(entityKey);
                        }

                        // GetAllChildRows supplies every row below the linked entity, and each
                        // row's EntityKeyData is added so deeper levels count as linked too.
                        IList<CaltaFen.ROL.DataAccess.IDataRow> linkedEntityAndChildren = entitys.GetAllChildRows(entityKey);
                        foreach (CaltaFen.ROL.DataAccess.IDataRow row in linkedEntityAndChildren)
                        {
                            string childEntityKey = row.EntityKeyData;

                            if (!nameValues.Contains(childEntityKey))
                            {
                                nameValues.Add(childEntityKey);
                            }
                        }
                    }
                }

                // 缓存起来
                viewCaches[entityView] = nameValues;
            }
            else
            {
                nameValues = viewCaches[entityView];
            }

            return nameValues;
        }

        /// <summary>
        /// 找到指定实体分组下的所有实体，不考虑实体权限
        /// </summary>
        /// <param name="nameValues">实体分组下的所有实体</param>
        /// <param name="curEntityKey">指定实体主代码</param>
        /// <param name="curEntityGroup">当前遍历到的实体分组</param>
        /// <param name="entityGroupQuery">实体查询类</param>
        private static void GetEntityKeysInSameGroup(HashSet<string> nameValues, string curEntityKey,
            CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine curEntityGroup, CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery entityGroupQuery)
        {
            // Recursively visits the group and all groups below it. For each end group whose
            // members include curEntityKey, all of that group's keys are merged into nameValues.
            // When several end groups contain the key, the set holds their union.
            if (curEntityGroup == null)
            {
                return;
            }

            int entityGroupId = curEntityGroup.ID;

            #region 处理普通实体分组
            if (entityGroupQuery.QueryIsEndGroup(entityGroupId, QueryVersion.Current))
            {
                IList<string> entityKeys = entityGroupQuery.QueryEntitysByGroupID(entityGroupId, entityGroupQuery.Context, entityGroupQuery.EntityView, QueryVersion.Current);
                if (entityKeys.Contains(curEntityKey))
                {
                    foreach (string item in entityKeys)
                    {
                        if (!nameValues.Contains(item))
                        {
                            nameValues.Add(item);
                        }
                    }
                }
            }
            #endregion

            // Child groups are fetched for every group, end group or not, so the walk continues
            // after a match.
            IList<CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine> entityGroupDefines = entityGroupQuery.GetChildGroups(entityGroupId, QueryVersion.Current);

            // 递归获find指定实体分组下的所有实体分组信息
            foreach (CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine item in entityGroupDefines)
            {
                GetEntityKeysInSameGroup(nameValues, curEntityKey, item, entityGroupQuery);
            }
        }

        /// <summary>
        /// 组装实体分组查询类
        /// </summary>
        /// <param name="rolExecContext"></param>
        /// <param name="rootEntityGroupName"></param>
        /// <param name="rootEntityGroup"></param>
        /// <returns></returns>
        private CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery GetEntityGroupQuery(
            ROLExecContext rolExecContext, string rootEntityGroupName,                                                                        // 函数参数
            out CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine rootEntityGroup)
        {
            // Same lookup as in INEG: exactly one group with the given name at the current
            // version, a table behind it, and the last view flagged default among that table's
            // views. Any missing piece throws ExpressionException.
            CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery entityGroupQuery = CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupFactory.GetEntityGroupQueryInstance();

            // 找出实体分组
            IList<CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine> entityGrpDefines = entityGroupQuery.QueryGroupByName(rootEntityGroupName, QueryVersion.Current);
            if (entityGrpDefines.Count != 1 || (rootEntityGroup = entityGrpDefines[0]) == null)
            {
                throw new ExpressionException(string.Format("函数{0}执行失败，实体分组名称{1}不存在或不唯一。", this.name, rootEntityGroupName));
            }

            // 找出和实体分组绑定的实体视图
            TableDefine tableDefine = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryTableDefine(rootEntityGroup.EntityTableID);
            if (tableDefine == null)
            {
                throw new ExpressionException(string.Format("函数{0}执行失败，实体分组未关联到实体表。", this.name));
            }

            List<EntityViewDefine> entityViews = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetEntityViewByTable(tableDefine.ID);
            EntityViewDefine entityViewDefine = null;
            foreach (EntityViewDefine item in entityViews)
            {
                if (item.IsDefault)
                {
                    entityViewDefine = item;
                }
            }

            if (entityViewDefine == null)
            {
                throw new ExpressionException(string.Format("函数{0}执行失败，实体分组未绑定默认实体视图。", name));
            }

            // 实体装载类设置
            entityGroupQuery.DataArea = rolExecContext.DataAreaCode;
            // The query reads all version dates with both caches on and no authority filter.
            // GetEntityKeysInSameGroup and InSameEntityGroup read the configured Context and
            // EntityView back from it.
            entityGroupQuery.QueryVersionDate = CaltaFen.ROL.Definitions.TableDefine.DateVersionForAll;
            entityGroupQuery.Context = rolExecContext.Context;
            entityGroupQuery.IsUseNormalCache = true;
            entityGroupQuery.IsUseFilterCache = true;
            entityGroupQuery.FilterRowByAuthority = false;
            entityGroupQuery.EntityView = entityViewDefine;

            return entityGroupQuery;
        }

        /// <summary>
        /// 获取指定实体主代码所在实体集合
        /// </summary>
        /// <param name="rolContext">ROL上下文</param>
        /// <param name="entityView">实体主代码对应的实体视图</param>
        /// <returns>指定实体主代码所在实体集合</returns>
        private static IEntityTable GetEntityTable(CaltaFen.Nep.IContext rolContext, string dataArea,
            CaltaFen.ROL.Definitions.EntityViewDefine entityView)
        {
            // Loads the view's entity table for the given data area across all version dates, with
            // no master-key restriction and no styles. This table is used only to expand linked
            // entities into their descendants.
            IEntityQuery entityQueryInf = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewEntityQuery(rolContext);
            entityQueryInf.LoadEntityCss = false;   // 不需要数据样式
            entityQueryInf.MasterKeys = new NameValueSet();
            entityQueryInf.LoadMode = EntityLoadMode.LoadParent;
            entityQueryInf.FilterRowByAuthority = false;    // ROL通用函数已经处理了权限了，数据直接过滤掉，这里可以采用不带过滤的缓存
            entityQueryInf.EntityView = entityView;
            entityQueryInf.DataAreaCode = dataArea;
            entityQueryInf.QueryVersionDate = CaltaFen.ROL.Definitions.TableDefine.DateVersionForAll;

            return entityQueryInf.ExecuteQuery(rolContext);
        }
        #endregion
    }
}
