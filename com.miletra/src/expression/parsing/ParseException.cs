/*
 * Carries a syntax error from tokenizing or parsing. When a token is given, its start position is
 * appended to the message and kept in Position; otherwise Position stays -1.
 */
using System;
using com.miletra.expression.token;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 表达式语法错误，Position 是出错处在表达式中的位置（未知时为 -1）。
    /// </summary>
    [Serializable]
    public class ParseException : ExpressionException
    {
        public ParseException(string message)
            : base(message)
        {
            Position = -1;
        }

        public ParseException(Token token, string message)
            : base(token == null ? message : message + "(位置" + token.startPos + ")")
        {
            Token = token;
            Position = token == null ? -1 : token.startPos;
        }

        public Token Token { get; private set; }

        public int Position { get; private set; }
    }
}
