namespace CaltaFen.ROL.StaticNames
{
    /// <summary>
    /// 系统中的一些静态变量
    /// </summary>
    public static class StaticName
    {
        /// <summary>
        /// These are public mutable fields, so any caller can reassign a caption.
        /// </summary>
        public static string Upload = "上报";
        public static string Confirm = "确认";
        public static string Return = "退回";
    }
}
