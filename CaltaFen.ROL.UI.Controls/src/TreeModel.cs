using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web tree (the client model started by WebTreeControl); its nodes come from a
    /// tree data set, the selection and the unfolded nodes from the provider.
    /// </summary>
    public class TreeModel : Model<ITreeProvider>, IWebTree
    {
        public TreeModel()
        {
        }

        public TreeModel(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
