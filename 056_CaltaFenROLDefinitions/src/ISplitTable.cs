/*
 * Splits a source table into new tables, creates a table and deletes fields from one, with split
 * and delete using a caller-supplied data access object.
 */
using System.Collections.Generic;
using com.miletra.dna.core.spi.database;
namespace CaltaFen.ROL.Definitions
{
    public interface ISplitTable
    {
        void SplitTable(SplitTableInfo SrcTableObj, List<SplitTableInfo> newSplitTables, CaltaFen.Nep.DA.IDao dao);
        void CreateTable(SplitTableInfo spTable);
        void DeleteTableFields(TableDefine table, List<FieldDefine> fields, CaltaFen.Nep.DA.IDao dao);
    }
}
