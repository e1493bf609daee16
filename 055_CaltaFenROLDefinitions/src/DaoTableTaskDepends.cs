namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the task dependence table (TASKDEPENDENCE, as TaskDependDAO reads it); the
    /// values are those of ParamTableFieldConst.
    /// </summary>
    public static class DaoTableTaskDepends
    {
        public const string TSK_ID = ParamTableFieldConst.DTS_TASK;
        public const string DTS_FUNTYPE = ParamTableFieldConst.DTS_FUNTYPE;
        public const string DTS_DATA = ParamTableFieldConst.DTS_DATA;
    }
}
