/*
 * Derives a child entity category from a parent entity category. Operations are paired by
 * position, parent operation i to child operation i, and the code reads operations 0 to 7 from
 * both operation sets. Resource keys map through unchanged in both directions: a child key's only
 * parent is the same key, and a set of parent keys yields the same keys as children.
 */
using com.miletra.authority.resources;
using CaltaFen.ROL.Authority;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    internal class EntityResourceCategoryDerive : ResourceCategoryDerive
    {
        public EntityResourceCategoryDerive(EntityResourceCategory childCategory, EntityResourceCategory parentCategory)
            : base(childCategory, parentCategory)
        {
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(0), childCategory.OperationSet.getOperation(0)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(1), childCategory.OperationSet.getOperation(1)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(2), childCategory.OperationSet.getOperation(2)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(3), childCategory.OperationSet.getOperation(3)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(4), childCategory.OperationSet.getOperation(4)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(5), childCategory.OperationSet.getOperation(5)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(6), childCategory.OperationSet.getOperation(6)));
            addOperationMap(new OperationMap(parentCategory.OperationSet.getOperation(7), childCategory.OperationSet.getOperation(7)));
        }
        public override System.Collections.Generic.ICollection<object> getParentResource(object childResource)
        {
            return new object[] { childResource };
        }

        public override System.Collections.Generic.ICollection<object> getChildResources(System.Collections.Generic.ICollection<object> parentResources)
        {
            // Copies the keys into a new array of the same size, in the collection's enumeration
            // order, so the caller gets its own collection.
            var result = new object[parentResources.Count];
            var i = 0;
            foreach (var key in parentResources)
            {
                result[i] = key;
                i++;
            }
            return result;
        }
    }
}
