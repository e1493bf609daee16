/*
 * Grid save message carrying an error message, an FxZdm string and field values keyed by field
 * definition.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgGridSave
    {
        public string ErrorMsg { get; set; }

        public string FxZdm { get; set; }

        public Dictionary<FieldDefine, object> EntityFieldValues { get; set; }
    }
}
