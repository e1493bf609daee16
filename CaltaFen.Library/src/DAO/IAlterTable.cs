using CaltaFen.Nep.DA;

namespace CaltaFen.Library.DAO
{
    /// <summary>Brings a table in the database to a new description, keeping its data.</summary>
    public interface IAlterTable
    {
        /// <summary>
        /// Alters the table newTable.Name (as it stands in the database; oldTable names it) to the
        /// columns and primary key of newTable.
        /// </summary>
        void ReconstructTable(IDao dao, TableDescribe newTable, TableDescribe oldTable);
    }
}
