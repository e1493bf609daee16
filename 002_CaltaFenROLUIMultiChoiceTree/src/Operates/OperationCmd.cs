/*
 * One selection step: the dispatcher switches on CmdName and the command classes read NodeId;
 * neither reads the other properties.
 */
namespace CaltaFen.ROL.UI.MultiChoiceTree.Operates
{
    public class OperationCmd
    {
        public virtual int Power { get; set; }

        public virtual string CmdName { get; set; }

        public virtual string NodeId { get; set; }

        public virtual bool IsGlobleEffect { get; set; }

        public virtual bool IsTermiantor { get; set; }

        public virtual bool IsSelBefOpt { get; set; }
    }
}
