namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>Reads a property or field of the source object.</summary>
    internal delegate object GetHandler(object source);
}
