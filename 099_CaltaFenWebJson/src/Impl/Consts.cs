/*
 * Holds the pieces shared by the reader, writer and converters. These are the JSON punctuation
 * characters and the true, false and null literals; the quoted marks that wrap a date value; the
 * epoch tick base; the key that carries a type id; the names for generated methods; and the
 * message formats used in exceptions.
 */
using System;

namespace CaltaFen.Web.Json.Impl
{
    /// <summary>
    /// 所有的常量的集合
    /// </summary>
    internal static class Consts
    {
        internal const Char TokenCurlyOpen   = '{';
        internal const Char TokenCurlyClose  = '}';
        internal const Char TokenSquaredOpen = '[';
        internal const Char TokenSquaredClose = ']';
        internal const Char TokenColon       = ':';
        internal const Char TokenComma       = ',';

        internal const String TokenTrue = "true";
        internal const String TokenFalse = "false";
        internal const String TokenNull = "null";

        /// <summary>
        /// Head and tail of the quoted \/Date(...)\/ form that marks a date value; the backslashes
        /// and quote characters are part of the text compared or written.
        /// </summary>
        internal const String DateTimeHeadSign = "\"\\/Date(";
        internal const String DateTimeTailSign = ")\\/\"";

        /// <summary>
        /// Tick count of the Unix epoch in UTC, computed once at type load. It is a base for
        /// turning a DateTime into an offset from that instant and back.
        /// </summary>
        internal static readonly long UtcMinTimeTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        /// <summary>
        /// Key placed in a serialized object to carry the type id from ITypeResolver;
        /// CustomConverter writes it.
        /// </summary>
        internal const String ResolverTypeKey = "__type";

        internal const String DynamicMethodInstantiateArray = "InstantiateArray";
        internal const String DynamicMethodInstantiateObject = "InstantiateObject";
        internal const String DynamicMethodDynamicGet = "DynamicGet";
        internal const String DynamicMethodDynamicSet = "DynamicSet";

        #region 异常提示信息
        /// <summary>
        /// 不支持的序列化数据类型
        /// </summary>
        internal const String NotSupportedType = "不支持{0}的序列化！";

        /// <summary>
        /// 读取一个对象时提前到达Json字符串的末尾
        /// </summary>
        internal const String JsonStringIsNotComplete = "Json数据不完整！";

        /// <summary>
        /// 当前的Json字符与预期的不符合
        /// </summary>
        internal const String CurrentCharError = "在{0}位置的字符不是\"{1}\"！";

        /// <summary>
        /// 未找到结束字符
        /// </summary>
        internal const String CannotFindEndSignChar = "在{0}位置处开始，没有找到{1}类型数据的结束标记\"{2}\"";
        #endregion
    }
}
