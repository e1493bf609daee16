/*
 * One imported or exported row. Values are reached by field name or index, and conversions to
 * strings and the row's Key and State go through its DataAdapter.
 */
namespace CaltaFen.ROL.FormDataIO
{
    public interface IFormDataRow
    {
        string[] FieldNames { get; set; }

        object[] FunctionDatas { get; set; }

        object[] Datas { get; set; }

        IFormDataAdapter DataAdapter { get; set; }

        TType GetValue<TType>(string fieldName);

        string GetAsString(string fieldName);

        string GetAsString(int fieldIndex);

        string GetFunctionValueAsString(int index);

        string Key { get; }

        FormRowState State { get; }

        bool HasData(string fieldName);
    }
}
