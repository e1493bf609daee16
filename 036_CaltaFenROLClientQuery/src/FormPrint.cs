/*
 * A UI control whose Actions list of name/value maps is bound by the designer's ProviderSource to
 * the print model defined in InitializeComponent.
 */
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.Query
{
    public partial class FormPrint : UIControl
    {
        public List<Dictionary<string, object>> Actions { get; set; }
        public FormPrint()
        {
            this.InitializeComponent();
        }
    }
}
