/*
 * Static helpers for formula analysis. Some look up data region, form and task definitions through
 * a runtime view controller, which is obtained anew from the view definitions manager on every
 * call. Others walk parsed expression trees made of Node objects. The tree walkers recurse
 * depth-first. Some of them follow only GetAnalSourceNodes for an AnalFunctionNode, while
 * FindListNode, FindIfThenElseNode and ContainsVariableDataNode follow ordinary children
 * everywhere. PorcessSurplusAnalNodes changes the enable state of analysis nodes, and
 * GetAllAnalNode reads that state, so its result depends on whether the former has already run on
 * the same tree. The parse wrappers pass parser exceptions to an optional error handler instead of
 * throwing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    /// <summary>
    /// 分析相关工具类
    /// </summary>
    internal class Util
    {
        /// <summary>
        /// 是否为任务下的数据
        /// </summary>
        internal static bool DataLinkIsInTask(DataLinkDefine dataLink, int taskId)
        {
            // A null link or a zero task id returns false at once, without touching the view
            // controller.
            if (dataLink != null && taskId != 0)
            {
                IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                DataRegionDefine dataRegion = rt.QueryDataRegionDefine(dataLink.DataRegionID);
                if (dataRegion != null)
                {
                    FormDefine form = rt.QueryFormById(dataRegion.FormID);

                    if (form != null)
                    {
                        // A form bound directly to a task decides alone: when form.TaskId is
                        // non-zero the form groups are not consulted, even if one of them carries
                        // the requested task.
                        if (form.TaskId != 0)
                        {
                            return form.TaskId == taskId;
                        }
                        // Only a form without its own task falls back to its groups, and the link
                        // belongs to the task if any group carries it; e.g. groups with TaskId 3
                        // and 7 and taskId 7 give true.
                        IList<FormGroup> formGroups = rt.GetFormGroupsByFormId(form.ID);
                        if (formGroups != null)
                        {
                            foreach (FormGroup item in formGroups)
                            {
                                if (item.TaskId == taskId)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // A missing region, form or group list, or no matching task, all end here as false.
            return false;
        }

        /// <summary>
        /// 是否是浮动区域指标
        /// </summary>
        internal static bool DataLinkIsFloat(DataLinkDefine dataLink)
        {
            if (dataLink == null)
            {
                return false;
            }
            IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            DataRegionDefine dataRegion = rt.QueryDataRegionDefine(dataLink.DataRegionID);
            if (dataRegion == null)
            {
                return false;
            }
            // Only the column-list and row-list region kinds count as floating; a link whose
            // region cannot be found is reported as not floating.
            return dataRegion.RegionKind == DataRegionKind.DATAREGION_COLUMN_LIST
                || dataRegion.RegionKind == DataRegionKind.DATAREGION_ROW_LIST;
        }

        /// <summary>
        /// 获取取数区域
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        internal static DataRegionDefine GetDataRegionById(int dataRegionId)
        {
            IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            return rt.QueryDataRegionDefine(dataRegionId);
        }

        /// <summary>
        /// 检查浮动区域公式解析信息是否准确
        /// </summary>
        /// <param name="fieldAnalInfos"></param>
        internal static void CheckAnalInfoInFloatDataRegion(List<FetchFormulaInfo> fieldAnalInfos)
        {           
            // A null or empty list means a floating-region formula with no list indicator, and it
            // is rejected with an AnalParseException.
            if (fieldAnalInfos == null || fieldAnalInfos.Count <= 0)
            {
                throw new AnalParseException("取数公式解析错误，缺少罗列指标");
            }
            // Each formula tree is checked from its root with no enclosing list node, so the first
            // nested MULTI node in any item aborts the whole check with an exception.
            foreach (FetchFormulaInfo item in fieldAnalInfos)
            {
                // 取数公式（浮动区域）中存在嵌套多维
                CheckNestedList(item.FetchExpression.MainNode, false);
            }
        }

        /// <summary>
        /// 检查是否存在嵌套多维情况
        /// </summary>
        private static void CheckNestedList(Node currentNode, bool existsParentListNode)
        {
            if (currentNode == null)
            {
                return;
            }
            if (currentNode is AnalFunctionNode)
            {
                bool isListNode = ((AnalFunctionNode)currentNode).AnalType == AnalType.MULTI;
                // A MULTI node below another MULTI node throws, even through non-list analysis
                // nodes; e.g. MULTI(FIXED(MULTI(x))) fails because the flag stays true through
                // FIXED.
                if (existsParentListNode)
                {
                    if (isListNode)
                    {
                        throw new AnalParseException("取数公式解析错误，不支持多级罗列");
                    }
                }
                // For an analysis node only its source nodes are visited, not its other children;
                // once a list ancestor is seen, the flag stays true for that whole subtree.
                List<Node> sourceNodes = ((AnalFunctionNode)currentNode).GetAnalSourceNodes();
                foreach (Node item in sourceNodes)
                {
                    CheckNestedList(item, existsParentListNode ? true : isListNode);
                }                
            }
            else
            {
                // Non-analysis nodes pass the inherited flag unchanged to every child.
                for (int i = 0, cnt = currentNode.ChildCount; i < cnt; i++)
                {
                    CheckNestedList(currentNode.GetChild(i), existsParentListNode);
                }
            }
        }

        /// <summary>
        /// 查询条件公式中所有的动态维度解析节点
        /// </summary>
        /// <param name="currentNode">条件公式中的节点</param>
        /// <param name="listNodes">罗列节点集合</param>
        internal static void FindListNode(Node currentNode, List<AnalFunctionNode> listNodes)
        {
            if (currentNode == null)
            {
                return;
            }
            // A match is added before its children are visited, so an outer list node comes before
            // any list node nested in it; unlike CheckNestedList, this walk follows the ordinary
            // children of analysis nodes too.
            if (currentNode is AnalFunctionNode && ((AnalFunctionNode)currentNode).AnalType == AnalType.MULTI)
            {
                listNodes.Add((AnalFunctionNode)currentNode);
            }
            for (int i = 0, cnt = currentNode.ChildCount; i < cnt; i++)
            {
                FindListNode(currentNode.GetChild(i), listNodes);
            }
        }

        /// <summary>
        /// 找出所有分支选择节点
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="ifThenElseNodes"></param>
        internal static void FindIfThenElseNode(Node currentNode, List<IfThenElseNode> ifThenElseNodes)
        {
            // Appends branch nodes in pre-order to the caller's list without clearing it.
            if (currentNode is IfThenElseNode)
            {
                ifThenElseNodes.Add((IfThenElseNode)currentNode);
            }
            if (currentNode.ChildCount <= 0)
            {
                return;
            }
            for (int i = 0; i < currentNode.ChildCount; i++)
            {
                FindIfThenElseNode(currentNode.GetChild(i), ifThenElseNodes);
            }
        }

        /// <summary>
        /// 是否包含变长数据项节点
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        internal static bool ContainsVariableDataNode(Node currentNode)
        {
            // Depth-first search that stops at the first ContextVariableDataNode, walking the
            // ordinary children of every node.
            if (currentNode is ContextVariableDataNode)
            {
                return true;
            }
            for (int i = 0; i < currentNode.ChildCount; i++)
            {
                if (ContainsVariableDataNode(currentNode.GetChild(i)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将公式中用到变长数据项、动态维度的运算统一处理
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="leftOperatorIsFloatField"></param>
        /// <param name="existsParentAnalNode"></param>
        internal static void PorcessSurplusAnalNodes(Node currentNode, bool leftOperatorIsFloatField, bool existsParentAnalNode)
        {
            if (currentNode == null)
            {
                return;
            }

            bool flag = currentNode is AnalFunctionNode;
            // otherFields is the "has an analysis ancestor" flag handed down to the children.
            bool otherFields = existsParentAnalNode;

            if (flag)
            {
                // IsEnable is read before SetEnable below. Children of a node that was already
                // enabled are therefore treated as having an analysis ancestor and keep their
                // state, while children of a node that was not enabled are still reset themselves.
                otherFields = otherFields || ((AnalFunctionNode)currentNode).IsEnable;

                // Only an analysis node with no analysis ancestor gets a new type: MULTI when the
                // left operand is a floating field, otherwise FIXED.
                if (!existsParentAnalNode)
                {
                    ((AnalFunctionNode)currentNode).SetEnable(leftOperatorIsFloatField ? AnalType.MULTI : AnalType.FIXED);
                }

                // For analysis nodes the recursion goes through source nodes only.
                List<Node> nodes = ((AnalFunctionNode)currentNode).GetAnalSourceNodes();
                foreach (Node item in nodes)
                {
                    PorcessSurplusAnalNodes(item, leftOperatorIsFloatField, otherFields);
                }
            }
            else if (currentNode is IfThenElseNode)
            {
                // For a branch node only the Then and Else parts are visited; its condition part
                // is left as it is.
                PorcessSurplusAnalNodes(((IfThenElseNode)currentNode).ThenNode, leftOperatorIsFloatField, otherFields);
                PorcessSurplusAnalNodes(((IfThenElseNode)currentNode).ElseNode, leftOperatorIsFloatField, otherFields);
            }
            else
            {
                // Any other node passes the inherited flag unchanged to each child.
                for (int i = 0; i < currentNode.ChildCount; i++)
                {
                    Node child = currentNode.GetChild(i);
                    PorcessSurplusAnalNodes(child, leftOperatorIsFloatField, otherFields);
                }
            }
        }


        /// <summary>
        /// 返回表达式解析节点中的所有解析节点集合
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        internal static List<AnalFunctionNode> GetAllAnalNode(Node currentNode)
        {
            // Every call returns a fresh list, and child results are merged in with AddRange; a
            // null node yields an empty list.
            List<AnalFunctionNode> list = new List<AnalFunctionNode>(5);

            if (currentNode == null)
            {
                return list;
            }
            bool flag = currentNode is AnalFunctionNode;
            // Only enabled analysis nodes are collected, in pre-order, but disabled ones are still
            // searched through their source nodes.
            if (flag && ((AnalFunctionNode)currentNode).IsEnable)
            {
                list.Add((AnalFunctionNode)currentNode);
            }

            if (flag)
            {
                List<Node> sources = ((AnalFunctionNode)currentNode).GetAnalSourceNodes();
                foreach (Node item in sources)
                {
                    list.AddRange(GetAllAnalNode(item));
                }
            }
            else
            {
                for (int i = 0, cnt = currentNode.ChildCount; i < cnt; i++)
                {
                    list.AddRange(GetAllAnalNode(currentNode.GetChild(i)));
                }
            }
            return list;
        }
        
        /// <summary>
        /// 解析计算表达式
        /// </summary>
        internal static List<Expression> ParserCaclExpression(string formula, Parser parser, IParserErrorHandler handler)
        {
            try
            {
                // A null or empty formula returns an empty list without calling the parser.
                return string.IsNullOrEmpty(formula) ? new List<Expression>() : parser.parseCalcExpression(formula);
            }
            catch (Exception ex)
            {
                // A parse failure is passed to the handler with the formula and message, and it
                // also yields an empty list, so without a handler the caller cannot tell it from
                // an empty formula.
                HandleError(formula, ex.Message, handler);
                return new List<Expression>();
            }
        }

        /// <summary>
        /// 解析条件表达式
        /// </summary>
        internal static Expression ParserEvalExpression(string formula, Parser parser, IParserErrorHandler handler)
        {
            try
            {
                // Null is returned both for an empty formula and after a parse failure.
                return string.IsNullOrEmpty(formula) ? null : parser.parseEvalExpression(formula);
            }
            catch (Exception ex)
            {
                HandleError(formula, ex.Message, handler);
                return null;
            }
        }

        /// <summary>
        /// 从指定时期选择项中查询最靠后的一个时期
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="periods">时期选项集合</param>
        /// <returns>指定的时期选项中最靠后的时期周期</returns>
        internal static string GetLastPeriod(int taskId, List<string> periods)
        {
            // period starts empty and lastTime at the minimum date, so an empty periods list
            // returns an empty string.
            string period = string.Empty;
            DateTime lastTime = DateTime.MinValue;

            IRunTimeViewController rt = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (string item in periods)
            {
                DateTime time = rt.GetTaskPeriodDurDefine(taskId, item).EndDate;
                // The strict comparison keeps the first of several periods that share the latest
                // end date; e.g. end dates t1, t3, t3 with t1 < t3 return the second entry.
                if (time > lastTime)
                {
                    lastTime = time;
                    period = item;
                }
            }
            return period;
        }

        /// <summary>
        /// With no handler the error is dropped, and the caller only sees the empty or null result.
        /// </summary>
        internal static void HandleError(string formulaExpreesion, string errorMsg, IParserErrorHandler handler)
        {
            if (handler != null)
            {
                handler.HandleError(formulaExpreesion, errorMsg);
            }
        }
    }
}
