/*
 * Default step 1 (task and period selection) against the TaskSelectClient model. Request only
 * submits that model, and Response converts an MSGTaskSelect into a TaskSelectInfo with its entity
 * view id filled in. _domain and _step are protected so SourDesTaskPeriodStep can reuse them with
 * its own model names.
 */
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.ModelDefine.CheckCal;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public partial class TaskPeriodStep : IStepManager
    {
        protected ModelDomain _domain;
        protected int _step;
        private string _modelName = "TaskSelectClient";

        public TaskPeriodStep(int step, ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        #region IStepManager 成员
        public void Init(StepInfo[] stepInfos)
        {

        }

        public virtual void Request()
        {
            ((TaskSelectModel)_domain[_modelName]).Submit(false);
        }

        public virtual StepInfo Response(object info)
        {
            // A reply that is not an MSGTaskSelect makes msg null, and the TaskSelectInfo
            // constructor then throws NullReferenceException.
            MSGTaskSelect msg = info as MSGTaskSelect;
            TaskSelectInfo taskSelectInfo = new TaskSelectInfo(msg);
            taskSelectInfo.SetEntityViewId(_domain[_modelName].Context);
            StepInfo stepInfo = new StepInfo(_step, taskSelectInfo);
            return stepInfo;
        }
        #endregion
    }
}
