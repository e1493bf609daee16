using System;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Authority
{
    internal class TableResourceGroup : ResourceGroupImpl, com.miletra.authority.resources.IResourceGroup
    {
        /// <summary>
        /// Unused in key building: table keys are "td_" strings. Only the visited check in
        /// FieldResourceCategory uses it.
        /// </summary>
        public const int TableOffset = 1342177280; // 0x50000000;

        public TableResourceGroup(TableDefine tableDefine)
        {
            // Ids above 0x2FFFFFFF are rejected.
            if (tableDefine.ID > 805306367) // 0x2FFFFFFF
            {
                throw new ArgumentException("TableDefine.ID过大");
            }
            this.ResKey = GetTableKey(tableDefine.ID);
            this.Title = tableDefine.Title;
            // The parent is the owner field group's "fgd_" key, built from the owner group id.
            this.ParentGroupKey = FieldGroup.FieldGroupResourceKeyPrefix + tableDefine.OwnerGroupID;
        }

        public TableResourceGroup(DataDefinitionsCache cache, int groupKey)
            : this(cache.DataController.QueryTableDefine(groupKey))
        {
        }

        public static Object GetTableKey(int tableId)
        {
            return "td_" + tableId;
        }

        /// <summary>
        /// Hides the base getter; the interface is implemented again so that it sees this value too.
        /// </summary>
        public new object ParentGroupKey { get; set; }

        object com.miletra.authority.resources.IResourceGroup.ParentGroupKey
        {
            get { return ParentGroupKey; }
        }
    }
}
