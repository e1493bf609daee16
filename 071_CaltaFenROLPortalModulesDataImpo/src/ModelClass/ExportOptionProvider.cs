/*
 * Server-side state of the export options form: checkbox flags, file name, field list and file
 * type, which are read when options are requested, plus HTML fragments for the field select and
 * the amount unit list.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    public class ExportOptionProvider : WebFromProvider, IExportOptionProvider
    {
        /// <summary>
        /// Read into the IsExportBackGroud option by ExportOptionForm.
        /// </summary>
        public bool cbImportBackGround { get; set; }
        public bool cbExportPrintLabel { get; set; }
        public string ExportFileName { get; set; }
        /// <summary>
        /// 是否导出空表
        /// </summary>
        public bool cbExportEmptyTable { get; set; }
        /// <summary>
        /// 是否导出枚举值含义
        /// </summary>
        public bool cbEnumExportMean { get; set; }
        public bool cbContainStyle { get; set; }
        public string FieldList { get; set; }
        public string FileType { get; set; }

        /// <summary>
        /// Filled with option markup by ExportOptionForm.OnInitOptionData.
        /// </summary>
        public string fieldSelectHtml { get; set; }
        public string AlertMessage { get; set; }

        /// <summary>
        /// 设置量纲列表html
        /// </summary>
        public string AmountUnitHtml { get; set; }
        /// <summary>
        /// 真实选中的量纲对应的值，当选择这里选择自定义，需要隐藏控件的值
        /// </summary>
        public string SelectedAmountUnit { get; set; }

    }
}
