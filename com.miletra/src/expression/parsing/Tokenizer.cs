/*
 * Scans the text left to right with a single position _pos, skipping whitespace before each token
 * and choosing the token kind from its first character. Tokenize keeps calling Next until it has
 * appended exactly one END token, whose start is the text length, and Parser relies on that final
 * END for its lookahead. Errors are raised as ParseException with a token covering the offending
 * characters, so the position in the message is a character offset into the text.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.token;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 把表达式文本切分为词法单元。名称可由字母（含汉字）、数字、下划线组成；
    /// 字符串用双引号或单引号括起，连写两个引号表示引号本身；[名称] 与 ［名称］ 括起任意名称。
    /// 运算符名称（AND OR NOT）及 == != &amp;&amp; || ! 在此规范为 AND OR NOT = &lt;&gt;。
    /// </summary>
    public class Tokenizer
    {
        private readonly string _text;
        private int _pos;

        public Tokenizer(string text)
        {
            // Null text is treated as empty and yields only END.
            _text = text ?? string.Empty;
        }

        public static List<Token> Tokenize(string text)
        {
            Tokenizer tokenizer = new Tokenizer(text);
            List<Token> tokens = new List<Token>();
            Token token;
            do
            {
                token = tokenizer.Next();
                tokens.Add(token);
            } while (token.type != Token.END);
            return tokens;
        }

        private static bool IsNameChar(char c)
        {
            // '$', '@' and '#' count as name characters, so a lone '$' becomes an IDENTIFIER,
            // which Parser checks for after a primary.
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '@' || c == '#';
        }

        public Token Next()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
            int start = _pos;
            if (_pos >= _text.Length)
                return new Token(Token.END, string.Empty, start, start);

            char c = _text[_pos];
            // A leading '.' starts a number only when a digit follows. '.5' is a number, while a
            // '.' between names becomes an OPERATOR token.
            if (char.IsDigit(c) || (c == '.' && _pos + 1 < _text.Length && char.IsDigit(_text[_pos + 1])))
                return ReadNumber(start);
            if (c == '"' || c == '\'')
                return ReadString(start, c);
            // Brackets must match in kind: '[' closes only with ']', and '［' only with '］'.
            if (c == '[' || c == '［')
                return ReadBracketed(start, c == '[' ? ']' : '］');
            if (IsNameChar(c))
            {
                while (_pos < _text.Length && IsNameChar(_text[_pos]))
                    _pos++;
                string name = _text.Substring(start, _pos - start);
                string upper = name.ToUpperInvariant();
                // Keywords are recognised in any case and stored in upper case, so 'and' and 'And'
                // both become AND. Other names keep their original spelling.
                if (upper == "AND" || upper == "OR" || upper == "NOT")
                    return new Token(Token.OPERATOR, upper, start, _pos);
                return new Token(Token.IDENTIFIER, name, start, _pos);
            }

            // The position moves past the character before the switch, so each single-character
            // token stops one past it. Peek may advance it further for two-character operators.
            _pos++;
            switch (c)
            {
                case '(': return new Token(Token.LEFT_PAREN, "(", start, _pos);
                case ')': return new Token(Token.RIGHT_PAREN, ")", start, _pos);
                case ',': return new Token(Token.COMMA, ",", start, _pos);
                case ';': return new Token(Token.SEMICOLON, ";", start, _pos);
                case '+':
                case '-':
                case '*':
                case '/':
                case '%':
                case '.':
                    return new Token(Token.OPERATOR, c.ToString(), start, _pos);
                case '&':
                    // '&&' becomes AND, while a single '&' stays the concatenation operator.
                    if (Peek('&')) return Op("AND", start);
                    return new Token(Token.OPERATOR, "&", start, _pos);
                case '|':
                    if (Peek('|')) return Op("OR", start);
                    // A single '|' is not an operator; break leads to the error below.
                    break;
                case '=':
                    // A second '=' is swallowed, so '==' and '=' give the same token.
                    Peek('=');
                    return new Token(Token.OPERATOR, "=", start, _pos);
                case '!':
                    if (Peek('=')) return Op("<>", start);
                    // '!=' becomes '<>', and a lone '!' becomes NOT.
                    return new Token(Token.OPERATOR, "NOT", start, _pos);
                case '<':
                    if (Peek('=')) return Op("<=", start);
                    // '<=' and '<>' are both tried before falling back to a plain '<'.
                    if (Peek('>')) return Op("<>", start);
                    return new Token(Token.OPERATOR, "<", start, _pos);
                case '>':
                    if (Peek('=')) return Op(">=", start);
                    return new Token(Token.OPERATOR, ">", start, _pos);
            }
            throw new ParseException(new Token(Token.OPERATOR, c.ToString(), start, _pos), "无法识别的字符'" + c + "'");
        }

        /// <summary>
        /// The character is consumed only when it matches; on a mismatch _pos is unchanged.
        /// </summary>
        private bool Peek(char c)
        {
            if (_pos < _text.Length && _text[_pos] == c)
            {
                _pos++;
                return true;
            }
            return false;
        }

        private Token Op(string op, int start)
        {
            return new Token(Token.OPERATOR, op, start, _pos);
        }

        /// <summary>
        /// '2.5E+3' is read whole. In '1e' or '1e+' the exponent has no digits, so _pos returns to
        /// the 'e', the token is '1', and 'e' is then read as a name.
        /// </summary>
        private Token ReadNumber(int start)
        {
            while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                _pos++;
            if (_pos < _text.Length && _text[_pos] == '.')
            {
                _pos++;
                while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                    _pos++;
            }
            if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
            {
                int save = _pos++;
                if (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-'))
                    _pos++;
                if (_pos < _text.Length && char.IsDigit(_text[_pos]))
                {
                    while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                        _pos++;
                }
                else
                {
                    _pos = save;
                }
            }
            return new Token(Token.NUMBER, _text.Substring(start, _pos - start), start, _pos);
        }

        private Token ReadString(int start, char quote)
        {
            StringBuilder sb = new StringBuilder();
            // This skips the opening quote, while the token's start still points at it.
            _pos++;
            while (true)
            {
                if (_pos >= _text.Length)
                    throw new ParseException(new Token(Token.STRING, sb.ToString(), start, _pos), "字符串没有结束");
                char c = _text[_pos++];
                if (c == quote)
                {
                    // A doubled quote stands for one quote character, so 'it''s' reads as it's.
                    // The other quote kind needs no doubling inside, so "it's" also works.
                    if (_pos < _text.Length && _text[_pos] == quote)
                    {
                        sb.Append(quote);
                        _pos++;
                        continue;
                    }
                    break;
                }
                sb.Append(c);
            }
            return new Token(Token.STRING, sb.ToString(), start, _pos);
        }

        private Token ReadBracketed(int start, char close)
        {
            // _pos still points at the opening bracket here, so the search starts just after it.
            // The first closing bracket ends the name, with no nesting or escaping.
            int end = _text.IndexOf(close, _pos + 1);
            if (end < 0)
                throw new ParseException(new Token(Token.BRACKETED, _text.Substring(start), start, _text.Length), "缺少'" + close + "'");
            // Inner spaces are kept but the ends are trimmed, so '[ unit price ]' gives 'unit
            // price'.
            string name = _text.Substring(start + 1, end - start - 1).Trim();
            _pos = end + 1;
            return new Token(Token.BRACKETED, name, start, _pos);
        }
    }
}
