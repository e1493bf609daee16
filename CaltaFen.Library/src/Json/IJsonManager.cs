namespace CaltaFen.Library.Json
{
    /// <summary>
    /// Turns objects into JSON text and back with a chosen serializer.
    /// </summary>
    public interface IJsonManager
    {
        string BenchmarkSerializeMethod(SerializeMethod method, object value);

        T BenchmarkDeserializeMethod<T>(SerializeMethod method, string json);
    }
}
