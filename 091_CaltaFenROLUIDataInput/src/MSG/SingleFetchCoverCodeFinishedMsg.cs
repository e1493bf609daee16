/*
 * Carries one message string; the constant gives a value callers can compare it with, and the
 * empty constructor leaves it null.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class SingleFetchCoverCodeFinishedMsg
    {
        public const string SingleBatchFinished = "SingleBatchFinished";

        public string SingleBatchFinish { get; set; }

        public SingleFetchCoverCodeFinishedMsg() { }

        public SingleFetchCoverCodeFinishedMsg(string message)
        {
            this.SingleBatchFinish = message;
        }
    }
}
