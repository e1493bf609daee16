/*
 * Carries the batch-download page's state: the loading indicator code, the confirmation and
 * message texts set after the wizard finishes, and the module and tab references of IModulePara.
 */
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.authority.context;
using CaltaFen.ROL.UI.Controls.ViewModel;
using ICSharpCode.SharpZipLib.Zip;

namespace CaltaFen.ROL.UI.DataInput
{
    public class AttachmentsBatchDownsProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IAttachmentsBatchDownsProvider, CaltaFen.ROL.UI.Common.Wizard.IModulePara
    {
        public string AlertMsg { get; set; }
        public string ShowLoading { get; set; }
        public string ConfirmMsg { get; set; }
        public string NothingDown { get; set; }
        public string ModuleRef { get; set; }
        public string TabRef { get; set; }
    }
}
