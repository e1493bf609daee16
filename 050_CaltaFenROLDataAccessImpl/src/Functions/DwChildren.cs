/*
 * Implements DWCHILDREN, which returns the children of a unit as a string through
 * ParentChildHelper.GetChildrenResult. The node takes the entity view from its container when that
 * container is an EntityQueryBuilder, and a single boolean argument chooses direct children or
 * not.
 */
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>取单位的下级</summary> 
    sealed class DwChildren : Function, FunctionNodeCreator
    {
        public DwChildren()
            : base("DWCHILDREN", "取单位的下级", "其它函数")
        {
            Description = "取单位的下级";
            appendParameter("IsDirectChild", "是否取直接下级", DataType.DATATYPE_BOOLEAN, true, false, "是");
        }

        class DwChildrenNode : FunctionNode
        {
            /// <summary>
            /// Stays null when InitContext receives a container other than EntityQueryBuilder, and
            /// is then passed to the helper as null.
            /// </summary>
            private EntityViewDefine _entityViewDefine;

            public DwChildrenNode(Token token, Function function, NodeList parameters)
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
                bool isDirectChildren = true;
                // An omitted argument means direct children. Otherwise the argument is evaluated
                // with a null execution context, so it has to produce its value without row data.
                // The initial true is always overwritten here.
                isDirectChildren = object.ReferenceEquals(parameters[0], VoidNode.Omitted)
                    || parameters[0].GetResult(null).AsBool;

                return ParentChildHelper.GetChildrenResult(exprExecContext, parameters, true,
                    _entityViewDefine, isDirectChildren);
            }
        }

        #region FunctionNodeCreator 成员 

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new DwChildrenNode(token, function, parameters);
        }

        #endregion
    }
}
