/*
 * Defines task dependency records, each a task id, a function type and a data string, and the DAO
 * that inserts, updates, checks and reads them.
 */
namespace CaltaFen.ROL.Definitions {
    public enum TaskDependFunType {
        Analysis = 0,
        /// <summary>
        /// Join hr.
        /// </summary>
        JoinHr = 1,
        /// <summary>
        /// Task model: the value AnalysisFormEditorBase.LoadData, AnalysisSelectModalModel.Submit and
        /// DataExportManager.GetModalIdsByFromIds use.
        /// </summary>
        TASK_Model = 2,
    }

    public interface ITaskDepend {
        int TaskId { get; set; }
        TaskDependFunType FunType { get; set; }
        string Data { get; set; }
    }

    public interface ITaskDependDAO {
        int TaskDependInsert(ITaskDepend depend);
        int TaskDependUpdate(ITaskDepend depend);
        /// <summary>
        /// Both the check and the single-record query identify a record by the task and function
        /// type pair.
        /// </summary>
        bool TaskDependCheck(int task, TaskDependFunType type);
        ITaskDepend QueryOneTaskDepend(int task, TaskDependFunType type);
    }
}
