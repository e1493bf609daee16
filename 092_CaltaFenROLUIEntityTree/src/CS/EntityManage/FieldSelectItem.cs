/*
 * Serializable pairing of a field code and title with a Gid, used as a selectable item.
 */
using System;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    [Serializable]
    public class FieldSelectItem
    {
        public string Gid { get; set; }
        public string FieldCode { get; set; }
        public string FieldTitle { get; set; }

        public FieldSelectItem(){}
        public FieldSelectItem(string gid, string fieldCode, string fieldTitle)
        {
            this.Gid = gid;
            this.FieldTitle = fieldTitle;
            this.FieldCode = fieldCode;
        }

        /// <summary>
        /// Formatting the item as text gives its title, not its code or Gid.
        /// </summary>
        public override string ToString()
        {
            return this.FieldTitle;
        }
    }

}
