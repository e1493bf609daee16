/*
 * Carries the previous and new task ids, both zero until set; its type string is its full name.
 */
using System;
using CaltaFen.ROL.UI.Model;
namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class TaskChangeMsg
    {
        public Int32 OldTaskId { get; set; }
        public Int32 TaskId { get; set; }
        public TaskChangeMsg()
        { }
        public static string MsgTypeStr = typeof(TaskChangeMsg).FullName;
    }
}
