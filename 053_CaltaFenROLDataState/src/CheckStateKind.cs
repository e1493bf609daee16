namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// Information types of IDataUploadExtend's state information records: the marker that the
    /// check failed before upload (1, as ToolBarPlug passes at the same place).
    /// </summary>
    public static class CheckStateKind
    {
        public const int CheckFailedBeforeUpload = 1;
    }
}
