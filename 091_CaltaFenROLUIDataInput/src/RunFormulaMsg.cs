/*
 * An immutable message naming a form, a scheme and an action description; the setters are private,
 * so the values are fixed at construction.
 */
namespace CaltaFen.ROL.UI.DataInput
{
    public class RunFormulaMsg
    {
        public int FormId { get; private set; }

        public int SchemeId { get; private set; }

        public string ActionDesc { get; private set; }

        public RunFormulaMsg(int formId, int schemeId, string actionDesc)
        {
            this.FormId = formId;
            this.SchemeId = schemeId;
            this.ActionDesc = actionDesc;
        }
    }
}
