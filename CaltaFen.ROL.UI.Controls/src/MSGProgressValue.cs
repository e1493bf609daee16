using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The message a model sends to move a progress bar: Value is the percentage done (100 when
    /// finished, -1 when no job runs), Message what the running step says.
    /// </summary>
    [Serializable]
    public class MSGProgressValue
    {
        public MSGProgressValue(int value)
            : this(value, null)
        {
        }

        public MSGProgressValue(int value, string message)
        {
            Value = value;
            Message = message;
        }

        public int Value { get; private set; }

        public string Message { get; private set; }
    }
}
