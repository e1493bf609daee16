using com.miletra.expression.executors;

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
            throw new System.ArgumentOutOfRangeException("index");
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
                    child.InitContext(this, context);
                    child.InitContext(context);
                }
            }
        }
    }
}
