/*
 * Turns expression text into node trees by recursive descent over the token list built by
 * Tokenizer. Every public parse method calls Start, which tokenizes and resets the shared cursor
 * _index, so a nested parse must finish before Start is called for the outer text. Each precedence
 * level is a method that calls the next tighter level and loops over its own operators. Names go
 * through processAsDynamicData to substitute parsers and then to data lookup. A name followed by
 * '(' goes through ParseFunction, CheckParameters and createFunctionNode.
 */
using System.Collections.Generic;
using System.Globalization;
using com.miletra.expression.data;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.operators;
using com.miletra.expression.token;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 表达式解析器。优先级由低到高：OR；AND；NOT；比较（= &lt;&gt; &lt; &lt;= &gt; &gt;=）；连接 &amp;；
    /// 加减；乘除与取余；正负号。名称交给查找器解析为数据节点，名称后跟括号是函数调用。
    /// 运算公式（parseCalcExpression）由分号分隔的“目标=表达式”组成。
    /// </summary>
    public class Parser : GlobalParser
    {
        /// <summary>
        /// This is shared by every Parser built with the parameterless constructor. Replacing it
        /// through ReSetDefaultSyntax only affects parsers created afterwards.
        /// </summary>
        public static ExpressionSyntax DEFAULT_SYNTAX = CreateDefaultSyntax();

        private List<Token> _tokens;
        /// <summary>
        /// This is the cursor into _tokens. Every parse step reads Current and advances it, and
        /// Start resets it to 0.
        /// </summary>
        private int _index;

        /// <summary>以缺省函数表的副本构造</summary>
        public Parser()
            : base(DEFAULT_SYNTAX.Clone())
        {
        }

        public Parser(ExpressionSyntax syntax)
            : base(syntax)
        {
        }

        /// <summary>正在解析的表达式</summary>
        public string CurrentExpression { get; private set; }

        private static ExpressionSyntax CreateDefaultSyntax()
        {
            ExpressionSyntax syntax = new ExpressionSyntax();
            initDefaultSyntax(syntax);
            return syntax;
        }

        /// <summary>注册内置函数与解析器接受的运算符</summary>
        public static void initDefaultSyntax(ExpressionSyntax syntax)
        {
            // The operator symbols here are the normalised forms Tokenizer produces; for example
            // '==' arrives as '=' and '&&' arrives as AND.
            syntax.registerOperator(new BinaryOperator("=", "等于"));
            syntax.registerOperator(new BinaryOperator("+", "加上"));
            syntax.registerOperator(new BinaryOperator("-", "减去"));
            syntax.registerOperator(new BinaryOperator("*", "乘以"));
            syntax.registerOperator(new BinaryOperator("/", "除以"));
            syntax.registerOperator(new BinaryOperator("%", "取余"));
            syntax.registerOperator(new BinaryOperator(">", "大于"));
            syntax.registerOperator(new BinaryOperator(">=", "大于等于"));
            syntax.registerOperator(new BinaryOperator("<", "小于"));
            syntax.registerOperator(new BinaryOperator("<=", "小于等于"));
            syntax.registerOperator(new BinaryOperator("<>", "不等于"));
            syntax.registerOperator(new BinaryOperator("&", "连加"));
            syntax.registerOperator(new BinaryOperator("AND", "并且"));
            syntax.registerOperator(new BinaryOperator("OR", "或"));
            syntax.registerOperator(new Not());
            // IF is recognised by its type in createFunctionNode and becomes an IfThenElseNode
            // instead of a plain function call.
            syntax.registerFunction(new IfFunction());
            syntax.registerFunction(new functions.num.Abs());
            syntax.registerFunction(new functions.num.Round());
            syntax.registerFunction(new functions.str.Len());
            syntax.registerFunction(new functions.str.SubStr());
            syntax.registerFunction(new functions.str.Trim());
            syntax.registerFunction(new functions.str.Upper());
            syntax.registerFunction(new functions.str.Lower());
            syntax.registerFunction(new functions.date.Date());
            syntax.registerFunction(new functions.str.Str());
            syntax.registerFunction(new functions.str.InList());
            syntax.registerFunction(new functions.stat.Sum());
            syntax.registerFunction(new functions.stat.Min());
            syntax.registerFunction(new functions.stat.Max());
            syntax.registerFunction(new functions.stat.Count());
            syntax.registerFunction(new functions.stat.Avg());
        }

        /// <summary>重建缺省函数表</summary>
        public static void ReSetDefaultSyntax()
        {
            // Parsers already constructed keep the syntax object they were given.
            DEFAULT_SYNTAX = CreateDefaultSyntax();
        }

        /// <summary>建立同类的新解析器（用于复制设置）</summary>
        protected virtual Parser NewInstance()
        {
            // Subclasses override this so that cloneSettings returns a parser of their own type.
            // This version passes on the current Syntax object itself, not a clone.
            return new Parser(Syntax);
        }

        /// <summary>复制一个设置相同的解析器</summary>
        public Parser cloneSettings()
        {
            Parser parser = NewInstance();
            CopySettingsTo(parser);
            return parser;
        }

        /// <summary>解析一个表达式</summary>
        public Expression parseExpression(string expression)
        {
            // Start throws for null or blank text, so an empty expression never reaches ParseOr.
            Start(expression);
            Node node = ParseOr();
            // Requiring END makes leftover input an error. In '1 2', ParseOr stops after 1, and
            // the 2 is reported with its position.
            Expect(Token.END, "表达式多余的内容");
            Expression result = new Expression(node, expression);
            result.InitNode(this);
            return result;
        }

        /// <summary>解析一个求值表达式（必须有值）</summary>
        public Expression parseEvalExpression(string expression)
        {
            Expression result = parseExpression(expression);
            if (result.GetResultType() == DataType.VOID)
                throw new ParseException(result.Token, "表达式<" + expression + ">没有值");
            return result;
        }

        /// <summary>解析一个条件表达式（结果必须是逻辑值或未知类型）</summary>
        public Expression parseCondExpression(string expression)
        {
            Expression result = parseExpression(expression);
            int type = result.GetResultType();
            // UNKNOWN is accepted alongside BOOLEAN, so only a result of some other known type is
            // rejected here.
            if (type != DataType.BOOLEAN && type != DataType.UNKNOWN)
                throw new ParseException(result.Token, "条件<" + expression + ">的结果不是逻辑值");
            return result;
        }

        /// <summary>
        /// 解析运算公式：分号分隔的多个“目标=表达式”或过程函数调用，每个得到一个表达式。
        /// </summary>
        public List<Expression> parseCalcExpression(string expression)
        {
            Start(expression);
            List<Expression> list = new List<Expression>();
            // Empty statements are allowed: in 'a=1;;b=2' the extra semicolon is skipped at the
            // top of the loop.
            while (Current.type != Token.END)
            {
                if (Current.type == Token.SEMICOLON)
                {
                    _index++;
                    continue;
                }
                int startPos = Current.startPos;
                // The left side is parsed with ParseConcat, one level below comparison, so that
                // '=' is left for the assignment check instead of being taken as an equality test.
                Node node = ParseConcat();
                // In 'a = b = c' the first '=' assigns, and the right side read by ParseOr treats
                // 'b = c' as a comparison, so a receives a logical value.
                if (IsOperator("="))
                {
                    Token eq = _tokens[_index++];
                    DynamicDataNode target = node as DynamicDataNode;
                    // Only a DynamicDataNode whose assignTest passes can be a target; a literal
                    // such as '1 = x' fails here.
                    if (target == null || !target.assignTest())
                        throw new ParseException(node.Token, "<" + node.GetDescription(null) + ">不能被赋值");
                    node = new AssignNode(eq, target, ParseOr());
                }
                else if (node.GetResultType() != DataType.VOID)
                {
                    // Without '=', only a statement whose result type is VOID is accepted, such as
                    // a procedure-style function call.
                    throw new ParseException(node.Token, "运算公式必须是赋值或过程");
                }
                // The END token starts at the text length, so the last slice runs to the end. For
                // 'a=1; b=2' the items get 'a=1' (0 to 3) and 'b=2' (5 to 8).
                int stopPos = Current.startPos;
                if (Current.type != Token.END)
                    Expect(Token.SEMICOLON, "运算公式之间缺少';'");
                Expression item = new Expression(node, expression.Substring(startPos, stopPos - startPos).Trim());
                item.InitNode(this);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 通配审核时不因文字中用不到的通配范围报错（如只截取了公式的一部分时）
        /// </summary>
        public bool IgnoreRedundantWildRange { get; set; }

        /// <summary>
        /// 解析审核公式：分号分隔的多个审核条件，每个得到一个 CheckExpression（条件不成立即审核出错；
        /// 分级预警等过程函数也可作为审核语句）。dataItems 是分号分隔的相关数据项（或平衡调整项），
        /// 各项须能识别，作为每个审核表达式的 RelatedItems，其读取的字段计入读取字段。
        /// </summary>
        public List<Expression> parseCheckExpression(string expression, string dataItems)
        {
            // Data items are parsed before Start(expression) because parseExpression calls Start
            // itself, which would replace _tokens and reset _index for the check text.
            List<Expression> relatedItems = new List<Expression>();
            if (!string.IsNullOrEmpty(dataItems))
            {
                foreach (string item in dataItems.Split(';'))
                {
                    // Blank pieces, such as those from a trailing ';', are skipped. Any other
                    // piece that does not parse throws.
                    if (item.Trim().Length == 0)
                        continue;
                    relatedItems.Add(parseExpression(item));
                }
            }
            Start(expression);
            List<Expression> list = new List<Expression>();
            while (Current.type != Token.END)
            {
                if (Current.type == Token.SEMICOLON)
                {
                    _index++;
                    continue;
                }
                int startPos = Current.startPos;
                Node node = ParseOr();
                int type = node.GetResultType();
                // VOID is accepted as well, so procedure-style calls can stand as check
                // statements.
                if (type != DataType.BOOLEAN && type != DataType.UNKNOWN && type != DataType.VOID)
                    throw new ParseException(node.Token, "审核条件<" + node.GetDescription(null) + ">的结果不是逻辑值");
                int stopPos = Current.startPos;
                if (Current.type != Token.END)
                    Expect(Token.SEMICOLON, "审核条件之间缺少';'");
                CheckExpression item = new CheckExpression(node, expression.Substring(startPos, stopPos - startPos).Trim());
                // Every check expression receives the same relatedItems list instance.
                item.RelatedItems = relatedItems;
                item.InitNode(this);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 由函数与参数建立调用节点：IF 建立只计算一个分支的节点，实现 FunctionNodeCreator 的函数自己建立节点。
        /// </summary>
        protected virtual Node createFunctionNode(Token token, Function function, NodeList parameters)
        {
            FunctionNode functionNode;
            // For IF, a third argument that is a VoidNode, whether written as an empty slot or
            // padded by CheckParameters, becomes a null else-branch.
            if (function is IfFunction)
                return new IfThenElseNode(token, parameters[0], parameters[1], parameters.Count > 2 && !(parameters[2] is VoidNode) ? parameters[2] : null);
            // Functions implementing FunctionNodeCreator build their own node, and every other
            // function gets a plain FunctionNode. Either way, InitNode runs on it before it is
            // returned.
            FunctionNodeCreator creator = function as FunctionNodeCreator;
            if (creator != null)
                functionNode = creator.createFunctionNode(token, function, parameters);
            else
                functionNode = new FunctionNode(token, function, parameters);
            functionNode.InitNode(this);
            return functionNode;
        }

        private void Start(string expression)
        {
            // Null text fails at once. Whitespace-only text fails below with the same message,
            // because its first token is already END.
            if (expression == null)
                throw new ParseException("表达式为空");
            CurrentExpression = expression;
            _tokens = Tokenizer.Tokenize(expression);
            _index = 0;
            if (Current.type == Token.END)
                throw new ParseException("表达式为空");
        }

        private Token Current
        {
            get { return _tokens[_index]; }
        }

        /// <summary>
        /// This matches only OPERATOR tokens, so a bracketed '[AND]' (a BRACKETED token) is never
        /// taken as an operator.
        /// </summary>
        private bool IsOperator(params string[] ops)
        {
            if (Current.type != Token.OPERATOR)
                return false;
            foreach (string op in ops)
            {
                if (Current.data == op)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// On success it consumes and returns the token so callers can use its position;
        /// ParseFunction uses the ')' stopPos. On failure, the offending token's text is appended
        /// to the message.
        /// </summary>
        private Token Expect(int type, string message)
        {
            Token token = Current;
            if (token.type != type)
                throw new ParseException(token, message + ": '" + token.data + "'");
            _index++;
            return token;
        }

        /// <summary>
        /// Each binary level loops instead of recursing on the right, which makes operators
        /// left-associative: 'a OR b OR c' becomes (a OR b) OR c.
        /// </summary>
        private Node ParseOr()
        {
            Node left = ParseAnd();
            while (IsOperator("OR"))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseAnd());
            }
            return left;
        }

        private Node ParseAnd()
        {
            Node left = ParseNot();
            while (IsOperator("AND"))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseNot());
            }
            return left;
        }

        /// <summary>
        /// NOT recurses into itself, so 'NOT NOT a' works. It sits above comparison, so 'NOT a = b'
        /// means NOT (a = b).
        /// </summary>
        private Node ParseNot()
        {
            if (IsOperator("NOT"))
            {
                Token op = _tokens[_index++];
                return new UnaryOperatorNode(op, ParseNot());
            }
            return ParseCompare();
        }

        /// <summary>
        /// Comparisons also chain left to right: 'a &lt; b &lt; c' compares the logical result of a
        /// &lt; b with c.
        /// </summary>
        private Node ParseCompare()
        {
            Node left = ParseConcat();
            while (IsOperator("=", "<>", "<", "<=", ">", ">="))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseConcat());
            }
            return left;
        }

        /// <summary>
        /// Concatenation binds more loosely than arithmetic, so '1 + 2 &amp; 3' concatenates the
        /// sum 3 with 3.
        /// </summary>
        private Node ParseConcat()
        {
            Node left = ParseAdditive();
            while (IsOperator("&"))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseAdditive());
            }
            return left;
        }

        private Node ParseAdditive()
        {
            Node left = ParseMultiplicative();
            while (IsOperator("+", "-"))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseMultiplicative());
            }
            return left;
        }

        private Node ParseMultiplicative()
        {
            Node left = ParseUnary();
            while (IsOperator("*", "/", "%"))
            {
                Token op = _tokens[_index++];
                left = new BinaryOperatorNode(op, left, ParseUnary());
            }
            return left;
        }

        /// <summary>
        /// Sign sits below multiplication, so '-2 * 3' is (-2) * 3. It also recurses, so '--2' is
        /// accepted.
        /// </summary>
        private Node ParseUnary()
        {
            if (IsOperator("-", "+"))
            {
                Token op = _tokens[_index++];
                return new UnaryOperatorNode(op, ParseUnary());
            }
            return ParsePrimary();
        }

        private Node ParsePrimary()
        {
            // Any '$' name directly after a primary is handed to processAsDynamicData with that
            // primary as previousNode. That call throws if no substitute parser accepts it, so the
            // loop ends at a non-'$' token or with an exception.
            Node node = ParsePrimaryCore();
            // 名称后单独的 $ 交给子解析器（如取前一数据项所引用枚举的含义）
            while (Current.type == Token.IDENTIFIER && Current.data == "$")
                node = processAsDynamicData(Current.data, node);
            return node;
        }

        private Node ParsePrimaryCore()
        {
            Token token = Current;
            switch (token.type)
            {
                case Token.NUMBER:
                    _index++;
                    return new StaticDataNode(token, ParseNumber(token));
                case Token.STRING:
                    _index++;
                    return new StaticDataNode(token, new StringData(token.data));
                case Token.LEFT_PAREN:
                    {
                        _index++;
                        // Parentheses create no node of their own; the inner tree is returned
                        // directly and only regroups precedence.
                        Node inner = ParseOr();
                        Expect(Token.RIGHT_PAREN, "缺少')'");
                        return inner;
                    }
                case Token.BRACKETED:
                    // Bracketed names are never literals or function names: '[TRUE]' is looked up
                    // as data.
                    return processAsDynamicData(token.data, null);
                case Token.IDENTIFIER:
                    // The name is skipped so that ParseFunction's Expect finds the '('. Reading
                    // _index + 1 is in range because END always follows any IDENTIFIER.
                    if (_tokens[_index + 1].type == Token.LEFT_PAREN)
                    {
                        _index++;
                        return ParseFunction(token);
                    }
                    // TRUE, FALSE and NULL match in any case, but only when not followed by
                    // '.name', so 'true.x' is still read as a group and an item.
                    if (!IsQualifiedName(_index))
                    {
                        switch (token.data.ToUpperInvariant())
                        {
                            case "TRUE": _index++; return new StaticDataNode(token, BoolData.TRUE);
                            case "FALSE": _index++; return new StaticDataNode(token, BoolData.FALSE);
                            case "NULL": _index++; return new StaticDataNode(token, ObjectData.NULL);
                        }
                    }
                    return processAsDynamicData(token.data, null);
                case Token.END:
                    throw new ParseException(token, "表达式不完整");
                default:
                    throw new ParseException(token, "不应出现'" + token.data + "'");
            }
        }

        /// <summary>位置 index 的名称后跟 .名称（分组.数据项）</summary>
        private bool IsQualifiedName(int index)
        {
            Token dot = _tokens[index + 1];
            if (dot.type != Token.OPERATOR || dot.data != ".")
                return false;
            // Reading index + 2 is in range because index + 1 is a '.' token here, not END, and
            // END is always the last token.
            int next = _tokens[index + 2].type;
            return next == Token.IDENTIFIER || next == Token.BRACKETED;
        }

        /// <summary>
        /// 把当前单元起的名称解析为数据节点：不带分组的名称先按注册顺序交给子解析器，
        /// 子解析器都不能识别时，由查找器按 分组.数据项 或 数据项 查找。
        /// prefix 是当前的名称，previousNode 是紧挨在前面的节点（没有时为 null）。
        /// </summary>
        public virtual Node processAsDynamicData(string prefix, Node previousNode)
        {
            Token token = Current;
            bool qualified = IsQualifiedName(_index);
            if (!qualified)
            {
                // Substitute parsers only see unqualified names. The first one that returns a node
                // wins, and later ones are not asked.
                foreach (LocalParser parser in _substituteParsers)
                {
                    // Each attempt gets a fresh TokenList at the same position over the shared
                    // token list, so a parser that declines leaves no movement behind.
                    TokenList tokenList = new TokenList(_tokens, _index);
                    Node node = parser.parseNext(this, tokenList, prefix, previousNode);
                    if (node != null)
                    {
                        // The substitute parser leaves its TokenList on the last token it
                        // consumed, so the cursor resumes just after that token.
                        _index = tokenList.CurIndex + 1;
                        if (node.Token == null)
                            node.Token = token;
                        return node;
                    }
                }
            }
            // A name that follows a previous node is only handled by substitute parsers; data
            // lookup is not tried for it.
            if (previousNode != null)
                throw new ParseException(token, "无法识别的名称<" + token.data + ">");
            _index++;
            if (qualified)
            {
                // This skips the '.' and reads the item name. The combined token spans from the
                // group's start to the item's end, so errors point at the full 'group.item'.
                _index++;
                Token item = _tokens[_index++];
                Token whole = new Token(Token.IDENTIFIER, token.data + "." + item.data, token.startPos, item.stopPos);
                return FindData(whole, token.data, item.data);
            }
            // Unqualified names are looked up with a null group.
            return FindData(token, null, prefix);
        }

        private static AbstractData ParseNumber(Token token)
        {
            int i;
            // NumberStyles.None accepts only plain digits, so '12' becomes IntData. Values such as
            // '1.5', '2e3' or '3000000000' (beyond int range) fall through to double parsing.
            if (int.TryParse(token.data, NumberStyles.None, CultureInfo.InvariantCulture, out i))
                return new IntData(i);
            return new FloatData(double.Parse(token.data, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private Node FindData(Token token, string groupName, string itemName)
        {
            DynamicDataNode node = findDynamicData(0, groupName, itemName);
            if (node == null)
                throw new ParseException(token, "无法识别的名称<" + token.data + ">");
            // A token already set on the node is kept. Otherwise the name token is attached, so
            // errors raised on the node, as in parseCalcExpression, carry the name's position.
            if (node.Token == null)
                node.Token = token;
            return node;
        }

        private Node ParseFunction(Token nameToken)
        {
            // The function is resolved before its arguments are read, so an unknown name fails at
            // the name even if the argument list is also broken.
            Function function = Syntax.findFunction(nameToken.data);
            if (function == null)
                throw new ParseException(nameToken, "未定义的函数<" + nameToken.data + ">");
            Expect(Token.LEFT_PAREN, "缺少'('");
            NodeList parameters = new NodeList();
            // The function stays on FunctionStack while its arguments are parsed. The finally
            // block pops it even when an argument throws, which keeps pushes and pops paired for
            // nested calls.
            FunctionStack.Push(function);
            try
            {
                // 'f()' gives no arguments, 'f(,1)' gives Omitted then 1, and 'f(1,)' gives 1 then
                // Omitted.
                if (Current.type != Token.RIGHT_PAREN)
                {
                    while (true)
                    {
                        if (Current.type == Token.COMMA || Current.type == Token.RIGHT_PAREN)
                            parameters.Add(VoidNode.Omitted);
                        else
                            parameters.Add(ParseOr());
                        if (Current.type != Token.COMMA)
                            break;
                        _index++;
                    }
                }
            }
            finally
            {
                FunctionStack.Pop();
            }
            Token close = Expect(Token.RIGHT_PAREN, "函数" + function.Name + "的参数缺少')'");
            // The call's token spans from the name to the closing ')', so errors about the call
            // point at the whole call.
            Token whole = new Token(Token.IDENTIFIER, nameToken.data, nameToken.startPos, close.stopPos);
            CheckParameters(whole, function, parameters);
            return createFunctionNode(whole, function, parameters);
        }

        /// <summary>
        /// 检查参数个数；末尾省略的参数补为 VoidNode.Omitted（与中间省略的参数相同），
        /// 由函数按其缺省值处理。
        /// </summary>
        private static void CheckParameters(Token token, Function function, NodeList parameters)
        {
            // Take a function with ParameterCount 3 and RequiredParameterCount 1. Called as f(1),
            // it gets [1, Omitted, Omitted]; f() fails the minimum, and f(1,2,3,4) fails the
            // maximum unless IsInfiniteParameter is set.
            int total = function.ParameterCount;
            if (parameters.Count < function.RequiredParameterCount)
                throw new ParseException(token, "函数" + function.Name + "至少需要" + function.RequiredParameterCount + "个参数");
            if (parameters.Count > total && !function.IsInfiniteParameter)
                throw new ParseException(token, "函数" + function.Name + "最多只有" + total + "个参数");
            // Padding only fills up to ParameterCount. Lists already at or beyond that length,
            // including the extra arguments of an open-ended function, are left unchanged.
            for (int i = 0; i < total; i++)
            {
                if (i >= parameters.Count)
                    parameters.Add(VoidNode.Omitted);
            }
        }
    }
}
