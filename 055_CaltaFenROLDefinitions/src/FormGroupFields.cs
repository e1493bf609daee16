namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the form group table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class FormGroupFields
    {
        public const string Id = ParamTableFieldConst.FMGP_ID;
        public const string TaskId = ParamTableFieldConst.FMGP_TaskId;
    }
}
