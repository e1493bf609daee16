namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// The field column of the field group link table (FieldGroupLinkDAOHelper.FD_ID).
    /// </summary>
    public static class FieldGroupFieldDefine
    {
        public const string _FD_ID = FieldGroupLinkDAOHelper.FD_ID;
    }
}
