/*
 * Describes one lexical token of an expression: its kind as one of the integer codes below, its
 * text, and the half-open span [startPos, stopPos) it covers in the source. The name-only
 * constructors chain into the four-argument one and derive stopPos from the text length.
 * retrieveData reads the covered text back out of an expression when that span fits it.
 */
using System;

namespace com.miletra.expression.token
{
    /// <summary>
    /// 词法单元：类别、原文以及它在表达式文本中的起止位置（stopPos 不含）。
    /// </summary>
    [Serializable]
    public class Token
    {
        public const int END = 0;
        public const int NUMBER = 1;
        public const int STRING = 2;
        public const int IDENTIFIER = 3;
        public const int OPERATOR = 4;
        public const int LEFT_PAREN = 5;
        public const int RIGHT_PAREN = 6;
        public const int COMMA = 7;
        public const int SEMICOLON = 8;
        /// <summary>方括号括起的名称，如 [指标] 或 ［参数］</summary>
        public const int BRACKETED = 9;

        public int type;
        public string data;
        public int startPos;
        public int stopPos;

        /// <summary>不在表达式文本中的名称单元（如程序生成的节点）</summary>
        public Token(string data)
            : this(data, 0)
        {
        }

        /// <summary>表达式文本 startPos 处的名称单元</summary>
        public Token(string data, int startPos)
            : this(IDENTIFIER, data, startPos, startPos + (data == null ? 0 : data.Length))
        {
        }

        public Token(int type, string data, int startPos, int stopPos)
        {
            this.type = type;
            this.data = data;
            this.startPos = startPos;
            this.stopPos = stopPos;
        }

        /// <summary>
        /// 从原表达式中取出本单元覆盖的文本
        /// </summary>
        public string retrieveData(string expression)
        {
            // If the span does not fit the given expression, the stored text is returned instead.
            // For example, startPos 2 and stopPos 5 on "a+bcd" return Substring(2, 3), which is
            // "bcd".
            if (expression == null || startPos < 0 || stopPos > expression.Length || stopPos < startPos)
                return data;
            return expression.Substring(startPos, stopPos - startPos);
        }

        public override string ToString()
        {
            return data;
        }
    }
}
