/*
 * Single entry point through which callers obtain an import and export controller.
 */
namespace CaltaFen.ROL.ImportAndExport.Interface
{
    public interface IImportExportManager
    {
        IImportExportController GetImportExportController();
    }
}
