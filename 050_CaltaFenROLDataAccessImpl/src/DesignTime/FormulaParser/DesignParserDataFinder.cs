/*
 * Answers the parser's data lookups at design time by reading design definitions for one task, or
 * for a task linked to it. Each method first resolves the task tag. Tag 0 means the finder's own
 * task; any other tag is looked up as a linked task. Field and data-link lookups return nodes.
 * When the link carries a period modifier, that modifier is applied to field nodes and rejected
 * for any other node. The coordinate methods read row and column lists from the resolved form's
 * cache. Errors reported by the providers are raised as ExpressionException.
 */
using System;

using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;

using com.miletra.lists;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using TaskLinkInfo = CaltaFen.ROL.DataAccess.Impl.Definitions.TaskLinkInfo;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser
{
	/// <summary>
	/// ROL在设计态时的解析器取数实现类，提供设计态取数定义信息
	/// </summary>
    class DesignParserDataFinder : DynamicDataFinder
    {
        private readonly DesignDefinitionsProvider _definitionsProvider;
        private readonly int _taskId;
        /// <summary>
        /// Taken from the definitions provider once, at construction.
        /// </summary>
        private readonly DesignViewDefinitionProvider _viewDefinitionProvider;

        /// <summary>
        /// 构造<see cref="DesignParserDataFinder"/>的新实例
        /// </summary>
        internal DesignParserDataFinder(int taskId, DesignDefinitionsProvider designCache)
        {
            _taskId = taskId;
            _definitionsProvider = designCache;
            _viewDefinitionProvider = this._definitionsProvider.ViewDefinitionProvider;
        }

        /// <summary>
        /// 获取数据节点
        /// </summary>
        /// <param name="taskTag">任务链接的标记</param>
        /// <returns>如果取数不成功，返回null</returns>
        /// <exception cref="System.ArgumentException">当参数无效时抛出异常</exception>
        /// <exception cref="ExpressionException">当出现 <see cref="ROLDataException"/> 异常时，解析器会将其转译为 <see cref="ExpressionException"/></exception>
        public virtual DynamicDataNode findItem(Int32 taskTag, String groupName, String itemName, String defaultGroupName)
        {
            // A positive tag with no linked task is rejected. A negative tag with no link falls
            // back to _taskId, because taskId below defaults to it whenever link is null. The
            // other methods use the same rule.
            TaskLinkInfo link = taskTag == 0
                ? null
                : _definitionsProvider.GetLinkedTask(this._taskId, taskTag);
            if (taskTag > 0 && link == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }

            int taskId = link == null ? _taskId : link.LinkTaskId;
            DynamicDataNode node = _definitionsProvider.FindFieldNode(taskId, groupName, itemName, defaultGroupName);
            // A linked task with a period modifier shifts the field node's period. Expression-type
            // nodes cannot take the shift and are rejected. A null node from FindFieldNode also
            // reaches the throwing branch.
            if (link != null && link.LinkPeriodModifier != null)
            {
                FieldDataNode fieldDataNode = node as FieldDataNode;
                if (fieldDataNode != null)
                {
                    fieldDataNode.setNodeSpecificationIfHasPeriod(link.LinkPeriodModifier, null);
                }
                else
                {
                    throw new ExpressionException("表达式型数据链接不支持时期不同的关联任务");
                }
            }

            return node;
        }

        /// <summary>
        /// 按列行获取数据节点
        /// </summary>
        /// <param name="taskTag">关联任务的Tag</param>
        /// <param name="groupName">定义组名</param>
        /// <param name="rowCoord">行号</param>
        /// <param name="colCoord">列号</param>
        /// <returns>返回数据链结点；当数据链接无效时返回null</returns>
        public virtual DynamicDataNode findItem(Int32 taskTag, String groupName, Int32 rowCoord, Int32 colCoord)
        {
            TaskLinkInfo link = taskTag == 0
                ? null
                : _definitionsProvider.GetLinkedTask(this._taskId, taskTag);
            if (taskTag > 0 && link == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            DataLinkDefine dataLink;
            int taskId = link == null ? _taskId : link.LinkTaskId;
            // The provider takes the column before the row. Any error text it returns is raised as
            // an ExpressionException instead of returning null.
            var error = _viewDefinitionProvider.ParseSearchDataLink(taskId, groupName, colCoord, rowCoord, out dataLink);
            if (error != null)
            {
                throw new ExpressionException(error);
            }
            // A period modifier on the link is handled the same way as in the name-based overload.
            DynamicDataNode node = _definitionsProvider.CreateDataLinkNode(dataLink);
            if (link != null && link.LinkPeriodModifier != null)
            {
                FieldDataNode fieldDataNode = node as FieldDataNode;
                if (fieldDataNode != null)
                {
                    fieldDataNode.setNodeSpecificationIfHasPeriod(link.LinkPeriodModifier, null);
                }
                else
                {
                    throw new ExpressionException("表达式型数据链接不支持时期不同的关联任务");
                }
            }

            return node;
        }

        /// <summary>
        /// 获取报表的所有didx前8位不为负的数据链接定义坐标。用于微观分析查找基表时使用（获取第一个出现的行列值）。
        /// </summary>
        /// <returns>报表一行一列的所有数据链接坐标的列表</returns>
        public virtual IntList[] findAllColRows(Int32 taskTag, String groupName)
        {
            TaskLinkInfo link = taskTag == 0
                ? null
                : _definitionsProvider.GetLinkedTask(this._taskId, taskTag);
            if (taskTag > 0 && link == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            int taskId = link == null ? _taskId : link.LinkTaskId;
            FormCacheBase formCache;
            var error = _viewDefinitionProvider.ParseGetForm(taskId, groupName, out formCache);
            if (error != null)
            {
                throw new ExpressionException(error);
            }

            // Element 1 is passed as the first argument and element 0 as the second, so callers
            // read the two lists by those indexes.
            IntList[] coordRange = new IntList[2] { new IntList(), new IntList() };
            formCache.GetJoinDataColRows(coordRange[1], coordRange[0]);

            return coordRange;
        }

        /// <summary>
        /// 获取与列号匹配的行号列表，用于at修饰不带@时的取数
        /// </summary>
        /// <param name="taskTag">关联任务的Tag</param>
        /// <param name="groupName">定义组名</param>
        /// <param name="colCoord">列号</param>
        /// <returns>返回匹配的行号列表</returns>
        public virtual IntList findMatchRows(Int32 taskTag, String groupName, Int32 colCoord)
        {
            TaskLinkInfo link = taskTag == 0
                ? null
                : _definitionsProvider.GetLinkedTask(_taskId, taskTag);
            if (taskTag > 0 && link == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            int taskId = link == null ? _taskId : link.LinkTaskId;
            FormCacheBase formCache;
            var error = _viewDefinitionProvider.ParseGetForm(taskId, groupName, out formCache);
            if (error != null)
            {
                throw new ExpressionException(error);
            }
            // Returns the data rows for the given column in the form resolved from the tag and
            // group name.
            return formCache.GetDataRows(colCoord);
        }

        /// <summary>
        /// 获取与行号匹配的列号列表，用于at修饰不带@时的取数
        /// </summary>
        /// <param name="taskTag">关联任务的Tag</param>
        /// <param name="groupName">定义组名</param>
        /// <param name="rowCoord">行号</param>
        /// <returns>返回匹配的列号列表</returns>
        public virtual IntList findMatchCols(Int32 taskTag, String groupName, Int32 rowCoord)
        {
            TaskLinkInfo link = taskTag == 0
                ? null
                : _definitionsProvider.GetLinkedTask(_taskId, taskTag);
            if (taskTag > 0 && link == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            int taskId = link == null ? _taskId : link.LinkTaskId;
            FormCacheBase formCache;
            var error = _viewDefinitionProvider.ParseGetForm(taskId, groupName, out formCache);
            if (error != null)
            {
                throw new ExpressionException(error);
            }
            // Mirrors findMatchRows with rows and columns swapped.
            return formCache.GetDataCols(rowCoord);
        }
    }
}
