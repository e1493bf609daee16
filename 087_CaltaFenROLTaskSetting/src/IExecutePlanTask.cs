/*
 * Task runner contract: parameter lookup by plan task id, run, and log retrieval.
 */
namespace CaltaFen.ROL.TaskSetting
{
    public interface IExecutePlanTask
    {
        object GetParameter(int planTaskId);
        void Run(object o);
        string GetRunLog(object o);
    }
}
