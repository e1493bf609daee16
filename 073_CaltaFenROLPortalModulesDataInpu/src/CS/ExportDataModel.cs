/*
 * Handles the export dialog's "Submit" action by passing the chosen file type and two colour and
 * label flags to the form editor's DataExport; other action names do nothing.
 */
using System;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    public class ExportDataModel : Model
    {
        private const string Excel = "Excel";
        public override void Action(string name)
        {
            switch (name)
            {
                case "Submit":
                    Submit();
                    break;
            }
        }
        /// <summary>
        /// 执行导出
        /// </summary>
        private void Submit()
        {
            // A missing FileType means Excel; a flag that is missing or does not parse as a
            // boolean stays false.
            string fileType = this.Provider["FileType"] == null ? Excel : this.Provider["FileType"].ToString();
            bool exportPrintLabel = false;
            bool exportForeBackColor = false;
            if (this.Provider["IsExportBackColor"] != null)
            {
                bool.TryParse(this.Provider["IsExportBackColor"].ToString(), out exportForeBackColor);
            }
            if (this.Provider["IsExportPrintLabel"] != null)
            {
                bool.TryParse(this.Provider["IsExportPrintLabel"].ToString(), out exportPrintLabel);
            }
            // The form editor is found by model name in the same domain as this model.
            IModel formEditor = this.Domain.FindModel("ModelNFormEditor");
            IPFSFormEditor pfsFormEditor = formEditor.Origin<IPFSFormEditor>();
            pfsFormEditor.DataExport(fileType, exportForeBackColor,exportPrintLabel);
        }
    }
}
