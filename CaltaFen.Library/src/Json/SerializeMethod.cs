namespace CaltaFen.Library.Json
{
    /// <summary>
    /// The serializer that JsonManager's Benchmark methods go through.
    /// </summary>
    public enum SerializeMethod
    {
        /// <summary>System.Web.Script.Serialization.JavaScriptSerializer.</summary>
        JavaScriptSerializer,
        /// <summary>Json.NET over the object's public members.</summary>
        ObjectBenchmark,
        /// <summary>Json.NET over the object's public members, read and written by reflection;
        /// reads what ObjectBenchmark writes.</summary>
        PlusReflect
    }
}
