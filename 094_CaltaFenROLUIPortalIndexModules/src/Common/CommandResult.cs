/*
 * Outcome of an operation as a success flag and a message, both set by the constructor and still
 * writable afterwards.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{
    public class CommandResult
    {
        public CommandResult(bool result, string message)
        {
            Result = result;
            Message = message;
        }

        public bool Result { get; set; }

        public string Message { get; set; }
    }
}
