/*
 * Works out which query templates and template groups of one FunType are shared. The constructor
 * reads the groups and templates from the controller into a tree, then walks it from the top. An
 * item counts as shared when its ShareType is Share, or Inherit under a shared parent. The ResKey
 * of each shared item goes into Hash, which is complete once construction ends.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    /// <summary>
    /// 权限计算类
    /// </summary>
    public class SharePolicy
    {
        CaltaFen.ROL.Query.IRunTimeQueryController cache;

        int funType;

        private HashSet<object> hash;
        public HashSet<object> Hash
        {
            get
            {
                return hash;
            }
        }

        class TreeItem
        {
            public object Key;
            public QueryModalShareType ShareType;
            public List<TreeItem> Child = new List<TreeItem>();
            public bool Share = false;

            public TreeItem(object key, QueryModalShareType shareType)
            {
                this.Key = key;
                this.ShareType = shareType;
            }

        }

        public SharePolicy(CaltaFen.ROL.Query.IRunTimeQueryController cache, int funType)
        {
            this.cache = cache;
            this.funType = funType;
          
            hash = new HashSet<object>();

            // The root stands in for no item and is never shared, so a top-level Inherit item
            // stays unshared. Its key never enters Hash.
            TreeItem treeRoot = new TreeItem(0, QueryModalShareType.Inherit);
            foreach (var group in cache.GetRootQueryModalGroups(this.funType))
            {
                treeRoot.Child.Add(GetTree(group));
            }
            foreach (var modal in cache.GetRootQueryModals(this.funType))
            {
                treeRoot.Child.Add(new TreeItem(modal.ResKey,modal.ShareType));
            }
            SetShare(treeRoot);

        }

        /// <summary>
        /// Adds the group's templates first, then each child group, built the same way.
        /// </summary>
        TreeItem GetTree(QueryModalGroup group)
        {
            var item = new TreeItem(group.ResKey, group.ShareType);
            foreach (var modal in cache.GetQueryModalByGroupID(group.ID,this.funType))
            {
                item.Child.Add(new TreeItem(modal.ResKey,modal.ShareType));
            }
            foreach (var chidGroup in cache.GetChildQueryModalGroups(group.ID, this.funType))
            {
                item.Child.Add(GetTree(chidGroup));
            }
            return item;
        }

        void SetShare(TreeItem treeItem)
        {
            foreach (var item in treeItem.Child)
            {
                // Example: a Share group gives an Inherit child Share, and that child passes it to
                // its Inherit children. A child with any other ShareType stays unshared, and so do
                // its Inherit descendants.
                if ((item.ShareType == QueryModalShareType.Inherit && treeItem.Share) 
                    || item.ShareType == QueryModalShareType.Share)
                {
                    item.Share = true;
                    if (!hash.Contains(item.Key))
                    {
                        hash.Add(item.Key);
                    }
                }
                // Recurses below unshared items too, so a Share item deeper down is still found.
                SetShare(item);
            }
        }

    }
}
