/*
 * Implements the ISLEAF expression function, which returns a Boolean saying whether the entity
 * identified by a key has no children. The IsLeaf object doubles as its own node factory, so every
 * parsed call becomes an IsLeafNode holding the argument nodes. On each evaluation the node reads
 * the key and resolves which entity view to query. It then asks the entity data manager from the
 * context's function data caches for that key's children. The view comes from the optional
 * table-name argument, else from the data link behind the key expression, else from the task's
 * master entity view. A null or empty key, or a lookup reported as unsuccessful, yields Boolean
 * NULL instead of true or false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CaltaFen.ROL.DataAccess.Functions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 判断当前的事实实体是否是其所在实体类中的叶子节点；对于独立事实实体，用于判断其是否有子实体；
    /// </summary>
    internal sealed class IsLeaf : com.miletra.expression.functions.Function, com.miletra.expression.nodes.FunctionNodeCreator
    {
        #region - 构造函数 -

        /// <summary>
        /// 构造函数。
        /// </summary>
        internal IsLeaf()
            : base("ISLEAF", "判断指定的实体是否是叶子节点", "其它函数")
        {
            Description = "判断指定的实体是否是叶子节点";
            // The key argument accepts any result type because it is passed to GetChildren as a
            // plain object.
            appendParameter("EntityKey", "实体键值表达式", com.miletra.expression.data.ResultTypes.Any);
            // When this argument is omitted, GetEntityViewDefine finds a VoidNode at index 1 and
            // falls back to resolving the view from the key expression.
            appendParameter("TableName", "实体表名", com.miletra.expression.data.ResultTypes.String, true, true);
        }

        #endregion

        #region - FunctionNodeCreator 成员 -

        /// <summary>
        /// 根据给定的信息，创建定义在这个函数创建器中的节点对象。
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:在将外部参数分配给公共方法中定义的参数之前，验证这些参数")]
        public com.miletra.expression.nodes.FunctionNode createFunctionNode(com.miletra.expression.token.Token token, com.miletra.expression.functions.Function function, com.miletra.expression.nodes.NodeList parameters)
        {
            // Every call site in an expression gets its own node bound to that call's argument
            // list.
            return new IsLeafNode(token, function, parameters);
        }

        #endregion

        #region - IsLeafNode 类 -

        private sealed class IsLeafNode : com.miletra.expression.nodes.FunctionNode
        {
            #region - 构造函数 -

            internal IsLeafNode(com.miletra.expression.token.Token token, com.miletra.expression.functions.Function function, com.miletra.expression.nodes.NodeList parameters)
                : base(token, function)
            {
                // Stores the arguments in the base node's field, where GetResult and
                // GetEntityViewDefine read them by index.
                this.parameters = parameters;
            }

            #endregion

            public override int GetResultType()
            {
                // The result is Boolean whatever type the key expression has.
                return com.miletra.expression.data.ResultTypes.Boolean;
            }

            [SuppressMessage("Microsoft.Design", "CA1031:不捕获一般异常类型")]
            public override com.miletra.expression.data.AbstractData GetResult(com.miletra.expression.executors.ExprExecContext exprExecContext)
            {
                object entityKeyValue = parameters[0].GetResult(exprExecContext).AsObject;
                // String.Empty.Equals only matches a string value of "", so a key of 0 or another
                // non-string value still goes on to the lookup.
                if (entityKeyValue == null || String.Empty.Equals(entityKeyValue)) {
                    return com.miletra.expression.data.BoolData.NULL;
                }

                // The view is resolved on every evaluation, because the table-name argument is
                // evaluated with this execution context and can differ between calls.
                var entityViewDefine = GetEntityViewDefine(exprExecContext, parameters);
                // Relies on the global context being a ROLExecContext; any other context type
                // makes this cast throw InvalidCastException.
                var roleExecContext = (Impl.Expressions.ROLExecContext) exprExecContext.GlobalContext;
                var context = roleExecContext.Context;
                var funcDataCaches
                    = roleExecContext.FuncDataCaches;

                var entityDataManager
                    = funcDataCaches.GetEntityDataManager();

                bool success;
                // A leaf is a key with zero children, so three children give false. Count is read
                // before success is checked, so the code relies on GetChildren returning a
                // collection even when it reports failure.
                var result = new com.miletra.expression.data.BoolData
                                 (entityDataManager.GetChildren(context,
                                                                entityViewDefine, 
                                                                entityKeyValue,
                                                                out success).Count == 0);
                // A computed answer is only returned when the lookup reports success.
                if (success) {
                    return result;
                }
                // A failed lookup gives NULL, so callers can tell "unknown" apart from "not a
                // leaf".
                return com.miletra.expression.data.BoolData.NULL;
            }

            #region - 其它成员 -

            /// <summary>
            /// 获取指定实体的定义。
            /// <para />
            /// 可以通过实体的键值，指定的实体表名，当前实体表名称和当前实体的定义来获取。
            /// </summary>
            /// <param name="exprExecContext">全局执行环境。</param>
            /// <param name="parameters">参数列表。</param>
            /// <returns>实体的定义。</returns>
            private static CaltaFen.ROL.Definitions.EntityViewDefine GetEntityViewDefine(
                com.miletra.expression.executors.ExprExecContext exprExecContext,
                com.miletra.expression.nodes.NodeList parameters)
            {
                // Uses the same context cast as GetResult, so it has the same requirement on the
                // global context type.
                var roleExecContext = (Impl.Expressions.ROLExecContext) exprExecContext.GlobalContext;
                var context = roleExecContext.Context;
                var definitionsCache = Data.ROLDataUtils.GetDefinitionsCache(context);
                // 目标实体定义
                CaltaFen.ROL.Definitions.EntityViewDefine entityViewDefine = null;
                // 用于比较的实体名 
                com.miletra.expression.nodes.Node tableNameNode = parameters[1];
                // A VoidNode here means the optional table-name argument was left out.
                if (!(tableNameNode is com.miletra.expression.nodes.VoidNode)) {
                    string tableName = tableNameNode.GetResult(exprExecContext).AsString;
                    // A table name that evaluates to null is treated like an omitted argument.
                    if (tableName != null) {
                        var tableDefine = definitionsCache.DataDefinitions.GetTableByTableName(tableName);
                        entityViewDefine = Data.ROLDataUtils.LookupDefaultEntityViewByTable(definitionsCache, tableDefine);
                    }
                }

                com.miletra.expression.nodes.Node entityKeyNode = parameters[0];
                // Reached both when no table name was given and when the table lookup produced no
                // view.
                if (entityViewDefine == null) {
                    // 获取当前实体数据链接定义
                    var dataLinkDefine
                        = Data.ROLDataUtils.LookupDataLinkDefine(definitionsCache, entityKeyNode);
                    // The data link is found from the key expression node itself, not from its
                    // value.
                    if (dataLinkDefine != null) {
                        entityViewDefine
                            = Data.ROLDataUtils.LookupEnityViewDefine(definitionsCache, dataLinkDefine);

                        // A key that resolves to a data link with no associated view is a hard
                        // error rather than a fallback to the master entity.
                        if (entityViewDefine == null) {
                            // ReSharper disable LocalizableElement
                            throw new com.miletra.expression.ExpressionException
                                ("无法确定指定的数据链接所关联的实体视图。");
                            // ReSharper restore LocalizableElement
                        }
                    }
                    else {
                        // 默认使用主实体
                        entityViewDefine
                            = Data.ROLDataUtils.GetMasterEntityViewDefine(
                                context, roleExecContext.TaskId);
                    }
                }
                // The result is non-null whenever the table-name or data-link route succeeds;
                // otherwise it is whatever GetMasterEntityViewDefine returns.
                return entityViewDefine;
            }

            #endregion
        }

        #endregion
    }
}
