/*
 * Checks whether a concrete formula fits a wildcard formula and, if it does, recovers the row and
 * column numbers that the '*' placeholders stand for. TryGetWildCardValue removes spaces and
 * splits both formulas with IsWildFormula into bracket references (BracketPart, each with a row
 * and a column RowColStr) and the text outside the brackets. It requires that outer text and the
 * bracket count to agree, then pairs the brackets by position through TryMatchBracket, which
 * builds up one row and one column across all pairs. The result comes back as a "row,col" string,
 * and GetFmlInNb takes such a string and trims a '{...}' section from what it builds. Each
 * TryGetWildCardValue call rebuilds the _notMatch message, and the helpers read it during that
 * call, so this instance state is shared between calls.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer.ErrorExplain
{
    public class ErrorExplainTrans
    {
        /// <summary>
        /// Sentinel (int.MinValue) written to the out value before a regex lookup, so a failed
        /// Try... call leaves this here rather than a real row or column.
        /// </summary>
        private const int InvalidValue = -2147483648; 

        #region 字段

        //[内部，内部， * ]，[* ,*，内部]， [*,内部，内部],[内部，内部, *]
        private static readonly Regex MatchBracket = new Regex(@"\[(\d*|\*)\,(\d*|\*)\]|\[\*\]|\[\d+\]");

        /// <summary>
        /// Captures the column digits of a row-wildcard reference: "[*,4]" yields "4". The
        /// lookbehind and lookahead keep the brackets and star out of the value.
        /// </summary>
        private static readonly Regex GetColValueInRowWildFml = new Regex(@"(?<=\[\*,)\d+(?=\])");

        /// <summary>
        /// Captures the row digits of "[3,*]". The next regex does the same for the single-index
        /// form "[3]", which TryGetRowValueInWildFml tries second.
        /// </summary>
        private static readonly Regex GetRowValueInColWildFml = new Regex(@"(?<=\[)\d+(?=,\*\])");
        private static readonly Regex GetRowValueInColWildFmlWithoutStar = new Regex(@"(?<=\[)\d+(?=\])");

        //两种情况"=SUM([3,4] )*140 --" 和 "=SUM(['其他公式类别⑤-1']![3,4] )*140"
        private static readonly Regex GetColValueInNotWildFml = new Regex(@"(?<=\[\d+,)\d+(?=\])");

        /// <summary>
        /// Captures the row of a fully numeric reference: "[3,4]" yields "3". "[3,*]" gives no
        /// match because the lookahead needs digits after the comma.
        /// </summary>
        private static readonly Regex GetRowValueInNotWildFml = new Regex(@"(?<=\[)\d+(?=,\d+\])");

        /// <summary>
        /// The two both-axes wildcard forms: "[*,*]" and the single "[*]".
        /// </summary>
        private static readonly Regex BothWildFmlWithDoubleStar = new Regex(@"\[\*,\*]");
        private static readonly Regex BothWildFmlWithSingleStar = new Regex(@"\[\*\]");


        /// <summary>
        /// True when any of the five wildcard reference shapes appears anywhere in the string. A
        /// bare "[3]" counts as a wildcard here.
        /// </summary>
        private static readonly Regex IsWildFml = new Regex(@"(\[\d+\])|(\[\*,\d+\])|(\[\d+,\*\])|(\[\*\])|(\[\*,\*\])");

        #endregion


        #region 方法

        //增加替换[*]
        private static readonly Regex ReplaceBracket = new Regex(@"(\[\d+,\d+\])|(\[\d+\])|(\[\*,\d+\])|(\[\d+,\*\])|(\[\*\])|(\[\*,\*\])");

        private static readonly Regex MatchBracketInNotWildFml = new Regex(@"(\[\d+,\d+\])");

        /// <summary>
        /// Collects every reference text MatchBracket finds, in order: "=[1,2]+[*,3]" gives "[1,2]"
        /// and "[*,3]". The list is empty when there are none.
        /// </summary>
        private List<string> GetAllInfos(string fmlInfo)
        {
            List<string> result = new List<string>();
            MatchCollection collection = MatchBracket.Matches(fmlInfo);

            foreach (Match match in collection)
            {
                result.Add(match.Value);
            }

            return result;
        }

        private bool IsWildCardFml(string fmlStr)
        {
            return IsWildFml.IsMatch(fmlStr);
        }


        /// <summary>
        /// A row wildcard has '*' in the row slot and a number in the column, as in "[*,4]".
        /// </summary>
        private bool IsRowWildFml(string info)
        {
            return GetColValueInRowWildFml.IsMatch(info);
        }

        /// <summary>
        /// A column wildcard is "[3,*]" or the single-index "[3]".
        /// </summary>
        private bool IsColWildFml(string info)
        {
            return (GetRowValueInColWildFml.IsMatch(info)||GetRowValueInColWildFmlWithoutStar.IsMatch(info));
        }

        private bool IsBothWildCard(string info)
        {
            return BothWildFmlWithDoubleStar.IsMatch(info) || BothWildFmlWithSingleStar.IsMatch(info);
        }

        /// <summary>
        /// 获取不含通配符的公式中的行数.
        /// </summary>
        /// <param name="info">不含通配符的公式，例如= [1,2]*5 </param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool TryGetRowValueInNotWildFml(string info, out int value)
        {
            // Only the first match counts, so later references are ignored. A digit run too long
            // for int makes Convert.ToInt32 throw OverflowException.
            Match match = GetRowValueInNotWildFml.Match(info);
            value = InvalidValue;
            if (match == Match.Empty)
            {
                return false;
            }
            value = Convert.ToInt32(match.Value);
            return true;
        }

        //返回列号
        private bool TryGetColValueInNotWildFml(string info, out int value)
        {
            // Same as the row lookup, but takes the number after the comma: "[1,2]" gives 2.
            Match match = GetColValueInNotWildFml.Match(info);
            value = InvalidValue;
            if (match == Match.Empty)
            {
                return false;
            }
            value = Convert.ToInt32(match.Value);
            return true;
        }

        private bool TryGetRowValueInWildFml(string wildFmlPart, out int value)
        {
            //含有行通配符
            Match match = GetRowValueInColWildFml.Match(wildFmlPart);
            value = InvalidValue;
            if (match == Match.Empty)
            {
                // Falls back to the single-index form, so "[3]" also yields row 3.
                match = GetRowValueInColWildFmlWithoutStar.Match(wildFmlPart);
                if (match == Match.Empty)
                {
                    return false;
                }
            }
            value = Convert.ToInt32(match.Value);
            return true;
        }

        private bool TryGetColValueInWildFml(string wildFmlPart, out int value)
        {
            //含有行通配符
            Match match = GetColValueInRowWildFml.Match(wildFmlPart);
            value = InvalidValue;
            if (match == Match.Empty)
            {
                return false;
            }
            value = Convert.ToInt32(match.Value);
            return true;
        }

        /// <summary>
        /// Example: wildcard "=[*,3]+[*,4]" against "=[5,3]+[5,4]". Both leave "=+" outside the
        /// brackets. [*,3] is paired with [5,3] and [*,4] with [5,4], row 5 is found twice and no
        /// column is wildcarded, so the call returns true with "5,0". An axis that no bracket
        /// wildcards stays 0.
        /// </summary>
        public bool TryGetWildCardValue(string fmlStrT, string fmlDetailT, out string wildCardInfo, out string errorMsg)
        {
            // Set before any check, so every mismatch path, including those inside
            // TryMatchBracket, quotes the formulas as passed in, with spaces.
            _notMatch = "公式【" + fmlDetailT + "】与通配公式 " + fmlStrT + " 不匹配！";
            errorMsg = string.Empty;
            wildCardInfo = "0,0";

            List<BracketPart> bracketParts;
            string otherPart;
            // Spaces are removed so that "[3, 4]" and "[3,4]" compare equal.
            string fmlStr = fmlStrT.Replace(" ", string.Empty);
            string fmlDetail = fmlDetailT.Replace(" ", string.Empty);
            if (!IsWildFormula(fmlStr, out bracketParts, out otherPart))
            {
                errorMsg = fmlStrT + "不是通配公式！";
                return false;
            }

            List<BracketPart> noWildBracketParts;
            string otherPart1;
            // The return value is ignored because the concrete formula usually has no wildcard;
            // only its brackets and outer text are needed.
            IsWildFormula(fmlDetail, out noWildBracketParts, out otherPart1);

            if (otherPart != otherPart1)
            {
                //200{}转换后路径在{}中，导致在这里找不到。
                int idxOpen = otherPart.IndexOf("{");
                int idxClose = otherPart.IndexOf("}");
                // Only the first '{' through the first '}' is dropped from each side, and only
                // after the plain comparison has failed.
                if (idxOpen != -1)
                {
                    otherPart = otherPart.Remove(idxOpen, idxClose - idxOpen + 1);
                }
                idxOpen = otherPart1.IndexOf("{");
                idxClose = otherPart1.IndexOf("}");
                if (idxOpen != -1)
                {
                    otherPart1 = otherPart1.Remove(idxOpen, idxClose - idxOpen + 1);
                }
                if (otherPart != otherPart1)
                {
                    errorMsg = _notMatch;
                    return false;
                }
            }

            // Brackets are paired strictly by position, so both formulas need the same number of
            // them.
            if (bracketParts.Count != noWildBracketParts.Count)
            {
                errorMsg = _notMatch;
                return false;
            }

            int row = 0;
            int col = 0;
            // row and col carry across iterations, so every bracket must agree on the same
            // numbers.
            for (int i = 0; i < bracketParts.Count; i++)
            {
                if (!TryMatchBracket(bracketParts[i], noWildBracketParts[i], ref row, ref col, out errorMsg))
                {
                    return false;
                }
            }
            wildCardInfo = row + "," + col;
            return true;
        }

        /// <summary>
        /// The first argument comes from the wildcard formula and the second from the concrete one.
        /// A bracket with no wildcard must equal its partner in row, column and trailing text. For
        /// a wild bracket, r and c start at -1, meaning "not found on this axis". The checks below
        /// treat a row or col of 0 as not yet set, so the first value found is taken and later ones
        /// must repeat it.
        /// </summary>
        private bool TryMatchBracket(BracketPart bracketPart, BracketPart bracketPartWithWild, ref int row, ref int col, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (!bracketPart.IsWild)
            {
                if (bracketPart.EqualWhenNoWild(bracketPartWithWild))
                {
                    return true;
                }
                errorMsg = _notMatch;
                return false;
            }

            int r = -1;
            int c = -1;
            if (!bracketPart.TryGetWild(bracketPartWithWild, ref r, ref c, out errorMsg))
            {
                return false;
            }

            // Example: after [*,3] with [5,3], row is 5; a later [*,4] with [6,4] gives r 6 and
            // fails here.
            if (row != 0 && r != -1 && r != row)
            {
                //通配符匹配到的行号与原始公式中的匹配不到的行号
                errorMsg = string.Format("{0}原因：两次获取的行号不一致，{1}!={2}", _notMatch, row, r);
                return false;
            }

            if (col != 0 && c != -1 && c != col)
            {
                //通配符匹配到的列号与原始公式中的匹配不到的列号
                errorMsg = string.Format("{0}原因：两次获取的列号不一致，{1}!={2}", _notMatch, col, c);
                return false;
            }

            if (r != -1)
            {
                row = r;
            }
            if (c != -1)
            {
                col = c;
            }
            return true;
        }

        /// <summary>
        /// Copies every character outside brackets into otherPart and turns each '[' into a
        /// BracketPart. The BracketPart constructor moves i to that bracket's ']', so the loop's
        /// i++ resumes after it. Returns true if at least one bracket is wild. Example: "=[1,2]*5"
        /// gives one bracket and otherPart "=*5".
        /// </summary>
        bool IsWildFormula(string fml, out List<BracketPart> bracketParts, out string otherPart)
        {
            char[] temp = new char[fml.Length];
            int tempIndex = 0;
            bracketParts = new List<BracketPart>();
            bool wild = false;
            for (int i = 0; i < fml.Length; i++)
            {
                var ch = fml[i];
                if (ch == '[')
                {
                    BracketPart bracketPart = new BracketPart(fml, ref i);
                    if (bracketPart.IsWild)
                    {
                        wild = true;
                    }
                    bracketParts.Add(bracketPart);
                }
                else
                {
                    temp[tempIndex++] = fml[i];
                }
            }
            otherPart = new string(temp, 0, tempIndex);
            return wild;
        }

        private string _canntGetRowColValue;
        private string _canntGetRowColValueEx;
        /// <summary>
        /// Mismatch message built by TryGetWildCardValue and used by the helpers it reaches during
        /// that call.
        /// </summary>
        private string _notMatch;


        /// <summary>
        /// Row is checked before column, so a string with neither number reports the missing row.
        /// </summary>
        private bool TryGetBothValue(string needMatchFmlPart, out int row, out int col, out string errorMsg)
        {
            bool haveRow = TryGetRowValueInNotWildFml(needMatchFmlPart, out row);
            bool haveCol = TryGetColValueInNotWildFml(needMatchFmlPart, out col);

            if (!haveRow)
            {
                errorMsg = _notMatch + needMatchFmlPart + " 无法获取行号";
                //无法获取行列
                return false;
            }

            if (!haveCol)
            {
                errorMsg = _notMatch + needMatchFmlPart + " 无法获取列号";
                //无法获取行列
                return false;
            }
            errorMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// For a row wildcard, the column in wildFmlPart (4 from "[*,4]") must equal the column in
        /// the concrete part (4 from "[7,4]"), and the concrete row, 7, is returned. row stays
        /// InvalidValue on every failure.
        /// </summary>
        private bool TryGetRowValueByWildFml(string wildFmlPart, string needMatchedFmlPart, out int row, out string errorMsg)
        {
            int colInWildFml;
            int colInNotWildFml;
            bool haveColInWild = TryGetColValueInWildFml(wildFmlPart, out colInWildFml);
            bool haveColInNotWild = TryGetColValueInNotWildFml(needMatchedFmlPart, out colInNotWildFml);
            errorMsg = string.Empty;

            row = InvalidValue;

            if (!haveColInWild || !haveColInNotWild)
            {
                errorMsg = _canntGetRowColValueEx;
                return false;
            }

            if (colInWildFml != colInNotWildFml)
            {
                errorMsg = string.Format("{0}{1}--{2}，原因{3}!={4}", _notMatch, wildFmlPart, needMatchedFmlPart, colInWildFml, colInNotWildFml);
                return false;
            }

            bool haveRow = TryGetRowValueInNotWildFml(needMatchedFmlPart, out row);

            if (!haveRow)
            {
                errorMsg = _canntGetRowColValue + needMatchedFmlPart + " 无法获取列号";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirror of the row case: the row in "[7,*]" or "[7]" must equal the row in "[7,4]", and 4
        /// comes back as the column.
        /// </summary>
        private bool TryGetColValueByWildFml(string wildFmlPart, string needMatchedFmlPart, out int col, out string errorMsg)
        {
            col = InvalidValue;
            errorMsg = string.Empty;
            int rowInWildFml;
            int rowInNotWildFml;
            bool haveRowInWild = TryGetRowValueInWildFml(wildFmlPart, out rowInWildFml);
            bool haveRowInNotWild = TryGetRowValueInNotWildFml(needMatchedFmlPart, out rowInNotWildFml);
            if (!haveRowInWild || !haveRowInNotWild)
            {
                errorMsg = _canntGetRowColValueEx;
                return false;
            }

            if (rowInWildFml != rowInNotWildFml)
            {
                errorMsg = string.Format("{0}{1}--{2}，原因{3}!={4}", _notMatch, wildFmlPart, needMatchedFmlPart, rowInWildFml, rowInNotWildFml);
                return false;
            }

            bool haveCol = TryGetColValueInNotWildFml(needMatchedFmlPart, out col);
            if (!haveCol)
            {
                errorMsg = _canntGetRowColValue + needMatchedFmlPart + " 无法获取列号";
                return false;
            }
            return true;
        }
        #endregion


        #region 数据结构

        

        /// <summary>
        /// One reference between '[' and ']': a row part, a column part and, after a second comma
        /// or an opening quote, free text kept in OtherPart. It is wild if either part holds '*',
        /// and also if a part is left empty, because empty text becomes RowColStr.Star.
        /// </summary>
        private class BracketPart
        {
            /// <summary>
            /// 构造BracketPart，并且fml的位置会定位到这个BracketPart中‘]’字符的位置
            /// </summary>
            /// <param name="fml"></param>
            /// <param name="index"></param>
            public BracketPart(string fml, ref int index)
            {
                // commaCount decides which slot the text read so far fills. colon counts single
                // quotes, and an odd count at ']' means a quote was left open.
                int commaCount = 0;
                char[] readChars = new char[fml.Length];
                int addCount = 0;
                int colon = 0;
                bool end = false;
                // Steps past the '[' the caller stopped on.
                index++;
                //先读取公式[3,4]*exchange-25，读取到]位置退出；或者读取[4,2,excelPath,sheetName]退出
                //方括号使用右方括号转义 \]。中括号直接使用中括号 ]。
                //只支持没有中括号的公式
                while (index < fml.Length)
                {

                    switch (fml[index])
                    {
                        case ',':
                            commaCount++;
                            if (commaCount == 1)
                            {
                                Row = RowColStr.NewRowColStr(readChars, 0, addCount);
                            }
                            else if (commaCount == 2)
                            {
                                Col = RowColStr.NewRowColStr(readChars, 0, addCount);
                                // ReadOtherContent stops one character before ']', so the index++
                                // below lands on ']' and the ']' branch ends the loop. Example:
                                // "[4,2,path,sheet]" gives Row "4", Col "2" and OtherPart
                                // "path,sheet".
                                OtherPart = ReadOtherContent(fml, ref index);
                            }
                            // addCount is reset after each comma so readChars is reused for the
                            // next slot.
                            addCount = 0;
                            break;

                        case ']':
                            if (colon%2 != 0)
                            {
                                throw new ApplicationException(string.Format("公式{0}引号不匹配", fml));
                            }
                            if (commaCount == 0)
                            {
                                // A single index such as "[3]" becomes row 3 with column Star, so
                                // it always counts as wild.
                                Row = RowColStr.NewRowColStr(readChars, 0, addCount);
                                Col = RowColStr.Star;
                            }
                            else if (commaCount == 1)
                            {
                                Col = RowColStr.NewRowColStr(readChars, 0, addCount);
                            }
                            // index stays on ']' for the caller's loop.
                            end = true;
                            break;
                        case '\'':
                            colon++;
                            // An even count is a closing quote and needs no work.
                            if (colon%2 == 0)
                            {
                                break;
                            }
                            // A quote before any comma, as in "['sheet']![3,4]", throws
                            // ApplicationException.
                            if (commaCount == 0)
                            {
                                throw new ApplicationException(string.Format("不支持没有','号，而出现引号的公式{0}", fml));
                            }
                            // Everything after the opening quote up to ']' becomes OtherPart.
                            // Quotes inside it are added to colon so the parity check at ']' sees
                            // them.
                            OtherPart = ReadYinhaoContent(fml, ref index, ref colon);
                            break;
                        default:
                            readChars[addCount] = fml[index];
                            addCount++;
                            break;
                    }
                    if (end)
                    {
                        break;
                    }
                    index++;
                }
                IsWild = Row.ContainStar || Col.ContainStar;
            }

            /// <summary>
            /// Reads from the character after the second comma up to, but not including, ']', and
            /// leaves index one before ']'. With no ']', it reads to the end of the string.
            /// </summary>
            private string ReadOtherContent(string fml, ref int index)
            {
                char[] chars = new char[fml.Length];
                int count = 0;
                index++;
                while (index < fml.Length)
                {
                    if (fml[index] == ']')
                    {
                        index--;
                        break;
                    }
                    chars[count++] = fml[index];
                    index++;
                }
                return new string(chars, 0, count);
            }

            private string ReadYinhaoContent(string fml, ref int index, ref int yinhaoCount)
            {
                char[] chars = new char[fml.Length];
                int count = 0;
                index++;
                while (index < fml.Length)
                {
                    if (fml[index] == ']')
                    {
                        index--;
                        break;
                    }
                    if (fml[index] == '\'')
                    {
                        yinhaoCount++;
                    }
                    chars[count++] = fml[index];
                    index++;
                }
                return new string(chars, 0, count);
            }

            public readonly RowColStr Row;
            public readonly RowColStr Col;
            public string OtherPart;
            public bool IsWild;

            /// <summary>
            /// Called on the wildcard side with the concrete bracket. Each starred part writes its
            /// number into row or col, and a part without a star must match the other side's text
            /// exactly. OtherPart is not compared here.
            /// </summary>
            public bool TryGetWild(BracketPart bracket, ref int row, ref int col, out string errorMsg)
            {
                errorMsg = string.Empty;
                if (Row.ContainStar)
                {
                    if (!Row.TryGetWild(bracket.Row, ref row, out errorMsg))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Row.Str != bracket.Row.Str)
                    {
                        errorMsg = string.Format("公式不匹配：{0}！={1}", Row.Str, bracket.Row.Str);
                        return false;
                    }
                }

                if (Col.ContainStar)
                {
                    if (!Col.TryGetWild(bracket.Col, ref col, out errorMsg))
                    {
                        return false;
                    }
                }
                else
                {
                    if (Col.Str != bracket.Col.Str)
                    {
                        errorMsg = string.Format("公式不匹配：{0}！={1}", Col.Str, bracket.Col.Str);
                        return false;
                    }
                }
                return true;
            }

            public override string ToString()
            {
                return string.Format("Row:{0};Col:{1};IsWild:{2};OtherPart:{3}", Row, Col, IsWild, OtherPart);
            }

            /// <summary>
            /// Both sides must be free of wildcards, otherwise NotSupportedException is thrown.
            /// Compares the row text, the column text and the trailing text.
            /// </summary>
            public bool EqualWhenNoWild(BracketPart other)
            {
                if (IsWild || other.IsWild)
                {
                    throw new NotSupportedException();
                }
                return Row.EqualWhenNoWild(other.Row) && Col.EqualWhenNoWild(other.Col) && OtherPart == other.OtherPart;
            }
        }

        /// <summary>
        /// Text of one row or column slot, with a star flag and the non-star pieces used to strip
        /// the concrete value.
        /// </summary>
        private class RowColStr
        {
            private static readonly char[] split = "*".ToCharArray();

            /// <summary>
            /// Empty slot text maps to the shared Star instance instead of a new object.
            /// </summary>
            public static RowColStr NewRowColStr(char[] readedChars, int start, int len)
            {
                if (len == 0)
                {
                    return Star;
                }
                RowColStr rcs = new RowColStr(readedChars, start, len);
                return rcs;
            }

            /// <summary>
            /// These defaults serve the parameterless constructor behind Star: text "*", wild, and
            /// OtherPartStr null.
            /// </summary>
            public readonly string Str = "*";
            public readonly bool ContainStar = true;
            public readonly string[] OtherPartStr;

            private RowColStr(char[] readChars, int start, int len)
            {
                Str = new string(readChars, start, len);
                OtherPartStr = Str.Split(split, StringSplitOptions.RemoveEmptyEntries);
                // Wild when the text is exactly "*", when splitting on '*' leaves one piece that
                // differs from the text ("1*" gives ["1"]), or when it leaves two pieces ("1*2").
                // Text with no star splits into itself and is not wild.
                ContainStar = Str == "*" || (OtherPartStr.Length == 1 && OtherPartStr[0] != Str) || OtherPartStr.Length == 2;
                // Three or more pieces, such as "1*2*3", throw NotSupportedException.
                if (OtherPartStr.Length > 2)
                {
                    throw new NotSupportedException("不支持多个*的公式。");
                }
            }

            public static RowColStr Star = new RowColStr();

            /// <summary>
            /// Removes the fixed pieces from the concrete text and parses what is left as an int.
            /// Example: pattern "1*" against "15" leaves "5", so result is 5. Replace removes every
            /// occurrence of a piece, not only the first.
            /// </summary>
            public bool TryGetWild(RowColStr other, ref int result, out string errorMsg)
            {
                errorMsg = string.Empty;
                if (!ContainStar)
                {
                    return true;
                }
                string tmpStr = other.Str;
                // Star and a plain "*" have no pieces (null or an empty array), so the concrete
                // text is parsed whole.
                if (OtherPartStr != null && OtherPartStr.Length > 0)
                {
                    tmpStr = tmpStr.Replace(OtherPartStr[0], string.Empty);
                    if (OtherPartStr.Length == 2)
                    {
                        tmpStr = tmpStr.Replace(OtherPartStr[1], string.Empty);
                    }
                }
                // On failure int.TryParse sets result to 0, overwriting the caller's -1, and the
                // method returns false with a message naming both texts.
                if (!int.TryParse(tmpStr, out result))
                {
                    errorMsg = string.Format("无法获取通配：{0},{1}", Str, other.Str);
                    return false;
                }
                return true;
            }

            private RowColStr() { }

            public override string ToString()
            {
                return string.Format("[Str:{0},OtherPartStr:{1},ContainStar:{2}]", Str, OtherPartStr, ContainStar);
            }

            /// <summary>
            /// Throws NotSupportedException if either side is wild; otherwise compares the text
            /// only.
            /// </summary>
            public bool EqualWhenNoWild(RowColStr rowColStr)
            {
                if (ContainStar || rowColStr.ContainStar)
                {
                    throw new NotSupportedException();
                }
                return Str == rowColStr.Str;
            }
        }
        #endregion
        /// <summary>
        /// wildCardInfo列通配,行通配info
        /// </summary>
        /// <param name="fmlStrInRo"></param>
        /// <param name="wildCardInfo" > 两个位置存储了另外一段的数据 格式 原始公式的行，列  用逗号分开的代替之前的代码，这样就会有问题 比如  =[*,1]  or =[1,*]  </param>
        /// <returns></returns>
        public string GetFmlInNb(string fmlStrInRo, string wildCardInfo)
        {
            // Passes the formula and a "row,col" string, as produced by TryGetWildCardValue, to
            // GetFmlReplaceByWild. The rest of this method only trims that result.
            string tmpStr =CaltaFen.ROL.FmlCheck.CheckBusiness.CheckErrorProcessBase.GetFmlReplaceByWild(fmlStrInRo, wildCardInfo);
            int bracketIndexStart = tmpStr.IndexOf("{");

            int bracketIndexEnd = tmpStr.IndexOf("}");
            if (bracketIndexEnd == -1 && bracketIndexStart == -1)
            {
                return tmpStr;
            }

            // The text is cut only when there is a '{' and a '}' after it. A lone brace, or a '}'
            // before the '{', returns the string whole.
            if (bracketIndexEnd < bracketIndexStart || (bracketIndexEnd == -1 && bracketIndexStart != -1) || (bracketIndexEnd != -1 && bracketIndexStart == -1))
            {
                return tmpStr;
            }

            // Everything from '{' on is dropped: "=[5,3]*2{path}" becomes "=[5,3]*2".
            return tmpStr.Substring(0, bracketIndexStart);
        }
    }
}
