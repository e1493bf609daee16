/*
 * Declares DoFloatCopy, which takes an FCID and is evaluated only through the DoFloatCopyNode
 * built with the engine. It shares the float-copy group name but is not a defining function, so
 * parsing it does not register anything with the engine.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    /// <summary>执行浮动行拷贝的函数。</summary>
    internal sealed class DoFloatCopy : EBDA_Function
    {
        /// <summary>初始化一个执行浮动行拷贝的函数。</summary>
        internal DoFloatCopy()
            : base("DoFloatCopy", "执行浮动行拷贝", FC_DefiningFunction.GroupName)
        {
            Description = "执行浮动行拷贝";
            appendParameter("FCID", "浮动行拷贝的定义的标识", 2, false, true, null);
        }

        public override bool IsAssign()
        {
            return true;
        }

        protected override EBDA_FunctionNode CreateFunctionNode(Token token, NodeList parameters, IEBDA_Engine engine)
        {
            // The node receives the engine so it can reach the float-copy definitions.
            return new DoFloatCopyNode(token, this, parameters, engine);
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            // Direct evaluation through the function object is not supported; both this method and
            // judgeResultType throw.
            throw new NotSupportedException("只能由对应的函数节点对象来调用");
        }

        public override int judgeResultType(NodeList parameters)
        {
            throw new NotSupportedException("只能由对应的函数节点对象来调用");
        }
    }
}
