namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// Studio of the new data-entry page (New.Global.GlobalBase); its plug-ins reach the same
    /// parts as through IPluggableFormStudio.
    /// </summary>
    public interface IPluggableFormStudioNew : IPluggableFormStudio
    {
    }
}
