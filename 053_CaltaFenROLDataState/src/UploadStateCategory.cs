namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// The form id under which IDataUploadExtend keeps a state information record of the unit
    /// as a whole when it is submitted form by form (0, as ToolBarPlug passes at the same place).
    /// </summary>
    public static class UploadStateCategory
    {
        public const int SubmitByForm = 0;
    }
}
