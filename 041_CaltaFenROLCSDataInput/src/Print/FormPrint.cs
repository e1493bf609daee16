/*
 * A UI control exposing an Actions list, which the constructor's InitializeComponent call binds to
 * the providerFormPrint source.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.CS.DataInput.Print {

    public partial class FormPrint : CaltaFen.ROL.UI.Window.UIControl {
        public List<Dictionary<string, object>> Actions { get; set; }
        public FormPrint() {
            InitializeComponent();
        }
    }
}
