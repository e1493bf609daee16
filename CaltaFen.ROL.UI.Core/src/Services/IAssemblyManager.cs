namespace CaltaFen.ROL.UI.Core.Services
{
    /// <summary>
    /// The model of the assembly manager page: its actions GetAssemblys, UploadAssemblys and
    /// ApplyAssemblys read and write the provider values "Assemblys", "UploadAssemblys" and
    /// "ApplyAssemblys" (lists of AssemblyDefine). A domain finds the model by this interface.
    /// </summary>
    public interface IAssemblyManager
    {
    }
}
