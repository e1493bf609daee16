namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// One column of a primary key, unique constraint or index of a table, as the catalogue gives
    /// it and as the table export writes it out.
    /// </summary>
    public class ConstraintItem
    {
        public string TableName { get; set; }

        /// <summary>The table space (file group) that holds the index; null where there is none.</summary>
        public string TableSpace { get; set; }

        public string ConstraintName { get; set; }

        public string ColumnName { get; set; }

        /// <summary>The column's place in the constraint, from 1.</summary>
        public string OrdinalPosition { get; set; }

        public ConstraintType ConstraintType { get; set; }

        /// <summary>Whether the constraint belongs to a dynamic (per-period) table.</summary>
        public bool IsDynamic { get; set; }
    }
}
