/*
 * Exposes a data area as an authority resource group. The caller sets the key and title, and the
 * rest are fixed: no parent group, no condition and no virtual children root.
 */
using com.miletra.authority.resources;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    class DataAreaResourceGroup : IResourceGroup
    {
        #region IResourceGroup 成员

        public object ResKey
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public object ParentGroupKey
        {
            get { return  null; }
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
