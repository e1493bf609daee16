namespace CaltaFen.ROL.UI.Plugin
{
    /// <summary>
    /// Marks a model that plugins look up through IStudio.FindPluginModel.
    /// </summary>
    public interface IPluginModel
    {
    }
}
