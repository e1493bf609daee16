using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.Mapping.FormulaMapping;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    /// <summary>
    /// The schemes of a task: its formula schemes that the user may read, listed for the client
    /// as options in the form of the task, period and data-area lists, the first one selected.
    /// </summary>
    public partial class TaskSelectExModel
    {
        /// <summary>
        /// The option list of the task's schemes and the scheme selected at first (the first one);
        /// a task without schemes gives an empty list and no scheme.
        /// </summary>
        protected virtual void GetAllSchemeInfo(TaskDefine currentTask, out string schemeString, out object currentScheme)
        {
            schemeString = string.Empty;
            currentScheme = null;
            if (currentTask == null)
            {
                return;
            }
            StringBuilder schemeBuilder = new StringBuilder();
            foreach (FormulaSchemeDefine scheme in DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormulaSchemeDefines(currentTask.ID))
            {
                if (currentScheme == null)
                {
                    currentScheme = scheme;
                    schemeBuilder.Append("<option selected='selected' value='").Append(scheme.ID).Append("'>").Append(scheme.Title).Append("</option>");
                }
                else
                {
                    schemeBuilder.Append("<option value='").Append(scheme.ID).Append("'>").Append(scheme.Title).Append("</option>");
                }
            }
            schemeString = schemeBuilder.ToString();
        }

        /// <summary>
        /// Tells the models of the page that the selected formula scheme has changed (the message
        /// the formula scheme list sends on a new choice).
        /// </summary>
        protected virtual void SchemeChange(object currentScheme)
        {
            SendMessage(new MsgSchemeListChange());
        }
    }
}
