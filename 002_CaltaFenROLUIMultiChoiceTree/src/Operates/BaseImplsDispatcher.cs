/*
 * Runs a list of selection commands against a selected-key set, looking up each command's handler
 * in a TreeOptsMapper. The commands are applied one after another to the same set, so each later
 * step sees the effects of the earlier ones.
 */
using System.Collections.Generic; 

namespace CaltaFen.ROL.UI.MultiChoiceTree.Operates
{
    public class BaseImplsDispatcher
    {
        protected TreeOptsMapper Mapper { get; private set; }

        public BaseImplsDispatcher(ITreeDBQuery query)
        {
            // Uses the default mapper, which is wired with the standard command classes.
            Mapper = new DefaultTreeOptsMapper(query);
        }

        public BaseImplsDispatcher(TreeOptsMapper mapper)
        {
            Mapper = mapper;
        }

        /// <summary>
        /// Virtual, so a subclass can change how the commands are run.
        /// </summary>
        public virtual void ExecCmd(OperationCmd[] enterOptSteps, HashSet<string> selectedNodes)
        {
            if (enterOptSteps == null) return;
            // Example: [select A, clear B] with B under A first adds A and its descendants, then
            // removes B and its descendants; reversing the order gives a different result.
            for (int i = 0; i < enterOptSteps.Length; i++)
            {
                var step = enterOptSteps[i];
                // Names are matched case-sensitively, and an unrecognized name is skipped without
                // error.
                switch (step.CmdName)
                {
                    case "singleSelect":
                        Mapper.SinglSelectImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "singleClear":
                        Mapper.SingleClearImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "select":
                        Mapper.SelectImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "clear":
                        Mapper.ClearImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "selectDirChilds":
                        Mapper.SelectDirChildsImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "clearDirChilds":
                        Mapper.ClearDirChildsImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "selectAllChilds":
                        Mapper.SelectAllChildsImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "clearAllChilds":
                        Mapper.ClearAllChildsImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "invertSelect":
                        Mapper.InvertSelectImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "selectAll":
                        Mapper.SelectAllImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    case "clearAll":
                        Mapper.ClearAllImpl.ExecCtrCmd(step, selectedNodes);
                        break;
                    default:
                        break;
                }
            }
        }

        public virtual void ExecCmd(OperationCmd[] enterOptSteps, HashSet<string> selectedNodes, HashSet<string> appendSelectNodes)
        {
            if (enterOptSteps == null) return;
            // A null set is replaced by an empty one so the commands have a target.
            if (selectedNodes == null) selectedNodes = new HashSet<string>();
            // The extra keys are merged in before any command runs, so a later clear command can
            // still remove them.
            if (appendSelectNodes != null && appendSelectNodes.Count > 0)
            {
                foreach (var node in appendSelectNodes)
                {
                    if (!selectedNodes.Contains(node))
                    {
                        selectedNodes.Add(node);
                    }
                }
            }
            ExecCmd(enterOptSteps, selectedNodes);
        }
    }
}
