/*
 * Implements PARENTS, which returns the parent list of an entity or enumeration item as a string
 * via ParentChildHelper.GetParentResult. It declares three string parameters: the unit code, the
 * storage table code and the view title. Its node takes the entity view from an EntityQueryBuilder
 * container.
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
    /// <summary>取实体或者枚举的上级</summary>
    sealed class Parents : Function, FunctionNodeCreator
    {
        public Parents()
            : base("PARENTS", "取实体或者枚举的上级", "其它函数")
        {
            Description = "取指定实体的上级列表";
            appendParameter("UnitCode", "实体代码", DataType.DATATYPE_STRING);
            appendParameter("TableCode", "视图对应的存储表代码Code", DataType.DATATYPE_STRING);
            appendParameter("EntityViewTitle", "实体或枚举字典的标题Title", DataType.DATATYPE_STRING);
        }

        class ParentsNode : FunctionNode
        {
            /// <summary>
            /// Left null when the node's container is not an EntityQueryBuilder; the helper then
            /// receives null.
            /// </summary>
            private EntityViewDefine _entityViewDefine;

            public ParentsNode(Token token, Function function, NodeList parameters)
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
                // The last argument is false here, while DWPARENTS passes true to the same helper.
                return ParentChildHelper.GetParentResult(exprExecContext, parameters,
                                                         _entityViewDefine, false);
            }
        }

        #region FunctionNodeCreator 成员 

        public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
        {
            return new ParentsNode(token, function, parameters);
        }

        #endregion
    }
}
