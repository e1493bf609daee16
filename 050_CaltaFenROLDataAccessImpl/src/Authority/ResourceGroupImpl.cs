/*
 * Minimal settable IResourceGroup holding a key and a title; it is never conditional and reports
 * no parent, condition expression or virtual children root, so each instance stands as a plain
 * top-level group.
 */
using System;
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    public class ResourceGroupImpl : IResourceGroup
    {
        #region IResourceGroup 成员

        #region IResItem 成员

        public Object ResKey { get; set; }

        public string Title { get; set; }

        #endregion

        public object ParentGroupKey
        {
            get { return null; }
        }

        public bool IsConditional
        {
            get { return false; }
        }

        public string ConditionExpression
        {
            get { return null; }
        }

        public object VirtualChildrenRootKey
        {
            get { return null; }
        }

        #endregion
    }
}
