/*
 * Pairs a child resource category with a parent category and keeps a list of operation pairs that
 * subclasses register, usually while they are being built. getParentOperation scans that list to
 * turn a child operation index into the parent operation. Subclasses supply the key mapping
 * between child and parent resources in both directions.
 */
using System.Collections.Generic;


namespace com.miletra.authority.resources
{
    /// <summary>
    /// 权限的派生：子类别的资源在自身及其组都没有设置时，取其父资源（父类别中的资源）上映射操作的权限。
    /// 子类给出子资源与父资源的对应，构造时用 addOperationMap 登记父操作到子操作的映射。
    /// </summary>
    public abstract class ResourceCategoryDerive
    {
        /// <summary>空的资源键集合</summary>
        protected static readonly ICollection<object> EmptyCollection = new object[0];

        /// <summary>
        /// Scanned in registration order, so if two maps share a child operation index, the first
        /// one registered wins.
        /// </summary>
        private readonly List<OperationMap> _operationMaps = new List<OperationMap>();

        protected ResourceCategoryDerive(ResourceCategory childCategory, ResourceCategory parentCategory)
        {
            ChildCategory = childCategory;
            ParentCategory = parentCategory;
        }

        public ResourceCategory ChildCategory { get; private set; }

        public ResourceCategory ParentCategory { get; private set; }

        protected void addOperationMap(OperationMap map)
        {
            _operationMaps.Add(map);
        }

        /// <summary>子操作所映射的父操作，没有映射时为 null</summary>
        public Operation getParentOperation(int childOperationIndex)
        {
            foreach (OperationMap map in _operationMaps)
            {
                // Matches on the child operation's Index alone, so callers pass an index rather
                // than an Operation. With no maps registered the loop ends at once and the method
                // returns null.
                if (map.ChildOperation.Index == childOperationIndex)
                    return map.ParentOperation;
            }
            return null;
        }

        /// <summary>子资源所对应的父资源键</summary>
        public abstract ICollection<object> getParentResource(object childResource);

        /// <summary>父资源所对应的子资源键</summary>
        public abstract ICollection<object> getChildResources(ICollection<object> parentResources);

        /// <summary>父类别的一个操作对应子类别的一个操作</summary>
        public class OperationMap
        {
            public OperationMap(Operation parentOperation, Operation childOperation)
            {
                ParentOperation = parentOperation;
                ChildOperation = childOperation;
            }

            public Operation ParentOperation { get; private set; }

            public Operation ChildOperation { get; private set; }
        }
    }
}
