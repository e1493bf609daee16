/*
 * Mirrors the four ITaskDependDAO calls and adds a method that returns a controller of this same
 * interface type.
 */
namespace CaltaFen.ROL.Definitions {
    public interface ITaskDependRuntimeController {
        int TaskDependInsert(ITaskDepend depend);
        int TaskDependUpdate(ITaskDepend depend);
        bool TaskDependCheck(int task, TaskDependFunType type);
        ITaskDepend QueryOneTaskDepend(int task, TaskDependFunType type);

        ITaskDependRuntimeController getRuntimeController();
    }
}
