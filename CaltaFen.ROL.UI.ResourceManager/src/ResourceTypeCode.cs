namespace CaltaFen.ROL.UI.ResourceManager
{
    /// <summary>
    /// Kind of a resource served by name through the resource handler.
    /// </summary>
    public enum ResourceTypeCode
    {
        Script,
        Aspx
    }
}
