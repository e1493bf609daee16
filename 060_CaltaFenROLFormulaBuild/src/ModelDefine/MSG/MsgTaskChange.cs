/*
 * Message carrying a task id that only the constructor can set.
 */
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG {
    public class MsgTaskChange {
        public MsgTaskChange(int taskId) {
            TaskId = taskId;
        }
        public int TaskId { get; private set; }
    }
}
