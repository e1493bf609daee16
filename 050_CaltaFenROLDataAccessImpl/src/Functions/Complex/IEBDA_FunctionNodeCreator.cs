using com.miletra.expression.values;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
	/// <summary>
	/// Creates the node for a defining function; the engine is passed so the node can register
	/// itself or find other definitions.
	/// </summary>
	internal interface IEBDA_FunctionNodeCreator
	{
		/// <summary>
		/// 创建行数据定义的函数节点
		/// </summary>
		/// <param name="token"></param>
		/// <param name="function"></param>
		/// <param name="parameters"></param>
		/// <param name="engine"></param>
		/// <returns></returns>
		EBDA_FunctionNode CreateFunctionNode(Token token, Function function,
			NodeList parameters, IEBDA_Engine engine);

	}
}
