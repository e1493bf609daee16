/*
 * Resolves references from expressions to data in a task's forms. It finds single items by group
 * and item name or by row and column, and it lists the data rows and columns of a form. Every
 * lookup first picks the task to search, either this finder's own task or one linked to it through
 * the taskTag, and turns any reported failure into an ExpressionException. For item lookups, the
 * linked task's period modifier and key translation are then applied to the node, which only field
 * nodes support.
 */
using System;
using com.miletra.expression.parsing;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.data;
using CaltaFen.ROL.Definitions.Expression;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class ParserDataFinder : DynamicDataFinder
    {
        public ParserDataFinder(DefinitionsCache cache, Int32 taskId)
        {
            Cache = cache;
            TaskId = taskId;
            ViewDefinitions = cache.ViewDefinitions;
        }


        #region Properties

        public int TaskId { get; private set; }
        public DefinitionsCache Cache { get; private set; }
        public ViewDefinitionsCache ViewDefinitions { get; private set; }

        #endregion
        #region DynamicDataFinder 成员

        public virtual DynamicDataNode findItem(int taskTag, string groupName, string itemName, string defaultGroupName)
        {
            // A taskTag of 0 searches the finder's own task, and any other tag is looked up as a
            // link. A positive tag with no link throws, while a negative tag with no link falls
            // back to TaskId.
            TaskLinkInfo linkTask = taskTag == 0 ? null : Cache.GetLinkedTask(TaskId, taskTag);
            if (taskTag > 0 && linkTask == null)
            {
                throw new com.miletra.expression.ExpressionException("关联任务设置无效");
            }

            int findInTaskId = linkTask == null ? TaskId : linkTask.LinkTaskId;


            DynamicDataNode node = Cache.FindFieldNode(findInTaskId, groupName, itemName, defaultGroupName);
            // The link's period shift can only be set on a FieldDataNode. An expression-based node
            // with a period modifier on its link throws rather than returning a node that would
            // ignore it.
            if (linkTask != null && linkTask.LinkPeriodModifier != null)
            {
                if (node is FieldDataNode)
                {
                    ((FieldDataNode)node).setNodeSpecificationIfHasPeriod(linkTask.LinkPeriodModifier, null);
                }
                else
                {
                    throw new com.miletra.expression.ExpressionException("表达式型数据链接不支持时期不同的关联任务");
                }
            }

            // Key translation likewise needs a FieldDataNode. The dimension is translated through
            // the link's field, passed by its ID as a string.
            if (linkTask != null && linkTask.LinkTranslateField != null)
            {
                if (node is FieldDataNode)
                {
                    ((FieldDataNode)node).SetDimensionTranslate(linkTask.LinkTranslateDimension, linkTask.LinkTranslateField.ID.ToString());
                }
                else
                {
                    throw new com.miletra.expression.ExpressionException("表达式型数据链接不支持主键映射转换的关联任务");
                }
            }

            return node;

        }

        public virtual DynamicDataNode findItem(int taskTag, string groupName, int rowCoord, int colCoord)
        {
            TaskLinkInfo linkTask = taskTag == 0 ? null : Cache.GetLinkedTask(TaskId, taskTag);
            if (taskTag > 0 && linkTask == null)
            {
                throw new com.miletra.expression.ExpressionException("关联任务设置无效");
            }

            int findInTaskId = linkTask == null ? TaskId : linkTask.LinkTaskId;

            DataLinkDefine dataLink;
            // The call takes the column before the row. A non-null message means no data link was
            // resolved at that position.
            string msg = ViewDefinitions.ParseSearchDataLink(findInTaskId, groupName, colCoord, rowCoord, out dataLink);
            if (msg != null)
            {
                throw new com.miletra.expression.ExpressionException(msg);
            }

            DynamicDataNode node = Cache.CreateDataLinkNode(dataLink);

            if (linkTask != null && linkTask.LinkPeriodModifier != null)
            {
                if (node is FieldDataNode)
                {
                    ((FieldDataNode)node).setNodeSpecificationIfHasPeriod(linkTask.LinkPeriodModifier, null);
                }
                else
                {
                    throw new com.miletra.expression.ExpressionException("表达式型数据链接不支持时期不同的关联任务");
                }
            }

            if (linkTask != null && linkTask.LinkTranslateField != null)
            {
                if (node is FieldDataNode)
                {
                    ((FieldDataNode)node).SetDimensionTranslate(linkTask.LinkTranslateDimension, linkTask.LinkTranslateField.ID.ToString());
                }
                else
                {
                    throw new com.miletra.expression.ExpressionException("表达式型数据链接不支持主键映射转换的关联任务");
                }
            }
            return node;
        }

        public virtual com.miletra.lists.IntList[] findAllColRows(int taskTag, string groupName)
        {
            TaskLinkInfo linkTask = taskTag == 0 ? null : Cache.GetLinkedTask(TaskId, taskTag);
            if (taskTag > 0 && linkTask == null)
            {
                throw new com.miletra.expression.ExpressionException("关联任务设置无效");
            }

            int findInTaskId = linkTask == null ? TaskId : linkTask.LinkTaskId;
            FormCache formCache;
            string msg = ViewDefinitions.ParseGetForm(findInTaskId, groupName, out formCache);
            if (msg != null)
            {
                throw new com.miletra.expression.ExpressionException(msg);
            }

            // The first list passed to GetJoinDataColRows ends up at index 1 and the second at
            // index 0, so callers must read the result in that order.
            com.miletra.lists.IntList[] value = new com.miletra.lists.IntList[2];

            value[0] = new com.miletra.lists.IntList();
            value[1] = new com.miletra.lists.IntList();
            formCache.GetJoinDataColRows(value[1], value[0]);

            return value;
        }

        public virtual com.miletra.lists.IntList findMatchRows(int taskTag, string groupName, int colCoord)
        {
            TaskLinkInfo linkTask = taskTag == 0 ? null : Cache.GetLinkedTask(TaskId, taskTag);
            if (taskTag > 0 && linkTask == null)
            {
                throw new com.miletra.expression.ExpressionException("关联任务设置无效");
            }

            int findInTaskId = linkTask == null ? TaskId : linkTask.LinkTaskId;
            FormCache formCache;
            string msg = ViewDefinitions.ParseGetForm(findInTaskId, groupName, out formCache);
            if (msg != null)
            {
                throw new com.miletra.expression.ExpressionException(msg);
            }

            // The form cache's list is returned as it is, with none of the link's period or key
            // handling that findItem applies.
            return formCache.GetDataRows(colCoord);
        }

        public virtual com.miletra.lists.IntList findMatchCols(int taskTag, string groupName, int rowCoord)
        {
            TaskLinkInfo linkTask = taskTag == 0 ? null : Cache.GetLinkedTask(TaskId, taskTag);
            if (taskTag > 0 && linkTask == null)
            {
                throw new com.miletra.expression.ExpressionException("关联任务设置无效");
            }

            int findInTaskId = linkTask == null ? TaskId : linkTask.LinkTaskId;
            FormCache formCache;
            string msg = ViewDefinitions.ParseGetForm(findInTaskId, groupName, out formCache);
            if (msg != null)
            {
                throw new com.miletra.expression.ExpressionException(msg);
            }

            // Mirrors findMatchRows with rows and columns swapped, using the same task and form
            // resolution.
            return formCache.GetDataCols(rowCoord);
        }

        #endregion
    }
}
