/*
 * Parser that recognises the complex data-access functions. Its public constructors register those
 * functions on the syntax. For those functions, createFunctionNode builds the node through the
 * function itself, handing it the engine that collects definitions. All other functions are built
 * by the base parser.
 */
using System;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
    /// <summary>可解析复杂函数的解析器。</summary>
    internal sealed class EBDA_Parser : Parser
    {
        private readonly IEBDA_Engine _engine;

        /// <summary>初始化一个可解析复杂函数的解析器的实例。</summary>
        /// <param name="ebdaEngine">复杂函数进行数据访问的引擎对象。</param>
        public EBDA_Parser(IEBDA_Engine ebdaEngine)
        {
            // The engine may be null here; the check comes only when a complex function is parsed.
            _engine = ebdaEngine;

            // 对基类中初始生成的解析上下文进行函数注册
            EBDA_Engine.RegisterFunctions(Syntax);
        }

        /// <summary>初始化一个可解析复杂函数的解析器的实例。</summary>
        /// <param name="ebdaEngine">复杂函数进行数据访问的引擎对象。</param>
        /// <param name="syntax">解析器使用的语法上下文。</param>
        public EBDA_Parser(IEBDA_Engine ebdaEngine, ExpressionSyntax syntax) : this(ebdaEngine, syntax, null)
        {
            // 对用户传入的解析上下文进行函数注册
            EBDA_Engine.RegisterFunctions(syntax);
        }

        /// <summary>创建解析器对象。</summary>
        /// <param name="ebdaEngine">复杂函数进行数据访问的引擎对象。</param>
        /// <param name="syntax">解析器使用的语法上下文。</param>
        /// <param name="ignore">忽略该参数。</param>
        private EBDA_Parser(IEBDA_Engine ebdaEngine, ExpressionSyntax syntax, object ignore) : base(syntax)
        {
            // This constructor skips registration because NewInstance uses it with a Syntax that
            // already has the functions registered.
            _engine = ebdaEngine;
        }

        protected override Parser NewInstance()
        {
            // Child parsers share this parser's engine and syntax.
            return new EBDA_Parser(_engine, Syntax, null);
        }

        protected override Node createFunctionNode(Token token, Function function, NodeList parameters)
        {
            var function2 = function as EBDA_Function;
            if (function2 != null)
            {
                // Fails on the first complex function met by a parser that was given no engine. In
                // the message, {1} is the description and {0} is the name.
                if (_engine == null)
                    throw new NotSupportedException(String.Format("该解析器不支持函数（{1}）：{0}", function.Name, function.Description));

                // 先获取表达式，以防止 TokenIndexes 在其后的操作中被清空
                for (int i = 0, ci = parameters.Count; i < ci; i++)
                {
                    // Each parameter token captures its data from the current expression before
                    // the node is created.
                    var tk = parameters[i].Token;
                    if (tk != null)
                        tk.retrieveData(CurrentExpression);
                }

                var functionNode = function2.CreateFunctionNode(token, function, parameters, _engine);
                // The node is initialised against this parser before it is returned.
                functionNode.InitNode(this);
                return functionNode;
            }

            return base.createFunctionNode(token, function, parameters);
        }
    }
}
