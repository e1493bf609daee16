/*
 * Base for the selection commands: each instance receives the tree query at construction and
 * changes the passed selected-key set in place.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.MultiChoiceTree.Operates
{
    public abstract class BaseCmdImpl
    {
        protected ITreeDBQuery TreeQuery { get; private set; }

        protected BaseCmdImpl(ITreeDBQuery query)
        {
            TreeQuery = query;
        }

        public abstract void ExecCtrCmd(OperationCmd step, HashSet<string> selectedNodes);
    }
}
