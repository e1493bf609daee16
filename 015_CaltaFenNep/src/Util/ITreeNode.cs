/*
 * Describes a generic tree node: its payload, a parent link, ordered children reachable by index
 * or enumerator, and operations that add, remove or move nodes at either end of a parent's child
 * list.
 */
using System.Collections.Generic;

namespace CaltaFen.Nep.Util
{
    public interface ITreeNode<T>
    {
        T Data { get; }
        ITreeNode<T> Parent { get; }
        /// <summary>
        /// 迁移到指定节点的子节点列表后端。
        /// 注：从一个节点树迁移到另一个节点树会处理数节点和子节点的父子关系。
        /// </summary>
        void MoveTo(ITreeNode<T> parent);
        /// <summary>
        /// 迁移到指定节点的子节点列表前端。
        /// 注：从一个节点树迁移到另一个节点树会处理数节点和子节点的父子关系。
        /// </summary>
        void MoveToAhead(ITreeNode<T> parent);

        IEnumerator<ITreeNode<T>> Children { get; }
        int ChildCount { get; }
        ITreeNode<T> GetChild(int index);

        void RemoveFromParent();

        /// <summary>
        /// 添加子节点到子节点列表后端。
        /// </summary>
        ITreeNode<T> AddChild(T childData);
        /// <summary>
        /// 添加子节点到子节点列表前端。
        /// </summary>
        ITreeNode<T> AddChildAhead(T childData);
        /// <summary>
        /// Returns the removed child's data, not the node itself.
        /// </summary>
        T RemoveChildAt(int index);

        void ClearChildren();
    }
}
