/*
 * Holds an empty settings class; ActionCountController imports its namespace.
 */
namespace CaltaFen.ROL.Workflow.Report.Setting
{
    public class SysSetting
    {
    }
}
