namespace CaltaFen.Web.Json
{
    /// <summary>
    /// The converter that a type names through [UsingCustomConverter]: it turns the type's objects
    /// into JSON data and back.
    /// </summary>
    public interface ICustomConverter
    {
        JsonData Serialize(object value);

        object Deserialize(JsonData data);
    }
}
