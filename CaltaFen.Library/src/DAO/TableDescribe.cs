using System.Collections.Generic;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// A table as it is created or altered: its name, owner, comment, columns and primary key.
    /// </summary>
    public class TableDescribe
    {
        public string Name { get; set; }

        /// <summary>The owner (schema); empty for the connection's own.</summary>
        public string Owner { get; set; }

        /// <summary>The table's comment.</summary>
        public string Commonts { get; set; }

        /// <summary>The columns by their database names.</summary>
        public Dictionary<string, FieldItem> FielItemList { get; set; }

        /// <summary>Whether the primary key (of the IsKey columns) is made with the table.</summary>
        public bool IsCreatePrimaryKey { get; set; }

        public string PrimaryKeyName { get; set; }
    }
}
