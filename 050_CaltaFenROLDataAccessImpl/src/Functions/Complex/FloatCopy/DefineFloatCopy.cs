/*
 * Declares the DefineFloatCopy function with the FCID, Src and Dest parameters. Its node is the
 * only kind that creates a new float-copy definition in the engine.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    /// <summary>定义浮动行拷贝的函数。</summary>
    internal sealed class DefineFloatCopy : FC_DefiningFunction
    {
        /// <summary>初始化一个定义浮动行拷贝的函数的实例。</summary>
        internal DefineFloatCopy() : base("DefineFloatCopy", "浮动行拷贝")
        {
            Description = "浮动行拷贝";
            appendParameter("FCID", "浮动行拷贝的定义的标识", 2, false, true, null);
            appendParameter("Src", "浮动行拷贝的源", 2, true, true, null);
            appendParameter("Dest", "浮动行拷贝的目标", 2, false, true, null);
        }

        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            // FC_DefiningFunction registers the returned node with the engine while parsing.
            return new DefineFloatCopyNode(token, this, parameters);
        }
    }
}
