/*
 * Holds a parser's settings: the syntax, the default task and group, its own variable table,
 * substitute parsers, and two tiers of data finders. findDynamicData resolves a name by asking the
 * priority finders, then the ordinary finders, each in registration order, and finally the local
 * variables. The first non-null node wins. CopySettingsTo carries these settings to another
 * parser, sharing the same objects. A function stack tracks which function's arguments are being
 * parsed.
 */
using System.Collections.Generic;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.var;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 解析器的设置：函数表、子解析器、名称查找器（优先查找器先于普通查找器，各自按注册顺序）、缺省任务与分组。
    /// </summary>
    public class GlobalParser
    {
        protected readonly List<DynamicDataFinder> _priorityFinders = new List<DynamicDataFinder>();
        protected readonly List<DynamicDataFinder> _dataFinders = new List<DynamicDataFinder>();
        protected readonly List<LocalParser> _substituteParsers = new List<LocalParser>();
        private readonly Stack<Function> _functionStack = new Stack<Function>();

        public GlobalParser(ExpressionSyntax syntax)
        {
            Syntax = syntax;
            // Every parser starts with its own empty variable table. This is the last place
            // findDynamicData looks.
            LocalVariables = new VariableManager();
        }

        /// <summary>函数表</summary>
        public ExpressionSyntax Syntax { get; set; }

        /// <summary>缺省任务标识</summary>
        public int DefaultTaskId { get; set; }

        /// <summary>缺省分组（如表单标识）</summary>
        public string DefaultGroupName { get; set; }

        /// <summary>解析器自己的变量表，在所有查找器之后查找</summary>
        public VariableManager LocalVariables { get; set; }

        /// <summary>
        /// 解析时可用的全部变量表：注册为查找器的变量表（优先的在前）及解析器自己的变量表。
        /// </summary>
        public VariableManager[] Variables
        {
            get
            {
                // Variable tables come in lookup order: priority finders first, then ordinary
                // finders, then LocalVariables. This matches the order findDynamicData searches.
                List<VariableManager> list = new List<VariableManager>();
                foreach (DynamicDataFinder finder in _priorityFinders)
                {
                    if (finder is VariableManager)
                        list.Add((VariableManager)finder);
                }
                foreach (DynamicDataFinder finder in _dataFinders)
                {
                    if (finder is VariableManager)
                        list.Add((VariableManager)finder);
                }
                if (LocalVariables != null)
                    list.Add(LocalVariables);
                return list.ToArray();
            }
        }

        /// <summary>正在解析参数的函数，最内层的在栈顶</summary>
        public Stack<Function> FunctionStack
        {
            get { return _functionStack; }
        }

        /// <summary>注册子解析器：名称先交给子解析器，再交给查找器</summary>
        public void registerSubstituteParser(LocalParser parser)
        {
            // Null and repeated registrations are ignored, and the same holds for both finder
            // lists below.
            if (parser != null && !_substituteParsers.Contains(parser))
                _substituteParsers.Add(parser);
        }

        public void registerDataFinder(DynamicDataFinder finder)
        {
            if (finder != null && !_dataFinders.Contains(finder))
                _dataFinders.Add(finder);
        }

        public void registerPriorityDataFinder(DynamicDataFinder finder)
        {
            if (finder != null && !_priorityFinders.Contains(finder))
                _priorityFinders.Add(finder);
        }

        /// <summary>
        /// 按名称找数据节点，没有时为 null。
        /// </summary>
        public virtual DynamicDataNode findDynamicData(int taskTag, string groupName, string itemName)
        {
            foreach (DynamicDataFinder finder in _priorityFinders)
            {
                DynamicDataNode node = finder.findItem(taskTag, groupName, itemName, DefaultGroupName);
                if (node != null)
                    return node;
            }
            foreach (DynamicDataFinder finder in _dataFinders)
            {
                DynamicDataNode node = finder.findItem(taskTag, groupName, itemName, DefaultGroupName);
                if (node != null)
                    return node;
            }
            // Consulted only when no finder matched. A null LocalVariables simply gives null.
            return LocalVariables == null ? null : LocalVariables.findItem(taskTag, groupName, itemName, DefaultGroupName);
        }

        /// <summary>把设置复制到另一个解析器</summary>
        protected void CopySettingsTo(GlobalParser target)
        {
            target.Syntax = Syntax;
            target.DefaultTaskId = DefaultTaskId;
            target.DefaultGroupName = DefaultGroupName;
            // The variable table is shared, not copied, so variables defined through either parser
            // are visible to both.
            target.LocalVariables = LocalVariables;
            // The target's lists are cleared before copying, so its own earlier registrations are
            // replaced. The function stack is not copied.
            target._substituteParsers.Clear();
            target._substituteParsers.AddRange(_substituteParsers);
            target._priorityFinders.Clear();
            target._priorityFinders.AddRange(_priorityFinders);
            target._dataFinders.Clear();
            target._dataFinders.AddRange(_dataFinders);
        }
    }
}
