using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// The model interface of DataInputOneEntityTreeModel: the model's face to its client.
    /// </summary>
    [ModelAttribute]
    public interface IDataInputOneEntityTreeModel
    {
    }
}
