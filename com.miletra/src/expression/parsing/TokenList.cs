/*
 * Gives substitute parsers a movable view of the parser's token list. It stores the list it is
 * given without copying it and keeps its own cursor, and Parser reads CurIndex afterwards to
 * continue after the last consumed token. GetNextNonSpace looks ahead by moving only an index held
 * by the caller, and RestoreCurrent commits that index.
 */
using System.Collections.Generic;
using com.miletra.expression.token;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 解析中的词法单元序列及当前位置，交给子解析器向前查看、读取单元。
    /// 分词时已略去空白，所以“跳过空白”的移动就是移到相邻的单元；序列以 END 单元结束。
    /// </summary>
    public class TokenList
    {
        private readonly IList<Token> _tokens;
        private int _current;

        public TokenList(IList<Token> tokens, int current)
        {
            _tokens = tokens;
            _current = current;
        }

        /// <summary>当前单元的位置</summary>
        public int CurIndex
        {
            get { return _current; }
        }

        /// <summary>当前单元</summary>
        public Token Current
        {
            get { return _tokens[_current]; }
        }

        /// <summary>下一个单元的文字，已到结尾时为 null</summary>
        public string NextNonSpace
        {
            get { return DataAt(_current + 1); }
        }

        /// <summary>前一个单元的文字，当前单元是第一个时为 null</summary>
        public string PreviousNonSpace
        {
            get { return DataAt(_current - 1); }
        }

        /// <summary>移到下一个单元（不越过结尾）</summary>
        public void moveNextAndSkipSpaces()
        {
            // Movement stops on the last token, which is END, so repeated moves cannot run past
            // the end.
            if (_current < _tokens.Count - 1)
                _current++;
        }

        /// <summary>退回前一个单元</summary>
        public void movePreviousAndSkipSpaces()
        {
            if (_current > 0)
                _current--;
        }

        /// <summary>
        /// 只向前查看：index 移到下一个单元并返回它的文字，已到结尾时返回 null（index 不动）。
        /// 当前位置不变，确认后以 RestoreCurrent(index) 读过这些单元。
        /// </summary>
        public string GetNextNonSpace(ref int index)
        {
            // With tokens a, ., b, END and index at a, two calls return '.' and 'b' and leave
            // index at b. A third call returns null and index stays at b.
            string data = DataAt(index + 1);
            if (data != null)
                index++;
            return data;
        }

        /// <summary>把当前位置设为 index（如向前查看后确认读过的最后一个单元）</summary>
        public void RestoreCurrent(int index)
        {
            // Out-of-range values are ignored and leave the position unchanged.
            if (index >= 0 && index < _tokens.Count)
                _current = index;
        }

        private string DataAt(int index)
        {
            // END and positions outside the list both read as null, so callers need no separate
            // bounds check.
            if (index < 0 || index >= _tokens.Count || _tokens[index].type == Token.END)
                return null;
            return _tokens[index].data;
        }
    }
}
