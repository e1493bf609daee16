/*
 * Declares the export control's provider interface, which the ModelProvider attribute binds to
 * DataInuptExportProvider. It carries the chosen file type as a free string and two flags for
 * exporting background colours and print labels.
 */
using System.Web;

using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.BLL;


using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.SystemOption;
using CaltaFen.Nep.Extensions;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Model;

using CaltaFen.ROL.UI.DataInput.Plugin.MSG;


namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(DataInuptExportProvider))]
    public interface IDataInuptExportProvider : IWebFormProvider
    {
        string FileType { get; set; }

        bool IsExpBackColor { get; set; }
        bool IsExpPrintLabel { get; set; }
    }
}
