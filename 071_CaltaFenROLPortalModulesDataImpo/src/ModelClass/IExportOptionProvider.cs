/*
 * Provider contract for the export options form, bound to ExportOptionProvider. Getter-only
 * members bring the user's checkbox choices, field list, file type and chosen amount unit to the
 * server. Setter-only members push HTML and alert text out, and ExportFileName goes both ways.
 */
using System;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [ModelProviderAttribute(typeof(ExportOptionProvider))]
    public interface IExportOptionProvider : IWebFormProvider
    {
        bool cbImportBackGround
        {
            get;
        }

        bool cbExportPrintLabel
        {
            get;
        }

        String ExportFileName
        {
            get;
            set;
        }
        bool cbExportEmptyTable
        {
            get;
        }

        bool cbEnumExportMean
        {
            get;
        }

        bool cbContainStyle
        {
            get;
        }

        string FieldList
        {
            get;
        }

        string FileType
        {
            get;
        }

        /// <summary>
        /// The client runs onAppendSelectHtml only for a truthy value, so assigning null or an
        /// empty string appends nothing.
        /// </summary>
        [ModelScriptSetterAttribute("if(value) this.onAppendSelectHtml(value);")]
        string fieldSelectHtml
        {
            set;
        }

        string AlertMessage
        {
            set;
        }

        string AmountUnitHtml
        {
            set;
        }

        string SelectedAmountUnit
        {
            get;
        }
    }
}
