namespace CaltaFen.ROL.FormDataIO
{
    public enum FileType
    {
        None = 0, Txt = 1, Excel = 2, Excel2007 = 3,
        EXCEL = Excel,
        EXCEL2007 = Excel2007,
        /// <summary>
        /// excel97 (BatchEditKeysModel)
        /// </summary>
        EXCEL97 = 4,
        /// <summary>
        /// new excel (ImportInsertEntityDataSource)
        /// </summary>
        NEW_EXCEL = 5,
        /// <summary>
        /// nodefined (ImportInsertEntityDataSource)
        /// </summary>
        NODEFINED = 6,
        /// <summary>
        /// null (BatchEditKeysModel)
        /// </summary>
        NULL = 7,
        /// <summary>
        /// text (ImportInsertEntityDataSource)
        /// </summary>
        TEXT = 8,
    }
}
