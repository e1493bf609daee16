namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the form group link table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class FormGroupLinkFields
    {
        public const string GroupId = ParamTableFieldConst.GL_GROUPID;
        public const string FormId = ParamTableFieldConst.GL_FORMID;
    }
}
