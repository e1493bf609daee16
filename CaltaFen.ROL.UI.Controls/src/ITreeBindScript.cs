namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Marks a tree model whose client binds the tree's commands by script.
    /// </summary>
    public interface ITreeBindScript
    {
    }
}
