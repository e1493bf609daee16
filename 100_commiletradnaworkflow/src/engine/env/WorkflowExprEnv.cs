/*
 * Binds the formula parser to a running workflow. Each instance registers itself as the parser's
 * data finder, so names in parsed formulas are looked up through findItem: first among system
 * variables, then among the template's parameters. Callers can parse once with ParseEvalExpression
 * or ParseCondExpression and reuse the resulting Expression with Evaluate or Judge. Or they can
 * pass source text to the string overloads, which parse it again on every call. The name-to-node
 * cache belongs to one instance, so nodes are shared only among formulas resolved by the same
 * environment.
 */
using System.Collections.Generic;
using com.miletra.dna.workflow.define;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.lists;

namespace com.miletra.dna.workflow.engine.env
{
    public class WorkflowExprEnv : DynamicDataFinder
    {

        /// <summary>
        /// 公式解析器
        /// </summary>
        private readonly Parser _parser = new Parser();
        /// <summary>
        /// 缓存的节点。这个只针对数据节点而言。
        /// 因为流程参数在整个解析过程都不会改变大小，因此可以保持地址不变。
        /// </summary>
        private readonly Dictionary<string, ParameterDataNode> _cachedNodes = new Dictionary<string, ParameterDataNode>();


        /// <summary>
        /// 等价的构造函数。
        /// </summary>
        /// <param name="wf"></param>
        public WorkflowExprEnv(Workflow wf)
        {
            Workflow = wf;
            // This constructor knows only the template, so Instance and WorkItem stay null and
            // ReadSystemVariables is never called.
            WfSysVars = new SystemVariables();
            // Both constructors register the finder; without it the parser could not resolve names
            // through findItem.
            _parser.registerDataFinder(this);
        }

        /// <summary>
        /// 构造一个流程默认解析器。
        /// </summary>
        /// <param name="instance">流程实例。</param>
        /// <param name="workItem">对工作项的步骤，如果是流程，则为 null</param>
        public WorkflowExprEnv(ProcessInstance instance, WorkItem workItem)
        {
            Instance = instance;
            WorkItem = workItem;
            WfSysVars = new SystemVariables();

            // With a null instance Workflow stays null, so findItem can then resolve system
            // variables but never template parameters.
            if (Instance != null)
            {
                Workflow = Instance.Workflow;
                // Workflow is assigned first and the reader is handed this whole environment, so
                // Instance, WorkItem and Workflow are already set when it runs.
                WfSysVars.ReadSystemVariables(this);
            }

            _parser.registerDataFinder(this);
        }

        /// <summary>
        /// 获取流程实例
        /// </summary>
        public ProcessInstance Instance { get; private set; }

        /// <summary>
        /// 获取工作项的步骤。
        /// </summary>
        public WorkItem WorkItem { get; private set; }

        /// <summary>
        /// 获取流程模板
        /// </summary>
        public Workflow Workflow { get; private set; }

        /// <summary>
        /// 获取系统变量记录
        /// </summary>
        public SystemVariables WfSysVars { get; private set; }

        /// <summary>
        /// 解析一个包含公式的内容，获得一个预编译的表达式对象。
        /// 
        /// 这个表达式可以在 <see cref="WorkflowExprEnv.Evaluate(com.miletra.expression.nodes.Expression)"/> 和 <see cref="WorkflowExprEnv.Judge(com.miletra.expression.nodes.Expression)"/> 方法中重复使用。
        /// </summary>
        /// <param name="expression">源码内容</param>
        /// <returns>返回编译的结果</returns>
        /// <seealso cref="WorkflowExprEnv.Evaluate(com.miletra.expression.nodes.Expression)"/>
        /// <seealso cref="WorkflowExprEnv.Judge(com.miletra.expression.nodes.Expression)"/>
        public Expression ParseEvalExpression(string expression)
        {
            return _parser.parseEvalExpression(expression);
        }

