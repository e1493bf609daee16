using System;

namespace CaltaFen.ROL.UI.Window.DataBind
{
    /// <summary>
    /// Marks a property of a window that is handed to the model with an action: written before
    /// the action runs and read back after it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ActionPropertyAttribute : Attribute
    {
    }
}
