/*
 * Holds the upload progress page's message, scheme id and alert values as plain auto-properties
 * with no logic of their own.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep.Util;
using CaltaFen.Nep.Expression;

namespace CaltaFen.ROL.UI.DataInput
{
    public class UploadProcessCtrlProvider : WebFromProvider, IUploadProcessCtrlProvider
    {
        public string ShowMessage { get; set; }
        public string SchemeId { get; set; }
        public string AlertMsg { get; set; }

    }
}
