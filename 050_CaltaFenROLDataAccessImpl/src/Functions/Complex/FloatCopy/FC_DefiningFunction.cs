/*
 * Template base class for float-copy defining functions. Its sealed CreateFunctionNode gets a node
 * from the subclass factory and immediately registers it with the engine, so definitions are
 * collected while the expression is being parsed.
 */
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    /// <summary>浮动行拷贝定义函数的抽象基类。</summary>
    internal abstract class FC_DefiningFunction : EBDA_Function
    {
        /// <summary>浮动行拷贝的函数分组。</summary>
        internal const string GroupName = "FloatCopy";

        protected abstract FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters);


        /// <summary>初始化一个浮动行拷贝定义函数的实例。</summary>
        /// <param name="name">函数名称。</param>
        /// <param name="title">函数标题。</param>
        protected FC_DefiningFunction(string name, string title) : base(name, title, GroupName) { }


        public override bool IsAssign()
        {
            return true;
        }

        protected sealed override EBDA_FunctionNode CreateFunctionNode(Token token, NodeList parameters, IEBDA_Engine engine)
        {
            var definingFunctionNode = CreateDefiningFunctionNode(token, parameters);
            // Registration throws DA_DefinitionNotFoundException if this node does not declare its
            // FCID and no definition with that FCID exists yet.
            engine.Add_FC_DefiningFunctionNode(definingFunctionNode);
            return definingFunctionNode;
        }
    }
}