        /// <summary>
        /// 解析一个包含公式的内容，获得一个预编译的表达式对象。
        /// 
        /// 这个表达式可以在 <see cref="WorkflowExprEnv.Judge(com.miletra.expression.nodes.Expression)"/> 方法中重复使用。
        /// </summary>
        /// <param name="condition">条件表达式。</param>
        /// <returns>返回编译的结果</returns>
        /// <seealso cref="WorkflowExprEnv.Judge(com.miletra.expression.nodes.Expression)"/>
        public Expression ParseCondExpression(string condition)
        {
            return _parser.parseCondExpression(condition);
        }


        /// <summary>
        /// 计算一个预先编译好的公式。
        /// </summary>
        /// <param name="expression">源码内容。</param>
        /// <returns>返回公式执行结果</returns>
        /// <seealso cref="WorkflowExprEnv.ParseEvalExpression(string)"/>
        public AbstractData Evaluate(Expression expression)
        {
            return expression.GetResult(null);
        }


        /// <summary>
        /// 计算一个表达式。
        /// </summary>
        /// <param name="expression">表达式源码。</param>
        /// <returns>返回计算结果。</returns>
        public AbstractData Evaluate(string expression)
        {
            // The text is parsed again on every call; a formula evaluated repeatedly is better
            // parsed once with ParseEvalExpression and passed to Evaluate(Expression).
            var node = _parser.parseEvalExpression(expression);
            return node.GetResult(null);
        }

        /// <summary>
        /// 计算一个预先编译好的条件表达式的值。
        /// </summary>
        /// <param name="condition">判断条件。</param>
        /// <returns>返回判断结果。</returns>
        /// <seealso cref="WorkflowExprEnv.ParseCondExpression(string)"/>
        public bool Judge(Expression condition)
        {
            return condition.GetResult(null).AsBool;
        }

        /// <summary>
        /// 计算一个表达式。
        /// </summary>
        /// <param name="condition">布尔条件表达式。</param>
        /// <returns>返回计算结果。</returns>
        public bool Judge(string condition)
        {
            Expression node = _parser.parseEvalExpression(condition);
            return node.GetResult(null).AsBool;
        }

        /// <summary>
        /// 找一个简单数据。
        /// </summary>
        /// <param name="taskTag">任务标识</param>
        /// <param name="groupName">在默认组中没有找到时，在此组中继续查找。</param>
        /// <param name="itemName">名字标识，不区分大小写</param>
        /// <param name="defaultGroupName">默认组</param>
        /// <returns>没有找到返回 null。</returns>
        public DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName)
        {
            // Only plain names are served: a nonzero task tag or any group name falls through to
            // null.
            if (taskTag == 0 && groupName == null)
            {
                // Upper-casing makes lookups case-insensitive and forms the cache key: "amount"
                // and "Amount" both become "AMOUNT" and share one node. A null itemName throws
                // here.
                itemName = itemName.ToUpper();
                // System variables are checked before parameters, so a system variable hides a
                // workflow parameter of the same name.
                DynamicDataNode node = WfSysVars.findItem(taskTag, groupName, itemName, defaultGroupName);
                if (node != null)
                    return node;

                ParameterDataNode paraNode;
                // A cached node is reused by every later formula; it keeps only this environment
                // and the name, not the Parameter found below.
                if (_cachedNodes.TryGetValue(itemName, out paraNode))
                    return paraNode;

                if (Workflow != null)
                {
                    Parameter para = Workflow.Parameters.find(itemName);
                    if (para != null)
                    {
                        // A node is created only when the template declares the parameter; unknown
                        // names are not cached and are searched again on the next lookup.
                        paraNode = new ParameterDataNode(this, itemName);
                        _cachedNodes.Add(itemName, paraNode);
                        return paraNode;
                    }
                }
            }

            return null;
        }


        public DynamicDataNode findItem(int taskTag, string groupName, int rowCoord, int colCoord)
        {
            return null;
        }

        public IntList[] findAllColRows(int taskTag, string groupName)
        {
            return null;
        }

        public IntList findMatchRows(int taskTag, string groupName, int colCoord)
        {
            return null;
        }

        public IntList findMatchCols(int taskTag, string groupName, int rowCoord)
        {
            return null;
        }
    }
}
