/*
 * Contract for an exporter. Init fixes the field names from names, field info or field
 * definitions. AppendData and its variants add rows, each with function values alongside the data.
 * The result comes out as bytes, a string or a file. State and Flush follow ExportState, and the
 * DataAdapter converts values to text.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FormDataIO
{
    public interface IExport
    {
        ExportState State { get; }

        string[] FieldNames { get; }

        List<IFormDataRow> Rows { get; set; }

        IFormDataAdapter DataAdapter { get; set; }

        void Init(string[] fieldNames);

        void Init(IFieldsInfo fieldsInfo);

        void Init(ICollection<FieldDefine> fields);

        void AppendData(object[] functiondata, object[] data);

        void AppendData(object[] functionDatas, Dictionary<string, object> dataDic);

        void AppendEntityDatas(IList<IDataRow> rows);

        void AppendDatas(IList<object[]> functiondatas, IList<IDataRow> rows);

        byte[] ToByteArray();

        string ToString();

        void ToFile(string path);

        void Flush();

        int Length { get; }
    }
}
