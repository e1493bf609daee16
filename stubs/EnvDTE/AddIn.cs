// Stands in for EnvDTE.AddIn (Visual Studio's automation model, which is there only inside
// Visual Studio): the add-in that a plug-in context belongs to.
namespace EnvDTE
{
    public interface AddIn
    {
    }
}
