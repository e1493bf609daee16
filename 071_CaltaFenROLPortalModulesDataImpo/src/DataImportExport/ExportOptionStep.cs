/*
 * Wizard step for export options: Init takes the task id from step 1's saved data and sends it to
 * the ExportOptionForm model so it can list field choices. Request asks that form to publish its
 * chosen options.
 */
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.UI.Model;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    public class ExportOptionStep : IStepManager
    {
        private ModelDomain _domain;
        private int _step;

        private string _modelName = "ExportOptionForm";
        private string _EntitySelectTree = "SelectEntitysModel";

        public ExportOptionStep(int step, ModelDomain domain)
        {
            _domain = domain;
            _step = step;
        }


        /// <summary>
        /// 初始化需要的数据
        /// </summary>
        /// <param name="stepInfos"></param>
        public void Init(StepInfo[] stepInfos)
        {
            // Slot 1 holds the first step's data, expected to be a dictionary with a TaskId entry;
            // Convert.ToInt32 accepts a boxed number or a numeric string.
            Dictionary<string, object> viewId = (Dictionary<string, object>)stepInfos[1]._info;
            int taskId = System.Convert.ToInt32(viewId["TaskId"]);
            _domain[_modelName].SendMessage(new MsgExportOptionInit(taskId));
        }

        public void Request()
        {
            // The model name travels in the message because the form answers only requests that
            // name it.
            _domain[_modelName].SendMessage(new MsgGetResultRequest(_modelName));
        }

        public StepInfo Response(object info)
        {
            return null;
        }
    }
}
