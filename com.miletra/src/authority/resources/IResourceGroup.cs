/*
 * Extends an item with group data: a parent key, a condition flag and expression, and a
 * virtual-children root key.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源组：可以有上级组；条件组按条件表达式包含资源；虚拟组的下级取自另一棵树的根。
    /// </summary>
    public interface IResourceGroup : IResItem
    {
        object ParentGroupKey { get; }

        bool IsConditional { get; }

        string ConditionExpression { get; }

        object VirtualChildrenRootKey { get; }
    }
}
