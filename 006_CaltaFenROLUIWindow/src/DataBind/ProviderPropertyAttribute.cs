using System;

namespace CaltaFen.ROL.UI.Window.DataBind
{
    /// <summary>
    /// Marks a property of a window that its provider source binds by name: the value goes to the
    /// model's provider and comes back from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ProviderPropertyAttribute : Attribute
    {
    }
}
