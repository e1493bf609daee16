/*
 * Message object that carries the plan task definition given to its constructor in a public field.
 */
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TaskSetting
{
    public class AfterEditPlanTaskMsg
    {
        public AfterEditPlanTaskMsg(PlanTaskDefine planTaskDefine)
        {
            this.planTaskDefine = planTaskDefine;
        }

        public PlanTaskDefine planTaskDefine;
    }
}
