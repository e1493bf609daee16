/*
 * Exports selected keys as XML bytes and imports them from an XML string.
 */
namespace CaltaFen.ROL.Query
{
    public interface IImportExport
    {
        byte[] GetExportXml(string[] selectKyesStrs,int exportType);

        void GetImportXml(string strXml, string[] selectKyesStr);        
    }
}
