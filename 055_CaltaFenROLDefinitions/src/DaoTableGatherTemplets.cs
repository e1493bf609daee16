/*
 * Aliases each gather-template column name to the matching ParamTableFieldConst constant, so both
 * names always hold the same text. Being const, they can serve as switch labels and attribute
 * arguments.
 */
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the gather template table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class DaoTableGatherTemplets
    {
        public const string GT_ID = ParamTableFieldConst.GATHER_TEMPLET_ID;
        public const string GT_Order = ParamTableFieldConst.GATHER_TEMPLET_ORDER;
        public const string GT_TaskId = ParamTableFieldConst.GATHER_TEMPLET_TASKID;
        public const string GT_Name = ParamTableFieldConst.GATHER_TEMPLET_NAME;
        public const string GT_XML = ParamTableFieldConst.GATHER_TEMPLET_XML;
        public const string GT_Description = ParamTableFieldConst.GATHER_TEMPLET_DESCRIPTION;
        public const string GT_User = ParamTableFieldConst.GATHER_TEMPLET_USER;
        public const string GT_IsDefault = ParamTableFieldConst.GATHER_TEMPLET_IS_DEFAULT;
    }
}
