namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>Sets a property or field of the target (by ref, so that a boxed struct takes it).</summary>
    internal delegate void SetHandlerRef(ref object target, object value);
}
