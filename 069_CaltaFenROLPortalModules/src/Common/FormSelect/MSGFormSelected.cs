/*
 * Message carrying the selected form codes as one string. The model's Submit sends it with the
 * codes joined by semicolons.
 */
using CaltaFen.ROL.BasicBizServices;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    public class MSGFormSelected
    {
        public string SelectedForm { get; set; }

        public MSGFormSelected()
        {
        }

        public MSGFormSelected(string formCodes)
        {
            this.SelectedForm = formCodes;
        }
    }
}
