/*
 * Holds one menu tab's key, title and code plus a list of child tabs of the same type, so nested
 * menus form a tree of these serializable objects.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 菜单数据
    /// </summary>
    [Serializable]
    public class CsMenuTabClass
    {
        public string Reskey
        {
            set;
            get;
        }
        public string Title
        {
            set;
            get;
        }
        public string Code
        {
            set;
            get;
        }
        private List<CsMenuTabClass> childmenutab;
        /// <summary>
        /// ChildMenuTab has no setter, so callers fill the list created in the constructor in place
        /// rather than replacing it.
        /// </summary>
        public List<CsMenuTabClass> ChildMenuTab
        {
            get
            {
                return this.childmenutab;
            }
        }
        public CsMenuTabClass()
        {
            childmenutab = new List<CsMenuTabClass>();
        }
    }
}
