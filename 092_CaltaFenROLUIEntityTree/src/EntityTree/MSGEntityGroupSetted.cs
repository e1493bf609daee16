namespace CaltaFen.ROL.UI.EntityTree.EntityTree
{
    /// <summary>
    /// 委托设置消息
    /// </summary>
    public class MSGEntityGroupSetted
    {
        /// <summary>
        /// 操作类型 Add\Modify\Delete
        /// </summary>
        public string Operation;

        /// <summary>
        /// 委托方案ID
        /// </summary>
        public int EntityGroupId;

        /// <summary>
        /// 环境视图ID
        /// </summary>
        public int EntityViewId;

        /// <summary>
        /// 委托方案优先级。true:高;false:低
        /// </summary>
        public bool Priority;

        /// <summary>
        /// 委托设置消息构造函数
        /// </summary>
        /// <param name="operation">委托操作类型</param>
        /// <param name="entityGroupId">委托方案ID</param>
        /// <param name="entityViewId">环境视图ID</param>
        /// <param name="priority">优先级</param>
        public MSGEntityGroupSetted(string operation, int entityGroupId, int entityViewId, bool priority)
        {
            Operation = operation;
            EntityGroupId = entityGroupId;
            EntityViewId = entityViewId;
            Priority = priority;
        }
    }

    /// <summary>
    /// 委托操作类型
    /// </summary>
    public class EntityGroupOperation
    {
        /// <summary>
        /// 添加操作
        /// </summary>
        public const string Add = "Add";

        /// <summary>
        /// 修改操作
        /// </summary>
        public const string Modify = "Modify";

        /// <summary>
        /// 删除操作
        /// </summary>
        public const string Delete = "Delete";

        /// <summary>
        /// 空操作
        /// </summary>
        public const string None = "None"; 
    }
}
