/*
 * File formats that import and export code pass around as a FileType. Several names share a
 * numeric value, and so compare equal.
 */
namespace CaltaFen.ROL.FormDataIO
{
    public enum FileType
    {
        None = 0, Txt = 1, Excel = 2, Excel2007 = 3,
        /// <summary>
        /// EXCEL and NEW_EXCEL both equal Excel (2), and EXCEL2007 equals Excel2007 (3), so code
        /// cannot tell these names apart once a value is stored.
        /// </summary>
        EXCEL = Excel,
        EXCEL2007 = Excel2007,
        /// <summary>
        /// Excel97: the value BatchEditKeysModel.BatchEditByImport uses.
        /// </summary>
        EXCEL97 = 4,
        NEW_EXCEL = Excel,
        /// <summary>
        /// Nodefined: the value ImportInsertEntityDataSource uses.
        /// </summary>
        NODEFINED = 5,
        /// <summary>
        /// Null: the value BatchEditKeysModel.BatchEditByImport uses.
        /// </summary>
        NULL = 6,
        /// <summary>
        /// Text: the value ImportInsertEntityDataSource uses.
        /// </summary>
        TEXT = 7,
    }
}
