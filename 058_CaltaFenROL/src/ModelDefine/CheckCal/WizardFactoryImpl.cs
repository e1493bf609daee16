/*
 * Defines the per-step handlers of the data check wizard and the factory for its finishing
 * handler. Each handler is bound to its step number and to one named model in a ModelDomain. Init
 * prepares that model from earlier steps' data, and Request sends the model a message asking for
 * its current selection. Response turns the reply into a StepInfo tagged with the step number, or
 * returns null when the reply is not the expected message. WizardManagerImpl creates the handler
 * for a step and calls these methods in turn.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

using com.miletra;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;

using com.miletra.dna.core.def;
using com.miletra.np.core.context;
 
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI;
using com.miletra.il.framework.definitions;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.ModelDefine;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 实现抽象对象，定义每一步处理流程
    /// </summary>
    public class DataCheckFirstStep : IStepManager
    {
        private UI.Model.ModelDomain _domain;
        private int _step;
        private string _modelName = "TaskSelectClient";

        public DataCheckFirstStep(int step, UI.Model.ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }

        public void Init(StepInfo[] stepInfos)
        {

        }

        public void Request()
        {
            ((TaskSelectModel)_domain[_modelName]).Submit(false);
        }

        public StepInfo Response(Object info)
        {
            // A reply of any other type becomes null through the as cast before it is handed to
            // TaskSelectInfo.
            MSGTaskSelect receive = info as MSGTaskSelect;
            TaskSelectInfo result = new TaskSelectInfo(receive);
            // The entity view id is resolved from the task-select model's context before the
            // result is stored as this step's info.
            result.SetEntityViewId(_domain[_modelName].Context);

            StepInfo stepInfo = new StepInfo(_step, result);//selected task info
            return stepInfo;
        }
    }

    /// <summary>
    /// 实现抽象对象，定义每一步处理流程
    /// </summary>
    public class DataCheckSecondStep : IStepManager
    {
        private UI.Model.ModelDomain _domain;
        private int _step;
        private string _modelName = "SelectEntitysModel";

        public DataCheckSecondStep(int step, UI.Model.ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }

        public void Init(StepInfo[] stepInfos)
        {

        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new UI.EntityTree.MSGSelectEntitys());

        }

        public StepInfo Response(Object info)
        {
            // The entity step stores no data of its own; OnFinish later fills slot 2 from the
            // provider's selected entities.
            StepInfo stepInfo = new StepInfo(_step, null);
            return stepInfo;
        }
    }

    /// <summary>
    /// 实现抽象对象，定义每一步处理流程
    /// </summary>
    public class DataCheckFormStep : IStepManager
    {
        public const string SessionFormIdResults = "SessionFormIdInitResult";
        public const string SessionCwExtranGuid = "SessionGuid";

        private UI.Model.ModelDomain _domain;
        private int _step;
        private string _modelName = "FormChooseForm";
        public List<int> InitFormIds = null;

        public DataCheckFormStep(int step, UI.Model.ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }

        public void Init(StepInfo[] stepInfos)
        {
            // The form list is first initialised from slot 1, the task selection. If InitFormIds
            // were preset, a second message then applies those ids after the task-based init.
            _domain[_modelName].SendMessage(new MsgInitFormData(stepInfos[1]));

            //处理从固定位置传过来的值
            if (null != InitFormIds)
            {
                _domain[_modelName].SendMessage(new MsgInitFormData(InitFormIds));
            }
        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new MsgGetResultRequest(_modelName));
        }

        public StepInfo Response(Object info)
        {
            MsgGetResult receive = info as MsgGetResult;
            if (receive != null)
            {
                // With _step 4, as WizardManagerImpl assigns it, IdArray becomes the payload
                // FormStepResult reads from slot 4.
                StepInfo stepInfo = new StepInfo(_step, receive.IdArray);
                return stepInfo;
            }
            return null;
        }
    }

    /// <summary>
    /// 第三步
    /// </summary>
    public class DataCheckFmlStep : IStepManager
    {
        private UI.Model.ModelDomain _domain;
        private int _step;
        public int FmlSchemeResultId = 0;
        private string _modelName = "FmlChooseForm";

        public DataCheckFmlStep(int step, UI.Model.ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }

        public void Init(StepInfo[] stepInfos)
        {
            // Scheme choices are initialised from the task in slot 1 and the step number. A
            // non-zero FmlSchemeResultId is then sent as a preset, and 0 means there is none.
            _domain[_modelName].SendMessage(new MsgInitData(stepInfos[1], _step));

            //处理从固定位置传过来的值
            if (FmlSchemeResultId != 0)
            {
                _domain[_modelName].SendMessage(new MsgInitData(FmlSchemeResultId, _step));
            }
        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new MsgGetResultRequest(_modelName));
        }

        public StepInfo Response(Object info)
        {
            MsgGetResult receive = info as MsgGetResult;
            if (receive != null)
            {
                StepInfo stepInfo = new StepInfo(_step, receive.IdArray);
                return stepInfo;
            }
            return null;
        }
    }

    /// <summary>
    /// 执行设置
    /// </summary>
    public class DataCheckOptionStep : IStepManager
    {
        private UI.Model.ModelDomain _domain;
        private int _step;
        private string _modelName = "DataCheckOption";

        public DataCheckOptionStep(int step, UI.Model.ModelDomain domain)
        {
            this._domain = domain;
            this._step = step;
        }

        /// <summary>
        /// 初始化执行设置
        /// </summary>
        /// <param name="stepInfos"></param>
        public void Init(StepInfo[] stepInfos)
        {
            _domain[_modelName].SendMessage(new MsgCheckOptionInit());
        }

        public void Request()
        {
            _domain[_modelName].SendMessage(new MsgGetResultRequest(_modelName));
        }

        public StepInfo Response(Object info)
        {
            // This step produces no StepInfo here; OnFinish receives the option data as
            // currentStepInfo and stores it at MaxStep.
            return null;
        }
    }
    #region 结束向导步骤

    /// <summary>
    /// 生成结束向导步骤的工厂
    /// </summary>
    public class FinishWizardFactory
    {
        public static IFinishWizard CreateFinishWizard(string param)
        {
            // The finishing handler is chosen by the wizard's model name; any other name falls
            // through to the CheckCalException.
            switch (param)
            {
                case "DataCheckManagerForm":
                    return new DataCheckFinish();
                case "DataCalManagerForm":
                    return new DataCalFinish();
                default:
                    break;
            }
            throw new CheckCalException("创建向导结束处理类出错");
        }
    }
    #endregion
}
