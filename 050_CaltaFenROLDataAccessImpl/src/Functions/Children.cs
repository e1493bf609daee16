/*
 * Registers the CHILDREN function, which returns the child entities of an entity code as a string.
 * During InitContext, the node takes the entity view from its container when that container is an
 * EntityQueryBuilder. GetResult passes the entity view, the arguments and the direct-child flag to
 * ParentChildHelper.GetChildrenResult.
 */
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Data;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    internal sealed class Children : Function, FunctionNodeCreator
    {
        public Children()
            : base("CHILDREN", "取实体的下级", "其它函数")
        {
            this.Description = "取实体的下级";
            this.appendParameter("UnitCode", "实体代码", DataType.STRING);
            this.appendParameter("TableCode", "视图对应的存储表代码Code", DataType.STRING);
            this.appendParameter("EntityViewTitle", "实体或枚举字典的标题Title", DataType.STRING);
            // IsDirectChild is the only optional argument, with the default 是.
            this.appendParameter("IsDirectChild", "是否取直接下级", DataType.BOOL, true, false, "是");
        }

        #region FunctionNodeCreator 成员
        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new ChildrenNode(token, function, parameters);
        }
        #endregion

        private sealed class ChildrenNode : FunctionNode
        {
            /// <summary>
            /// This field is set only when InitContext runs inside an EntityQueryBuilder. Otherwise
            /// it stays null, and null is what GetResult passes on.
            /// </summary>
            private EntityViewDefine _entityViewDefine;

            public ChildrenNode(Token token, Function function, NodeList parameters)
                : base(token, function)
            {
                this.parameters = parameters;
            }

            /// <summary>
            /// 获取结果类型
            /// </summary>
            /// <returns></returns>
            public override int GetResultType()
            {
                return DataType.STRING;
            }

            public override void InitContext(NodeContainer nodeContainer, ExprGlobalContext context)
            {
                EntityQueryBuilder entityQueryBuilder = nodeContainer as EntityQueryBuilder;
                if (entityQueryBuilder != null)
                {
                    this._entityViewDefine = entityQueryBuilder.GetEntityView();
                }
            }

            public override AbstractData GetResult(ExprExecContext exprExecContext)
            {
                bool isDirectChild = true;
                // When the fourth argument is omitted (VoidNode.Omitted), direct children are
                // requested. Otherwise, the argument is evaluated with a null context, not the
                // current execution context.
                isDirectChild = object.ReferenceEquals(this.parameters[3], VoidNode.Omitted) || this.parameters[3].GetResult(null).AsBool;
                return ParentChildHelper.GetChildrenResult(exprExecContext, this.parameters, false, this._entityViewDefine, isDirectChild);
            }
        }
    }
}
