/*
 * Converts field values to and from strings by field name, and gives each row's key and
 * FormRowState.
 */
namespace CaltaFen.ROL.FormDataIO
{
    public interface IFormDataAdapter
    {
        int FunctionFieldsCount { get; }

        string ObjectToString(string fieldName, object data);

        TType StringToObject<TType>(string fieldName, string data);

        string GetKey(IFormDataRow dataRow);

        FormRowState GetRowState(IFormDataRow dataRow);
    }
}
