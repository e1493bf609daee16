/*
 * Lets a function build its own FunctionNode subclass for a call from its token and parsed
 * parameters.
 */
using com.miletra.expression.functions;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 由函数自己创建它的调用节点。
    /// </summary>
    public interface FunctionNodeCreator
    {
        FunctionNode createFunctionNode(Token token, Function function, NodeList parameters);
    }
}
