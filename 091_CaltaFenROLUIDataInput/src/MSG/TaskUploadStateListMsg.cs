/*
 * Carries a command name and its argument string, both stored exactly as given to the constructor.
 */
namespace CaltaFen.ROL.UI.DataInput.MSG
{
    public class TaskUploadStateListMsg
    {
        public TaskUploadStateListMsg(string commandName, string commandArgs)
        {
            CommandName = commandName;
            CommandArgs = commandArgs;
        }

        public string CommandName { get; set; }

        public string CommandArgs { get; set; }
    }
}
