/*
 * Implements DWPARENTS, which returns the parents of a unit as a string by delegating to
 * ParentChildHelper.GetParentResult. It declares no parameters; the node keeps whatever parameter
 * list the parser supplies and the entity view obtained from an EntityQueryBuilder container.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>取单位的上级</summary>
    sealed class DwParents : Function, FunctionNodeCreator
    {
        public DwParents()
            : base("DWPARENTS", "取单位的上级", "其它函数")
        {
            Description = "取单位的上级";
        }

        class DwParentNode : FunctionNode
        {
            /// <summary>
            /// Null unless InitContext was handed an EntityQueryBuilder.
            /// </summary>
            private EntityViewDefine _entityViewDefine;

            public DwParentNode(Token token, Function function, NodeList parameters)
                : base(token, function)
            {
                this.parameters = parameters;
            }

            public override int GetResultType()
            {
                return DataType.DATATYPE_STRING;
            }

            public override void InitContext(NodeContainer nodeContainer, ExprGlobalContext context)
            {
                EntityQueryBuilder builder = nodeContainer as EntityQueryBuilder;
                if (builder != null)
                {
                    _entityViewDefine = builder.GetEntityView();
                }
            }

            public override AbstractData GetResult(ExprExecContext exprExecContext)
            {
                // Passes true as the last argument, where PARENTS passes false for the same helper
                // call.
                return ParentChildHelper.GetParentResult(exprExecContext, parameters,
                     _entityViewDefine, true);
            }
        }

        #region FunctionNodeCreator 成员 

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new DwParentNode(token, function, parameters);
        }

        #endregion
    }
}
