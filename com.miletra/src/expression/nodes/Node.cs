/*
 * Base of the expression tree. Nodes expose children through ChildCount and GetChild, and the
 * default behaviours here walk them recursively: SQL and JS convertibility hold only when every
 * non-null child agrees, and read and write field ids are gathered from the whole subtree.
 * GenerateJavaScriptObj rebuilds a node for the browser by reflecting over properties marked
 * JsConstruct, writing child nodes as separate variables before the statement that constructs this
 * one. Subclasses supply GetResult and GetResultType and override the rest where they differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 表达式语法树的节点。
    /// </summary>
    public abstract class Node : NodeContainer
    {
        protected Node()
        {
        }

        protected Node(Token token)
        {
            Token = token;
        }

        /// <summary>节点对应的词法单元</summary>
        public Token Token { get; set; }

        /// <summary>计算节点的值</summary>
        public abstract AbstractData GetResult(ExprExecContext exprExecContext);

        /// <summary>结果的数据类型（DataType）</summary>
        public abstract int GetResultType();

        /// <summary>
        /// 解析完成后由解析器调用，子类在此检查参数或准备数据。
        /// </summary>
        public virtual void InitNode(GlobalParser globalParser)
        {
        }

        /// <summary>
        /// 由包含本节点的容器调用。
        /// </summary>
        public virtual void InitContext(NodeContainer nodeContainer, ExprGlobalContext context)
        {
        }

        /// <summary>能否转换为 SQL 表达式：所有子节点都能转换时才能</summary>
        public virtual bool canConvertToSQL(int databaseType)
        {
            // Null children are skipped, so a node with no children counts as convertible by
            // default.
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null && !child.canConvertToSQL(databaseType))
                    return false;
            }
            return true;
        }

        /// <summary>浏览器端（JS）重建本节点所用的类名；为 null 时本节点不能转换为 JS</summary>
        public virtual string JsType
        {
            get { return null; }
        }

        /// <summary>能否转换为 JS 对象：本节点有 JS 类名且所有子节点都能转换时才能</summary>
        public virtual bool canConvertToJS()
        {
            if (JsType == null)
                return false;
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null && !child.canConvertToJS())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 写出在浏览器端重建本节点的 JS：先写出作为参数的子节点（变量名由 nameGenerator
        /// 给出），再写 "var varName = new JsType(参数…);"。参数是标了 JsConstruct 的属性，按
        /// Index 排列；paramValues 收到本节点的各参数。
        /// </summary>
        public virtual void GenerateJavaScriptObj(StringBuilder jsBuilder, string varName, List<ConstructParamValue> paramValues, JsObjNameGenerator nameGenerator)
        {
            // The whole subtree is checked before anything is appended, so an unconvertible node
            // anywhere fails here rather than partway through the output.
            if (!canConvertToJS())
                throw new ExpressionException(Token, "表达式<" + GetDescription(null) + ">不能转换为JS");
            List<KeyValuePair<JsConstructAttribute, PropertyInfo>> props = new List<KeyValuePair<JsConstructAttribute, PropertyInfo>>();
            // GetProperties includes inherited public properties, and the attribute lookup also
            // searches inherited declarations; attributes marked IsClassName are not constructor
            // arguments.
            foreach (PropertyInfo prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                JsConstructAttribute attr = (JsConstructAttribute)Attribute.GetCustomAttribute(prop, typeof(JsConstructAttribute), true);
                if (attr != null && !attr.IsClassName)
                    props.Add(new KeyValuePair<JsConstructAttribute, PropertyInfo>(attr, prop));
            }
            // Sorting by Index fixes the argument order; IfThenElseNode's indices 0, 1 and 2 give
            // condition, then, else, whatever order reflection returns.
            props.Sort((a, b) => a.Key.Index.CompareTo(b.Key.Index));
            foreach (KeyValuePair<JsConstructAttribute, PropertyInfo> item in props)
            {
                object value = item.Value.GetValue(this, null);
                // A STRING parameter is always quoted using its invariant-culture text, even when
                // the value is a number; other parameters go through ToJsValue, which may first
                // append child objects to jsBuilder.
                string js = item.Key.HasParamType && item.Key.ParamType == CaltaFen.ROL.Definitions.ParamType.STRING
                    ? ToJsString(value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture))
                    : ToJsValue(value, jsBuilder, varName, nameGenerator);
                paramValues.Add(new ConstructParamValue(item.Key.Index, js));
            }
            // This runs only after all children have been written, so every child variable is
            // declared before this statement uses it; the arguments are all entries of paramValues
            // in list order.
            jsBuilder.Append("var ").Append(varName).Append(" = new ").Append(JsType).Append('(');
            for (int i = 0; i < paramValues.Count; i++)
            {
                if (i > 0)
                    jsBuilder.Append(", ");
                jsBuilder.Append(paramValues[i].JsValue);
            }
            jsBuilder.Append(");");
        }

        /// <summary>把参数值写成 JS：节点先写成对象取其变量名，节点列表写成数组，其余写成常量</summary>
        private static string ToJsValue(object value, StringBuilder jsBuilder, string varName, JsObjNameGenerator nameGenerator)
        {
            if (value == null)
                return "null";
            Node node = value as Node;
            if (node != null)
            {
                // Each child node takes a fresh name from the shared generator and is written out
                // recursively, then referenced by that name; with prefix "1" a child becomes o1_1
                // and its own first child o1_2.
                string childName = nameGenerator.NextName();
                node.GenerateJavaScriptObj(jsBuilder, childName, new List<ConstructParamValue>(), nameGenerator);
                return childName;
            }
            AbstractData data = value as AbstractData;
            if (data != null)
            {
                // Data values map by type: null to null, booleans to true or false, and numbers
                // through AsFloat with round-trip formatting, so 3 becomes 3 and 0.1 becomes 0.1;
                // anything else becomes a quoted string.
                if (data.isNull)
                    return "null";
                if (data.dataType == DataType.BOOLEAN)
                    return data.AsBool ? "true" : "false";
                if (DataType.IsNumber(data.dataType))
                    return data.AsFloat.ToString("R", CultureInfo.InvariantCulture);
                return ToJsString(data.AsString);
            }
            // Strings are tested before IEnumerable, since a string is also enumerable and would
            // otherwise become an array of characters.
            if (value is string)
                return ToJsString((string)value);
            if (value is bool)
                return (bool)value ? "true" : "false";
            // Enums are written as their underlying integer values.
            if (value is Enum)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            if (value is IEnumerable)
            {
                // Each element is converted the same way, so a list of nodes becomes an array of
                // variable names that have already been declared in jsBuilder.
                StringBuilder array = new StringBuilder("[");
                foreach (object item in (IEnumerable)value)
                {
                    if (array.Length > 1)
                        array.Append(", ");
                    array.Append(ToJsValue(item, jsBuilder, varName, nameGenerator));
                }
                return array.Append(']').ToString();
            }
            // Remaining convertible values use the invariant culture, so decimals always use a
            // dot.
            if (value is IConvertible)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            // Anything else is quoted using its ToString text.
            return ToJsString(value.ToString());
        }

        /// <summary>写成双引号括起的 JS 字符串</summary>
        private static string ToJsString(string text)
        {
            if (text == null)
                return "null";
            // Only backslash, double quote, newline, carriage return and tab are escaped; every
            // other character is copied unchanged.
            StringBuilder sb = new StringBuilder(text.Length + 2).Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.Append('"').ToString();
        }

        /// <summary>生成 SQL 表达式</summary>
        public virtual void generateSQLExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            // By default there is no SQL form; the message uses the token text, or the class name
            // when there is no token.
            throw new ExpressionException("表达式<" + (Token == null ? GetType().Name : Token.data) + ">不能转换为SQL");
        }

        /// <summary>生成判断本节点为空的 SQL</summary>
        public virtual void generateSQLIsNull(int databaseType, StringBuilder sqlBuffer, bool fixNvlCalcNull)
        {
            // Wraps the expression as (expr IS NULL), generated with useNvlCalc and isAssign both
            // false.
            sqlBuffer.Append('(');
            generateSQLExpression(databaseType, sqlBuffer, false, false);
            sqlBuffer.Append(" IS NULL)");
        }

        /// <summary>收集读取的字段标识</summary>
        public virtual void GetReadFieldUIDs(HashSet<int> uids)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.GetReadFieldUIDs(uids);
            }
        }

        /// <summary>收集写入的字段标识</summary>
        public virtual void GetWriteFieldUIDs(HashSet<int> uids)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.GetWriteFieldUIDs(uids);
            }
        }

        /// <summary>执行标识：标识相同的节点可以合并执行；null 表示单独执行</summary>
        public virtual string GetExecuteIdentifier()
        {
            return null;
        }

        /// <summary>执行时代替本节点计算的节点（可以是更简单的节点），缺省是本节点</summary>
        public virtual Node getRunningAgent()
        {
            return this;
        }

        /// <summary>节点的文字描述</summary>
        public virtual string GetDescription(object getAider)
        {
            // A node without a token describes itself as an empty string.
            return Token == null ? string.Empty : Token.data;
        }
    }
}
