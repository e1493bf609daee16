// Stands in for EnvDTE80.DTE2 (Visual Studio's automation model, there only inside Visual
// Studio): the host application that a plug-in context runs in.
namespace EnvDTE80
{
    public interface DTE2
    {
    }
}
