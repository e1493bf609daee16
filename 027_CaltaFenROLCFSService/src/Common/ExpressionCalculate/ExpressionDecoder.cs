/*
 * Converts an infix formula string into a tree of OperateNode objects, using an operator stack and
 * an output stack in the manner of the shunting-yard algorithm. Numbers, bracketed params, + - *
 * /, unary minus, parentheses and functions with comma-separated arguments are supported. The
 * output stack is then replayed in postfix order, and each operator pops as many operands as its
 * calculator's NumCount allows. Calculators come from the injected factory, so evaluation depends
 * on which calculators that factory offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.CFS.Service.Common.ExpressionCalculate
{
    public class ExpressionDecoder
    {
        private ICalculatorFactory _calculatorFactory;

        public ExpressionDecoder(ICalculatorFactory calculatorFactory)
        {
            _calculatorFactory = calculatorFactory;
        }

        /// <summary>
        /// Only the first character is inspected. "(" is 10, "~" is 5, "*" and "/" are 2, "+" and
        /// "-" are 1, and any other first character (function names, "[" params) is 8.
        /// </summary>
        private int getPriority(string ope)
        {
            switch (ope[0])
            {
                case '(':
                    return 10;
                case '~':
                    return 5;
                case '*':
                case '/':
                    return 2;
                case '+':
                case '-':
                    return 1;
                default:
                    return 8;
            }
        }

        public OperateNode Decode(string expression)
        {
            // Spaces are removed first, so "1 + 2" decodes like "1+2". The positions in error
            // messages refer to the text without spaces.
            string expr = expression.Replace(" ", "");

            // opeStack holds pending operators, "(" markers, functions and params. numStack
            // collects nodes in postfix order.
            Stack<OperateNode> opeStack = new Stack<OperateNode>();
            Stack<OperateNode> numStack = new Stack<OperateNode>();

            List<char> chars = expr.ToList();

            var index = 0; //索引
            OperateNode pre;
            // True wherever a "-" must be unary: at the start, after "(", after an operator and
            // after a function's opening bracket.
            bool isFirstNode = true;
            var currentChar = ' ';
            while (index < chars.Count)
            {
                currentChar = chars[index];

                if (currentChar == ',')
                {
                    // A comma closes one function argument by moving pending operators to the
                    // output until the function node is on top.
                    while (opeStack.Peek().NodeType != NodeType.Formula)
                    {
                        OperateNode node = opeStack.Pop();
                        numStack.Push(node);
                        if (opeStack.Count == 0)
                        {
                            throw new Exception("位置" + index + "上的逗号找不到对应的函数！");
                        }
                    }
                    index++;
                    isFirstNode = false;
                }
                else if (currentChar == '(') //左括号
                {
                    int nextIndex = index + 1;
                    if (nextIndex >= chars.Count)
                    {
                        throw new Exception("请输入正确的公式");
                    }
                    if (chars[nextIndex] == ')')
                    {
                        throw new Exception("请输入正确的公式");
                    }
                    var nextChar = chars[nextIndex];

                    // This only checks that some ")" appears later; it does not count nesting.
                    while (nextChar != ')')
                    {
                        nextIndex++;
                        if (nextIndex >= chars.Count)
                        {
                            throw new Exception("括号匹配不正确");
                        }
                        nextChar = chars[nextIndex];
                    }

                    // The "(" marker has NodeType None and priority 10. Operators pushed after it
                    // never pop it, so it acts as a floor until the matching ")".
                    opeStack.Push(new OperateNode(_calculatorFactory, currentChar + ""));
                    index = index + 1;
                    isFirstNode = true;
                }
                else if (currentChar == ')') //右括号
                {
                    OperateNode node = opeStack.Pop();

                    // Moves operators to the output until the "(" marker or a function node is
                    // reached. If neither exists, the stack runs out and this throws.
                    while (node.Operation != "(" && node.NodeType != NodeType.Formula)
                    {
                        numStack.Push(node);

                        if (opeStack.Count == 0)
                        {
                            throw new Exception("位置" + index + "上的右括号前面找不到对应的做左括号！");
                        }
                        node = opeStack.Pop();
                    }
                    //获取函数
                    if(node.NodeType==NodeType.Formula)
                    {
                        numStack.Push(node);
                    }
                    index = index + 1;
                    isFirstNode = false;
                }
                else if (currentChar == '-' || currentChar == '+' || currentChar == '*' || currentChar == '/')
                {
                    if (currentChar == '-')
                    {
                        if (isFirstNode)
                        {
                            // A unary minus becomes "~", which NotCaculator evaluates with one
                            // operand. For example, "-3" gives -3.
                            currentChar = '~';
                        }
                    }
                    string newcd = currentChar + "";
                    if (currentChar == '-' && (index < chars.Count - 1) && chars[index + 1] == '-')
                    {
                        // "--" becomes the two-character operation "-~", and both characters are
                        // consumed. For example, "5--3" gives 5-(-1*3)=8.
                        newcd = newcd + "~";//处理负负数的情况   
                    }


                    // An operator that binds tighter than the top is pushed directly. For example,
                    // in "1+2*3" the "*" lands on top of "+".
                    if (opeStack.Count > 0 && getPriority(opeStack.Peek().Operation) < getPriority(currentChar + ""))
                    {
                        opeStack.Push(new OperateNode(_calculatorFactory, newcd, NodeType.Operation));
                    }
                    else
                    {
                        // Otherwise, pending operators with equal or higher priority move to the
                        // output first, which gives left-to-right order for "-" and "/". The loop
                        // stops at a "(" marker or a function node.
                        while (opeStack.Count > 0 && getPriority(opeStack.Peek().Operation) >= getPriority(currentChar + "") && (opeStack.Peek().Operation != "(" && opeStack.Peek().NodeType != NodeType.Formula))
                        {
                            pre = opeStack.Pop();
                            numStack.Push(pre);
                        }
                        opeStack.Push(new OperateNode(_calculatorFactory, newcd, NodeType.Operation));
                    }

                    index = index + newcd.Length;
                    isFirstNode = true;
                }
                else if (currentChar == '[') //参数
                {
                    int nextIndex = index + 1;
                    var nextChar = chars[nextIndex];

                    while (nextChar != ']')
                    {
                        nextIndex++;
                        if (nextIndex >= chars.Count)
                        {
                            throw new Exception("表达式不完整，位置" + index + "处的'['没有找到结束符号']'");
                        }
                        nextChar = chars[nextIndex];
                        // A "]" directly followed by "[" is rejected, so two params must be
                        // separated by an operator.
                        if (nextChar == ']')
                        {
                            int _nextIndex = nextIndex + 1;

                            if (_nextIndex >= chars.Count)
                            {
                                break;
                            }
                            else if (chars[_nextIndex] == '[')
                            {
                                throw new Exception("请输入正确的公式");
                            }
                        }
                    }

                    // The param text keeps its brackets. For example, "[2.5]" is stored as is, and
                    // ParamCaculator strips the brackets.
                    string param = expr.Substring(index, nextIndex - index + 1);
                    // Params go onto the operator stack with priority 8, so the next operator,
                    // ")", comma or the end of input moves them to the output.
                    opeStack.Push(new OperateNode(_calculatorFactory, param, NodeType.Param));
                    index = nextIndex + 1;
                    isFirstNode = false;
                }
                else if (currentChar >= '0' && currentChar <= '9') //数字
                {
                    // Scanning starts at the current digit and takes digits and "." until another
                    // character such as an operator, "," or ")".
                    int nextIndex = index;
                    var nextChar = chars[nextIndex];
                    while ((nextChar >= '0' && currentChar <= '9') || nextChar == '.')
                    {
                        nextIndex++;
                        if (nextIndex >= chars.Count)
                        {
                            break;
                        }
                        nextChar = chars[nextIndex];
                    }
                    string num = expr.Substring(index, nextIndex - index);
                    numStack.Push(new OperateNode(_calculatorFactory, num, NodeType.Number));
                    index = nextIndex;
                    isFirstNode = false;
                }
                #region 特殊函数
                else
                {
                    int nextIndex = index + 1;
                    if (nextIndex >= chars.Count)
                    {
                        // A lone non-digit character at the very end ends decoding without being
                        // added.
                        break;    
                    }
                    var nextChar = chars[nextIndex];
                    while (nextChar != '(')
                    {
                        nextIndex++;
                        if (nextIndex >= chars.Count)
                        {
                            throw new Exception("表达式不完整，位置" + index + "处的'" + expr.Substring(index, nextIndex - index) + "'没有找到结束符号')'");
                        }
                        nextChar = chars[nextIndex];
                    }

                    // The function name is the text before "(". That "(" is consumed here, so the
                    // next ")" at this level closes the function, not a bracket marker.
                    string fun = expr.Substring(index, nextIndex - index);
                    if (opeStack.Count > 0 && getPriority(opeStack.Peek().Operation) < getPriority(fun))
                    {
                        opeStack.Push(new OperateNode(_calculatorFactory, fun, NodeType.Formula));
                    }
                    else
                    {
                        //和ope一样的操作，左侧的先操作掉
                        if (opeStack.Count > 0 && opeStack.Peek().Operation != "(" && opeStack.Peek().NodeType != NodeType.Formula)
                        {
                            numStack.Push(opeStack.Pop());
                        }
                        opeStack.Push(new OperateNode(_calculatorFactory, fun, NodeType.Formula));
                    }

                    index = nextIndex + 1;
                    isFirstNode = true;
                }
                #endregion
            }

            // 数字还剩下几个
            while (opeStack.Count > 0)
            {
                OperateNode node = opeStack.Pop();
                if (node.Operation == "(" || node.NodeType == NodeType.Formula)
                {
                    throw new Exception("公式或者左括号没有找到匹配右括号");
                }
                numStack.Push(node);
            }

            // 颠倒顺序
            Stack<OperateNode> turnStack = new Stack<OperateNode>();
            while (numStack.Count > 0)
            {
                turnStack.Push(numStack.Pop());
            }

            Stack<OperateNode> root = new Stack<OperateNode>();

            while (turnStack.Count > 0)
            {
                OperateNode node = turnStack.Pop();
                if (node.NodeType == NodeType.Number || node.NodeType == NodeType.Param)
                {
                    root.Push(node);
                }
                else if (node.NodeType == NodeType.None)
                {
                    //括号
                }
                else
                {
                    // An operator takes operands from the top until NumCount is reached. The first
                    // one popped is the operand written last, and it becomes LeftNode. For
                    // example, 3 becomes "*"'s LeftNode and 2 its RightNode.
                    while (node.CanAddNode())
                    {
                        node.AddNode(root.Pop());
                    }

                    root.Push(node);
                }
            }
            // For a well-formed expression, the single remaining node is the root of the tree.
            return root.Pop();
        }
    }
}
