using System;

namespace CaltaFen.ROL.UI.Common.FormSelect
{
    /// <summary>
    /// Sent when the form chooser closes with forms chosen: their ids as strings (FormIds) and as
    /// numbers (FormIdInts), and the name of the module that opened the chooser
    /// (CallFormChooseModule), so that a listener can tell whether the result is meant for it.
    /// </summary>
    [Serializable]
    public class MsgFormChooseResult
    {
        public string[] FormIds { get; set; }

        public int[] FormIdInts { get; set; }

        public string CallFormChooseModule { get; set; }
    }
}
