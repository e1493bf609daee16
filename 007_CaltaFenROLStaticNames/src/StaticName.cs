/*
 * Holds fixed Chinese display labels for workflow actions, states and comments as static string
 * fields.
 */
namespace CaltaFen.ROL.StaticNames
{
    /// <summary>
    /// 系统中的一些静态变量
    /// </summary>
    public static class StaticName
    {
        /// <summary>
        /// These are plain mutable static fields, so an assignment anywhere changes the label for
        /// every reader.
        /// </summary>
        public static string Upload = "上报";
        public static string Confirm = "确认";
        public static string Return = "退回";
        public static string State = "状态";
        public static string Comment = "批注";
        public static string TaskState = "任务状态";
        public static string LookComment = "查看批注";
        public static string SubCheck = "跨任务审核";
    }
}
