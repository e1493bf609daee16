/*
 * Implements the INEG expression function, which tells whether an entity key belongs to a named
 * entity group or any group beneath it. callFunction evaluates the two arguments, and
 * GetEntityGroupQuery resolves the uniquely named root group. It binds a group query to the
 * default entity view of that group's entity table. EntityInGroup then walks the group tree depth
 * first and checks members only in end groups. Entity authority is not applied, because the query
 * is set not to filter rows by authority.
 */
using System;
using System.Collections.Generic;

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
    /// 实体属于实体分组
    /// </summary>
    public class InEg : Function
    {
        #region 构造/析构方法
        /// <summary>
        /// Registers the function name, category and two string parameters. Their order fixes the
        /// argument positions read in callFunction.
        /// </summary>
        public InEg()
            : base("INEG", "实体属于实体分组", "其它函数")
        {
            this.Description = "给定实体主代码，判断实体是否属于给定的实体分组下";
            this.appendParameter("ENTITYKEY", "实体主代码", DataType.STRING);
            this.appendParameter("EGNAME", "实体分组名称", DataType.STRING);
        }
        #endregion

        #region Function 成员

        public override AbstractData callFunction(ExprExecContext context, com.miletra.expression.nodes.NodeList parameters)
        {
            // The global context is cast before any check, so this function runs only under a
            // ROLExecContext.
            ROLExecContext rolContext = (ROLExecContext)context.GlobalContext;

            if (parameters.Count != this.ParameterCount)
            {
                throw new ExpressionException(string.Format("函数{0}参数个数错误，需要的参数个数为{1}。", this.name, ParameterCount));
            }

            AbstractData data1 = parameters[0].GetResult(context);
            // A null entity key yields false without evaluating the group-name argument, whereas a
            // null group name is an error.
            if (data1.isNull)
            {
                return new BoolData(false);
            }

            AbstractData data2 = parameters[1].GetResult(context);
            if (data2.isNull)
            {
                throw new ExpressionException(string.Format("函数{0}执行失败，实体分组名称不能为空。", this.name));
            }

            CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine rootEntityGroupDefine;
            CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery entityGroupQuery = GetEntityGroupQuery(rolContext, data2.AsString, out rootEntityGroupDefine);

            // 判断是否在给定的实体分组下
            bool result = EntityInGroup(data1.AsString, rootEntityGroupDefine, entityGroupQuery);
            return new BoolData(result);
        }

        /// <summary>
        /// 函数值类型，如果不是string类型，返回对应的类型值<see cref="DataType"/>
        /// </summary>
        /// <returns></returns>
        public override int judgeResultType(com.miletra.expression.nodes.NodeList parameters)
        {
            // The result type is BOOL regardless of the arguments, matching the BoolData that
            // every path of callFunction returns.
            return DataType.BOOL;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Requires exactly one group with this name at the current version; zero or several
        /// matches, or a single null entry, throw ExpressionException. The out parameter is
        /// assigned inside the condition only when the count is one, so every non-throwing path
        /// leaves it set.
        /// </summary>
        private CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery GetEntityGroupQuery(
            ROLExecContext rolExecContext, string rootEntityGroupName,                                                                        // 函数参数
            out CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine rootEntityGroup)
        {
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
            // There is no break, so if several views of the table are flagged default, the last
            // one in the list is used.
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
            entityGroupQuery.QueryVersionDate = TableDefine.DateVersionForAll;
            entityGroupQuery.Context = rolExecContext.Context;
            entityGroupQuery.IsUseNormalCache = true;
            entityGroupQuery.IsUseFilterCache = true;
            entityGroupQuery.FilterRowByAuthority = false;
            entityGroupQuery.EntityView = entityViewDefine;

            return entityGroupQuery;
        }

        /// <summary>
        /// 判断指定实体是否属于给定实体分组及其下级实体分组，不考虑实体权限
        /// </summary>
        /// <param name="contrastEntityKey">要对比的实体主代码</param>
        /// <param name="curEntityGroup">当前遍历到的实体分组</param>
        /// <param name="entityGroupQuery">实体查询类</param>
        private static bool EntityInGroup(string contrastEntityKey,
            CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine curEntityGroup,
            CaltaFen.ROL.DataAccess.EntityGroup.IEntityGroupQuery entityGroupQuery)
        {
            // Depth-first search that returns true at the first end group listing the key, and a
            // null group counts as no match. An end group's members are checked and its child
            // groups are still walked. Example: for root R with end children E1 {a} and E2 {b} and
            // key b, E1 fails and E2 matches, giving true.
            if (curEntityGroup == null)
            {
                return false;
            }

            int entityGroupId = curEntityGroup.ID;
            if (entityGroupQuery.QueryIsEndGroup(entityGroupId, QueryVersion.Current))
            {
                IList<string> entityKeys = entityGroupQuery.QueryEntitysByGroupID(entityGroupId, entityGroupQuery.Context, entityGroupQuery.EntityView, QueryVersion.Current);
                if (entityKeys.Contains(contrastEntityKey))
                {
                    return true;
                }
            }

            IList<CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine> entityGroupDefines = entityGroupQuery.GetChildGroups(entityGroupId, QueryVersion.Current);

            // 递归获find指定实体分组下的所有实体分组信息
            foreach (CaltaFen.ROL.DataAccess.EntityGroup.EntityGroupDefine item in entityGroupDefines)
            {
                if (EntityInGroup(contrastEntityKey, item, entityGroupQuery))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

    }
}
