using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Thrown when a task cannot be added or updated because its code or file prefix is already
    /// held by another task.
    /// </summary>
    public class TaskInsertException : Exception
    {
        public TaskInsertException(string message)
            : base(message)
        {
        }
    }
}
