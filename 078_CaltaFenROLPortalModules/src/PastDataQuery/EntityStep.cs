/*
 * Wizard step 2 (entity selection). Request sends a MSGSelectEntitys message to the
 * SelectEntitysModel in the shared domain. Response returns a StepInfo for this step with no data,
 * because WizardFormModel reads the chosen entities from the provider's SelectEntity.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.ModelDefine.CheckCal;
using System.Web.UI;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class EntityStep : IStepManager
    {
        ModelDomain _domain;
        int _step;
        string _modelName = "SelectEntitysModel";
        public EntityStep(int step ,ModelDomain domain)
        {
            _domain = domain;
            _step = step;
        }
        #region IStepManager 成员

        /// <summary>
        /// Step 2 needs no earlier step data, so nothing is prepared.
        /// </summary>
        public void Init(StepInfo[] stepInfos)
        {
            
        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new MSGSelectEntitys());
        }

        public StepInfo Response(object info)
        {
             
            StepInfo stepInfo= new StepInfo(_step, null);
            return stepInfo;
        }

        #endregion
    }
}
