using System;

namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// The value that one task uses for a system option (code and group), in place of the
    /// system-wide one. The server sends a list of these for an option that tasks may set.
    /// </summary>
    [Serializable]
    public class SystemOptionRelatedTask
    {
        /// <summary>
        /// The option's code (S_CODE).
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The option's group (S_GROUP).
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// The task that uses the value.
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// The value the task uses.
        /// </summary>
        public object UseValue { get; set; }
    }
}
