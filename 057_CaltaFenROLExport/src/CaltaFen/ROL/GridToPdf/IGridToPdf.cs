/*
 * Declares PDF export of a GridData to a path and file name, with overloads adding PdfParameter
 * settings, a label flag and a separate label grid.
 */
using com.miletra.grid;

namespace CaltaFen.ROL.GridToPdf
{
    public interface IGridToPdf
    {
        void ExportPdf(GridData gridData, string pdfPath, string fileName, bool isExpPrintLabel);
        void ExportPdf(GridData gridData, string pdfPath, string fileName, GridToPdf.PdfParameter pdfParameter);
        void ExportPdf(GridData gridData, string pdfPath, string fileName, GridToPdf.PdfParameter pdfParameter, bool isExpPrintLabel, GridData labelGrid);
    }
}
