/*
 * Serializable entity node that carries an integer ID, a title, a tooltip, a child flag and an
 * arbitrary Tag.
 */
using System;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    [Serializable]
    public class EntityItem
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string ToolTip { get; set; }
        public bool HasChildren { get; set; }
        public object Tag { get; set; }
        public bool SupportDatedVersion { get; set; }

        /// <summary>
        /// The constructor does not set SupportDatedVersion, so it stays false until assigned.
        /// </summary>
        public EntityItem(int id, string title, string toolTip, object tag, bool hasChildren) {
            this.ID = id;
            this.Title = title;
            this.ToolTip = toolTip;
            this.Tag = tag;
            this.HasChildren = hasChildren;
        }
    }
}
