using System;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// Sent by the form chooser when it opens, so that its form tree loads again: the task whose
    /// forms it shows (TaskId), whether the forms come from the calling module
    /// (IsGetFormDefineByOut) and the name of that module (CallFormChooseModuleTitle).
    /// </summary>
    [Serializable]
    public class MsgInitFormTree
    {
        public string CallFormChooseModuleTitle { get; set; }

        public bool IsGetFormDefineByOut { get; set; }

        public int TaskId { get; set; }
    }
}
