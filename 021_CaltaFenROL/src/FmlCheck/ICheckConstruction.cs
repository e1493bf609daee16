using CaltaFen.JavaLib;
using CaltaFen.Nep;
using CaltaFen.Nep.Native;
using CaltaFen.Nep.Utils;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.SystemOption;
namespace CaltaFen.ROL.FmlCheck
{
    /// <summary>
    /// The numeric values are explicit, so they can be stored or compared as integers. Pass is 1
    /// and NoPass is 0.
    /// </summary>
    public enum PassOrNoPass
    {
        Pass = 1,
        NoPass = 0
    }

    /// <summary>
    /// Chooses the output target for error rendering, so the same results can be formatted for
    /// screen, PDF export or printing.
    /// </summary>
    public enum ErrorStyleEnum
    {
        ShowInUi,     // 界面
        ExportPdf,    // 导出pdf
        Print,         // 打印
        /// <summary>
        /// Class: the value GenerateDetailInfo uses; the class markup of ShowInUi (ErrorInfo.InstanceWithClass).
        /// </summary>
        Class = ShowInUi,
        /// <summary>
        /// Pdf: the value GenerateDetailInfo and CheckResultExportForm.ExportPrintTxt use; the ExportPdf style (ErrorInfo.InstanceWithPdf).
        /// </summary>
        PDF = ExportPdf,
        /// <summary>
        /// Text defalut: the value GenerateDetailInfo and CheckResultTxtExport use; the inline style of Print (ErrorInfo.InstanceWithStyle).
        /// </summary>
        TextDefalut = Print,
        /// <summary>
        /// No wait: the style FormCheckResultModel.ExportData exports with; its web twin CheckResultExportForm.ExportPrintTxt uses PDF in the same place.
        /// </summary>
        NoWait = ExportPdf,
    }
}
