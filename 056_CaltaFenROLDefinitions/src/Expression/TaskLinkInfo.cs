/*
 * Holds a linked task's ID and the period modifier applied to it.
 */
using com.miletra.period;

namespace CaltaFen.ROL.Definitions.Expression
{
    public class TaskLinkInfo
    {
        public int LinkTaskId;
        public PeriodModifier LinkPeriodModifier;
    }

}
