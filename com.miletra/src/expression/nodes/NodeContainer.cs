/*
 * Base class for anything that holds expression nodes. A subclass exposes its direct children
 * through ChildCount and GetChild, and every other member here walks the tree through those two
 * alone. The walks cover dynamic-data and statistic checks, type search, visitors, release of
 * parse-only data, context set-up and the query-field passes. The base reports no children, so a
 * leaf needs to override nothing. Null children are skipped by every walk, so a subclass may
 * report a slot that holds no node.
 */
using com.miletra.expression.executors;
using com.miletra.expression.query;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 包含表达式节点的对象。InitContext 把执行环境逐层传给所包含的节点。
    /// </summary>
    public abstract class NodeContainer
    {
        /// <summary>直接包含的节点数</summary>
        public virtual int ChildCount
        {
            get { return 0; }
        }

        /// <summary>第 index 个直接包含的节点</summary>
        public virtual Node GetChild(int index)
        {
            // With the base ChildCount of 0 no index is valid, so any call on a leaf lands here.
            throw new System.ArgumentOutOfRangeException("index");
        }

        /// <summary>是否引用了需要运行时取数的数据（如指标、变量）</summary>
        public virtual bool ContainsDynamicData
        {
            get
            {
                // Stops at the first child that reports dynamic data, so a leaf with no override
                // yields false.
                for (int i = 0, n = ChildCount; i < n; i++)
                {
                    Node child = GetChild(i);
                    if (child != null && child.ContainsDynamicData)
                        return true;
                }
                return false;
            }
        }

        /// <summary>是否含有统计数据（带统计限定的数据节点）</summary>
        public virtual bool ContainsStatisticData
        {
            get
            {
                for (int i = 0, n = ChildCount; i < n; i++)
                {
                    Node child = GetChild(i);
                    if (child != null && child.ContainsStatisticData)
                        return true;
                }
                return false;
            }
        }

        /// <summary>本对象（是节点时）或所包含的节点中第一个 type 类型的节点，没有时为 null</summary>
        public Node FindNode(System.Type type)
        {
            // The object itself is tested first, so a match on the root wins over any descendant.
            // A Node's own FindNode then recurses depth first, left to right.
            Node self = this as Node;
            if (self != null && type.IsInstanceOfType(self))
                return self;
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                Node found = child == null ? null : child.FindNode(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>对所包含的每个节点（逐层，先父后子）调用 processor</summary>
        public void ForAllChild<T>(ExpressionNodeProcessor<T> processor, T data)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                {
                    // The processor sees a child before that child's own children, so a parent is
                    // always handled before its subtree. The container itself is never passed to
                    // the processor.
                    processor(child, data);
                    child.ForAllChild(processor, data);
                }
            }
        }

        /// <summary>释放只在解析时需要的信息</summary>
        public virtual void releaseParsingInfo()
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.releaseParsingInfo();
            }
        }

        /// <summary>
        /// 用全局环境初始化所包含的每个节点。
        /// </summary>
        public virtual void InitContext(ExprGlobalContext context)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                {
                    // Each child is first given its container along with the context, and then
                    // recurses into its own children. A child therefore knows its parent before
                    // its descendants are set up.
                    child.InitContext(this, context);
                    child.InitContext(context);
                }
            }
        }

        /// <summary>所包含的节点读取的查询字段（每次取得新的集合）</summary>
        public virtual QueryFields QueryFields
        {
            get
            {
                // Each read builds and fills a fresh QueryFields, so callers may change the result
                // without touching the tree, but each access repeats the whole walk.
                QueryFields fields = new QueryFields();
                ListDynamicFields(fields);
                return fields;
            }
        }

        /// <summary>列出读取的查询字段，默认列出所包含的各节点的字段</summary>
        protected virtual void ListDynamicFields(QueryFields fields)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.ListDynamicFields(fields);
            }
        }

        /// <summary>
        /// 把查询字段之外要一并查询的内容（关联取值、SQL 表达式列）加入查询区域，缺省收集所包含的各节点的。
        /// </summary>
        public virtual void CollectQueryDetails(QueryAllocator allocator, QueryRegion queryRegion)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.CollectQueryDetails(allocator, queryRegion);
            }
        }

        /// <summary>为本对象及所包含的全部节点分配查询字段</summary>
        public void AllocAllQueryFields(QueryAllocator allocator)
        {
            // Public entry to the protected, overridable AllocQueryFields. A subclass changes how
            // allocation works by overriding that method, not this one.
            AllocQueryFields(allocator);
        }

        /// <summary>分配查询字段，默认为所包含的各节点分配</summary>
        protected virtual void AllocQueryFields(QueryAllocator allocator)
        {
            for (int i = 0, n = ChildCount; i < n; i++)
            {
                Node child = GetChild(i);
                if (child != null)
                    child.AllocQueryFields(allocator);
            }
        }
    }
}
