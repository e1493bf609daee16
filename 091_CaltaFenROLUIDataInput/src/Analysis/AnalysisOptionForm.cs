/*
 * Validates and reports the analysis-option step of a wizard. On load the form subscribes to
 * result requests. When a request carries this form's step number, it checks the provider's choice
 * and sends back a response with the values and any error text.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using com.miletra.util;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Library;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.parsing;
using com.miletra.expression.parsing.gs;
using com.miletra.expression.parsing.cs;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class AnalysisOptionForm : CaltaFen.ROL.UI.Controls.WebForm<IAnalysisOptionProvider>
    {
        public const string Url = "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisOption.ascx";
        public const string Title = "分析选项";

        public static string ModelName
        {
            get { return "UIWizardStepFormOption"; }
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            base.OnLoad(context);
            // Registration follows base initialization; without it the form has no handler for
            // MsgCtrlResultRequest.
            this.Register<MsgCtrlResultRequest>(new MessageListener<MsgCtrlResultRequest>(OnCtrlResultRequest));
        }

        private void OnCtrlResultRequest(object sender, MsgCtrlResultRequest msg)
        {
            // Requests addressed to other step numbers are ignored here.
            if (msg.StepNum == this.Provider.StepNum)
            {
                string errorMsg = string.Empty;
                // A selected entity is required only when an existing entity is to be used; when
                // IsCreateEntity is true, an empty selection passes.
                if (!this.Provider.IsCreateEntity && string.IsNullOrEmpty(this.Provider.SelectedEntity))
                {
                    errorMsg = "请选择分析实体！";
                }

                // The response is sent even when errorMsg is set, with the values as
                // {IsCreateEntity, SelectedEntity} in that order. A null SelectedEntity is sent
                // as an empty string.
                MsgCtrlResultResponse response = new MsgCtrlResultResponse(msg.StepNum,
                    new string[] { Provider.IsCreateEntity.ToString(), Provider.SelectedEntity ?? string.Empty }, errorMsg);
                this.SendMessage(response);
            }
        }
    }
}
