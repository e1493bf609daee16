/*
 * Looks up definitions for the form held in FormDefine: data regions, data links by ID, by
 * position or by region, and fields and tables.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public interface IFormParaHelper
    {
        FormDefine FormDefine { get; set; }

        DataRegionDefine GetDataRegionDefine(int id);
        DataLinkDefine GetDataLinkDefine(int id);
        DataLinkDefine GetDataLinkDefineByPos(int posX,int posY);
        DataLinkDefine[] GetDataLinkDefineByRegionId(int id);
        FieldDefine GetFieldDefine(int id);
        TableDefine GetTableDefine(int id);
        DataLinkDefine[] GetDataLinkDefineByFormId();
    }
}
