/*
 * Plain settable implementation of IMultiTreeProvider. Every member is an auto-property, so the
 * event, sender payload, commands and reply hold whatever the caller assigns.
 */
using CaltaFen.ROL.UI.MultiChoiceTree.Operates;

namespace CaltaFen.ROL.UI.MultiChoiceTree.Model
{
    public class MultiTreeProvider : IMultiTreeProvider
    {
        public OperationCmd[] OptCmds { get; set; }

        public OperationCmd[] JsCmds { get; set; }

        public string Event { get; set; }

        public object Sender { get; set; }

        public object SelfMsg { get; set; }

        public string CustomTreeId { get; set; }
    }
}
