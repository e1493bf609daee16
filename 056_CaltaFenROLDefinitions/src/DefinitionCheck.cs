/*
 * Static validators for definition properties. Each checks one value and, on failure, throws
 * DefinitionCheckException with a message made of the definition type, a colon, the property name
 * and a DefinitionResConst text, often followed by the limit. StringCodeCheck collects every
 * broken rule before it throws once, while the other checks stop at the first failure. CalcLength
 * is separate: it shortens a string so that its byte count under Encoding.Default fits a limit.
 */
using System;
using System.Text;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 基础定义和任务定义公共基类
    /// </summary>
    public class DefinitionCheck
    {
        /// <summary>
        /// 编码检查规则
        /// </summary>
        public static CodeCheckType DefCodeCheckRule = CodeCheckType.cc_AllowLetter | CodeCheckType.cc_AllowNumber | CodeCheckType.cc_AllowUnderLine | CodeCheckType.cc_StarWithLetter | CodeCheckType.cc_UpperCase;
        /// <summary>
        /// 字符串为空检查
        /// </summary>
        /// <param name="paramTypeName">定义类型（枚举、数据区域、资源等）</param>
        /// <param name="propertyName">属性名称（标题、编码、数据区域标识等）</param>
        /// <param name="checkValue">检查值</param>
        public static void StringEmptyCheck(string paramTypeName, string propertyName, string checkValue)
        {
            // Null and empty both fail, but whitespace-only text passes.
            if (String.IsNullOrEmpty(checkValue))
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckCodeNotNull));
            }
        }
        /// <summary>
        /// 字符串取值范围检查
        /// </summary>
        /// <param name="paramTypeName">定义类型（枚举、数据区域、资源等）</param>
        /// <param name="propertyName">属性名称（标题、编码、数据区域标识等）</param>
        /// <param name="minLen">最小长度</param>
        /// <param name="maxLen">最大长度</param>
        /// <param name="checkValue">检查值</param>
        public static void StringLenCheck(string paramTypeName, string propertyName, int minLen, int maxLen, string checkValue)
        {
            // Null or empty values pass whatever minLen is, so a required value needs
            // StringEmptyCheck as well. Length is counted in chars, not bytes.
            if (String.IsNullOrEmpty(checkValue))
            {
                return;
            }
            // The upper bound is tested first. For example, length 25 with maxLen 20 reports only
            // the overflow text followed by 20.
            if (checkValue.Length > maxLen)
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckLenOverFlow + maxLen));
            }
            if (checkValue.Length < minLen)
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckLenUnderFlow + minLen));
            }
            if (minLen == maxLen && checkValue.Length != minLen)
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckLenIsFixed + minLen));
            }
        }
        /// <summary>
        /// 字符串编码检查
        /// </summary>
        /// <param name="paramTypeName">定义类型（枚举、数据区域、资源等）</param>
        /// <param name="propertyName">属性名称（标题、编码、数据区域标识等）</param>
        /// <param name="checkValue">检查值</param>
        /// <param name="codeCheckType">检查规则</param>
        public static void StringCodeCheck(string paramTypeName, string propertyName, CodeCheckType codeCheckType, string checkValue)
        {
            // checkValue must hold at least one character, because checkValue[0] is read below
            // with no length check. Only ASCII letters and digits are counted, so other scripts
            // are not seen as letters or digits.
            char[] lowercase = "abcdefghijklmnopqrstuvwxyz".ToCharArray();
            char[] uppercase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            char[] number = "0123456789".ToCharArray();
            // The start test only excludes digits and underscore, so any other first character,
            // such as a hyphen or a space, counts as starting with a letter.
            bool isStartWithLetter = ((checkValue[0] < '0') || (checkValue[0] > '9')) && (checkValue[0] != '_'); //非数字及下划线开头
            bool isIncludeUnderLine = checkValue.IndexOf('_') != -1;
            bool isIncludeNumber = checkValue.IndexOfAny(number) != -1;
            bool isIncludeLowerCase = checkValue.IndexOfAny(lowercase) != -1;
            bool isIncludeUpperCase = checkValue.IndexOfAny(uppercase) != -1;
            string errorStr = "";
            int index = 1;
            // The three Allow flags act by absence: the rule is enforced only when its flag is
            // missing. StarWithLetter and UpperCase act by presence.
            if ((codeCheckType & CodeCheckType.cc_AllowLetter) != CodeCheckType.cc_AllowLetter)
            {
                if (isIncludeUpperCase || isIncludeLowerCase)
                {
                    errorStr = errorStr + (index++) + ":" + propertyName + DefinitionResConst.definitionsCheckNotAllowLetter + "\r\n";
                }
            }
            if ((codeCheckType & CodeCheckType.cc_AllowNumber) != CodeCheckType.cc_AllowNumber)
            {
                if (isIncludeNumber)
                {
                    errorStr = errorStr + (index++) + ":" + propertyName + DefinitionResConst.definitionsCheckNotAllowNum + "\r\n";
                }
            }
            if ((codeCheckType & CodeCheckType.cc_AllowUnderLine) != CodeCheckType.cc_AllowUnderLine)
            {
                if (isIncludeUnderLine)
                {
                    errorStr = errorStr + (index++) + ":" + propertyName + DefinitionResConst.definitionsCheckNotAllowUnderline + "\r\n";
                }
            }
            if ((codeCheckType & CodeCheckType.cc_StarWithLetter) == CodeCheckType.cc_StarWithLetter)
            {
                if (!isStartWithLetter)
                {
                    errorStr = errorStr + (index++) + ":" + propertyName + DefinitionResConst.definitionsCheckNotStartWithLetter + "\r\n";
                }
            }
            if ((codeCheckType & CodeCheckType.cc_UpperCase) == CodeCheckType.cc_UpperCase)
            {
                if (isIncludeLowerCase)
                {
                    errorStr = errorStr + (index++) + ":" + propertyName + DefinitionResConst.definitionsCheckMustUpper + "\r\n";
                }
            }
            // Spaces are rejected under every rule set, and this message text is fixed instead of
            // taken from DefinitionResConst.
            if (checkValue.Contains(" "))
            {
                errorStr = errorStr + (index++) + ":" + propertyName + "不能包含空格\r\n";
            }
            if (!String.IsNullOrEmpty(errorStr)) throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, errorStr));
        }
        /// <summary>
        /// 整数取值范围检查
        /// </summary>
        /// <param name="paramTypeName">定义类型（枚举、数据区域、资源等）</param>
        /// <param name="propertyName">属性名称（标题、编码、数据区域标识等）</param>
        /// <param name="minValue">最小值</param>
        /// <param name="maxValue">最大值</param>
        /// <param name="checkValue">检查值</param>
        public static void IntValueCheck(string paramTypeName, string propertyName, int? minValue, int? maxValue, int checkValue)
        {
            // A null bound is replaced by the Int32 limit, which no int can pass, so a null bound
            // leaves that side open.
            if (checkValue > (maxValue.HasValue?maxValue.Value:Int32.MaxValue))
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckIntOverFlow + maxValue));
            }
            if (checkValue < (minValue.HasValue ? minValue.Value : Int32.MinValue))
            {
                throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckIntUnderFlow + minValue));
            }
            if ((minValue.HasValue ? minValue.Value : Int32.MinValue) == (maxValue.HasValue ? maxValue.Value : Int32.MaxValue))
            {
                if (checkValue != (maxValue.HasValue ? maxValue.Value : Int32.MaxValue))
                {
                    throw new DefinitionCheckException(String.Format("{0}:{1}", paramTypeName, propertyName + DefinitionResConst.definitionsCheckIntIsFixed + minValue));
                }
            }
        }
        /// <summary>
        /// 根据最大长度与采用默认编码的实际长度计算返回字符串
        /// </summary>
        /// <param name="str">检查字符串</param>
        /// <param name="maxLen">最大长度</param>
        /// <returns></returns>
        public static string CalcLength(string str, int maxLen)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core, so the same string can measure differently on different runtimes.
            int utf8Len = Encoding.Default.GetByteCount(str);
            if (utf8Len <= maxLen)
            {
                return str;
            }
            // Equal byte and char counts mean that every char is one byte, so cutting to maxLen
            // chars gives exactly maxLen bytes. For example, "ABCDEFGH" with maxLen 5 gives
            // "ABCDE".
            if (utf8Len == str.Length)
            {
                return str.Remove(maxLen);
            }
            else
            {
                // Example with 2-byte characters: a 4-character string of 8 bytes and maxLen 6
                // keeps 3 characters, the longest prefix that fits.
                int len = str.Length;
                // Shrinks one char at a time from the full length and re-encodes each prefix. It
                // stops at the longest prefix that fits, or at zero when even one char is too
                // wide.
                while (len > 0 && Encoding.Default.GetByteCount(str.Substring(0, len)) > maxLen)
                {
                    len--;
                }
                return str.Substring(0, len);
            }
        }
    }
}
