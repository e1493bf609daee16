/*
 * Describes an expression function and supplies default behavior. Subclass constructors append
 * parameters in order, and the required count and syntax text are derived from that list.
 * judgeResultType, callFunction and the SQL methods are overridden per function; by default they
 * give UNKNOWN, throw, or report no SQL support.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions
{
    /// <summary>
    /// 表达式函数。子类给出结果类型与计算，解析器按名称（不区分大小写）查找函数。
    /// </summary>
    public abstract class Function
    {
        /// <summary>
        /// A parameter's position in this list is its position in a call.
        /// </summary>
        private readonly List<FunctionParameter> _parameters = new List<FunctionParameter>();

        protected Function(string name, string title, string group)
        {
            Name = name;
            Title = title;
            Group = group;
        }

        /// <summary>函数名</summary>
        public string Name { get; protected set; }

        /// <summary>函数名（Name）</summary>
        public string name
        {
            // Lower-case alias that returns the same value as Name.
            get { return Name; }
        }

        /// <summary>标题</summary>
        public string Title { get; protected set; }

        /// <summary>分组（类别）</summary>
        public string Group { get; protected set; }

        /// <summary>说明</summary>
        public string Description { get; set; }

        /// <summary>最后一个参数可以重复任意次</summary>
        public bool IsInfiniteParameter { get; set; }

        /// <summary>参数个数</summary>
        public int ParameterCount
        {
            get { return _parameters.Count; }
        }

        /// <summary>参数说明</summary>
        public IList<FunctionParameter> Parameters
        {
            get { return _parameters.AsReadOnly(); }
        }

        /// <summary>必须给出的参数个数：最后一个不可省略的参数及其之前的参数</summary>
        public int RequiredParameterCount
        {
            get
            {
                // Scans from the end: for A required, B omitable, C required, D omitable, the
                // result is 3, and if all are omitable it is 0. Omitable parameters before the
                // last required one still count.
                for (int i = _parameters.Count - 1; i >= 0; i--)
                {
                    if (!_parameters[i].Omitable)
                        return i + 1;
                }
                return 0;
            }
        }

        /// <summary>调用格式，如 IF(Condition,TrueValue,FalseValue)</summary>
        public string Syntax
        {
            get
            {
                StringBuilder sb = new StringBuilder(Name).Append('(');
                for (int i = 0; i < _parameters.Count; i++)
                {
                    if (i > 0)
                        sb.Append(',');
                    FunctionParameter p = _parameters[i];
                    // Omitable parameters are shown in brackets, as in
                    // IF(Condition,TrueValue,[FalseValue]) for IfFunction.
                    sb.Append(p.Omitable ? "[" + p.Name + "]" : p.Name);
                }
                // Marks that the last parameter may repeat.
                if (IsInfiniteParameter)
                    sb.Append(",...");
                return sb.Append(')').ToString();
            }
        }

        public void appendParameter(string name, string title, int dataType = DataType.UNKNOWN, bool omitable = false,
            bool nullable = true, object defaultValue = null, bool isNotRecordWrite = false)
        {
            // The defaults make a parameter required, nullable and of any type.
            _parameters.Add(new FunctionParameter(name, title, dataType, omitable, nullable, defaultValue, isNotRecordWrite));
        }

        public void appendParameter(string name, string title, bool isNotRecordWrite)
        {
            // Shortcut that sets only isNotRecordWrite; the rest take the same defaults.
            appendParameter(name, title, DataType.UNKNOWN, false, true, null, isNotRecordWrite);
        }

        /// <summary>
        /// 由参数推断结果类型。自己建立节点（FunctionNodeCreator）的函数由其节点给出类型，缺省为未知。
        /// </summary>
        public virtual int judgeResultType(NodeList parameters)
        {
            return DataType.UNKNOWN;
        }

        /// <summary>
        /// 计算函数值。实现 FunctionNodeCreator 的函数由自己建立的节点计算，不经过这里。
        /// </summary>
        public virtual AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            // Functions that compute their value here must override this, or every call throws.
            throw new ExpressionException("函数" + Name + "只能由其建立的节点计算");
        }

        /// <summary>能否转换为 SQL</summary>
        public virtual bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            // SQL generation stays off unless a subclass overrides both this method and
            // generateSQLExpression.
            return false;
        }

        /// <summary>生成 SQL</summary>
        public virtual void generateSQLExpression(int databaseType, NodeList parameters, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            // Call only when canConvertToSQL returned true; the default always throws.
            throw new ExpressionException("函数" + Name + "不能转换为SQL");
        }

        /// <summary>是否是赋值（写数据）的函数</summary>
        public virtual bool IsAssign()
        {
            return false;
        }

        public override string ToString()
        {
            // Lets a function be shown by its name.
            return Name;
        }
    }
}
