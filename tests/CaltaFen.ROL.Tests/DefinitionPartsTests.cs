using System.Collections.Generic;
using System.IO;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Export (part 057) and data transfer (part 054): a grid saved as the dat file the Excel
    /// converter reads, and the insert statement the middle-base import writes rows with.
    /// </summary>
    public class DefinitionPartsTests
    {
        [Fact]
        public void ExportSavesTheGridAsADatFileThatReadsBackCellForCell()
        {
            GridData grid = new GridData(2, 2);
            grid.setCellData(1, 1, "营业收入");
            string path = Path.Combine(Path.GetTempPath(), "defs-" + System.Guid.NewGuid().ToString("N") + ".dat");
            try
            {
                Assert.Equal(path, new CaltaFen.ROL.Export.Export().SaveAsDatFile(grid, path));
                GridData back = GridData.bytesToGrid(File.ReadAllBytes(path));
                Assert.Equal("营业收入", back.getCellData(1, 1));
                Assert.Equal(2, back.RowCount);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ImportInsertStatementBindsEachColumnAndReadsDatesThroughToDate()
        {
            var fields = new List<FieldItem>
            {
                new FieldItem { ColumnDbName = "DWDM", DbDataType = DataType.String },
                new FieldItem { ColumnDbName = "TBRQ", DbDataType = DataType.Date }
            };
            Assert.Equal("INSERT INTO T_DW(DWDM,TBRQ )  VALUES(:DWDM,TO_DATE (:TBRQ,'yyyy-mm-dd HH24:mi:ss') ) ",
                Utility.GenInSertSql(fields, "T_DW").ToString());
            Assert.Null(Utility.GenInSertSql(new List<FieldItem>(), "T_DW"));
        }
    }
}
