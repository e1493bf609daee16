namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a tree whose client model is built by the tree's own script (the
    /// multi-choice tree).
    /// </summary>
    public interface ITree
    {
    }
}
