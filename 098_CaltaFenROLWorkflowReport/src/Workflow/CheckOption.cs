/*
 * Flag set of check levels; each value is a separate bit, so levels can be combined.
 */
namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    /// <summary>
    /// 检查选项，用于指明使用哪些检查
    /// </summary>
    [System.Flags]
    public enum CheckOption
    {
        Infor = 1<<0,
        Warning = 1 << 1,
        Error = 1 << 2,
    }
}
