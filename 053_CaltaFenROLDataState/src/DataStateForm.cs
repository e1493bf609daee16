namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 上报状态中的表单：表单ID为0的状态行代表整个单位（主表）的状态
    /// </summary>
    public static class DataStateForm
    {
        /// <summary>
        /// 代表整个单位的表单ID
        /// </summary>
        public const int MasterFormId = 0;
    }
}
