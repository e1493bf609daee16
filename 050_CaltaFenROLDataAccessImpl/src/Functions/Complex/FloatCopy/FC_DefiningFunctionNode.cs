/*
 * Base class for float-copy defining nodes. These nodes take effect at parse time through the
 * engine and yield no value when evaluated. The FCID comes from the first argument and also serves
 * as the node's execute identifier. Subclasses apply themselves to a float-copy definition through
 * DoVisit.
 */
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    /// <summary>浮动行拷贝的定义函数节点的抽象基类。</summary>
    internal abstract class FC_DefiningFunctionNode : EBDA_FunctionNode
    {
        protected readonly string _fcid;


        protected FC_DefiningFunctionNode(Token token, FC_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // The first argument of every float-copy defining function is the FCID.
            _fcid = GetArgumentX(0);
        }


        internal string FCID { get { return _fcid; } }


        internal abstract void DoVisit(IFCDefiningFuncVisitor visitor);



        public override int ChildCount
        {
            // Reports no children, so the node's arguments are not exposed as child nodes.
            get { return 0; }
        }

        public override void releaseParsingInfo()
        {
            // doing nothing
        }


        public override string GetExecuteIdentifier()
        {
            // Nodes with the same FCID therefore share one execute identifier.
            return _fcid;   // 以定义的浮动行拷贝标识进行定义的函数识别
        }

        public override int GetResultType()
        {
            return 0;
        }

        public override AbstractData GetResult(ExprExecContext context)
        {
            // Evaluation yields VoidData.VOID.
            return VoidData.VOID;
        }
    }
}
