namespace CaltaFen.Web.Json.Impl.Util
{
    /// <summary>Calls a method on the target with the arguments.</summary>
    internal delegate object FastInvokeHandler(object target, object[] parameters);
}
