/*
 * Hosts the analysis entity grid as one wizard step and turns a grid save into the step's result.
 * When the wizard asks for this step's result, the form only sets the provider's SaveGrid flag to
 * "TRUE". The save that follows arrives as a MsgGridSave, which AnalysisGridModel.SaveFormData
 * sends. The form then replies to the wizard with the field values and error text carried by that
 * message. The reply therefore follows the grid save rather than the request itself.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Wizard088;

namespace CaltaFen.ROL.UI.DataInput.Analysis{
    [ModelAttribute]
    public class AnalysisGridForm : WebForm<IAnalysisGridProvider>
    {
        public const string Url = "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisGrid.ascx";
        public const string Title = "分析表实体";


        public static string ModelName
        {
            get
            {
                return "UIWizardStepFormGrid";
            }
        }

        public static string GridFormModelName
        {
            get
            {
                return "AnalysisEntityGridForm";
            }
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            base.Register<MsgCtrlResultRequest>(OnCtrlResultRequest);
            base.Register<MsgGridSave>(OnSaveFinished);
        }

        /// <summary>
        /// Command is overridden with an empty body, so this form runs no command of its own.
        /// </summary>
        public override void Command()
        {}

        private void OnSaveFinished(object sender, MsgGridSave msg)
        {
            // The step number comes from the provider, because the save message carries none. A
            // non-empty error text tells the wizard that the step failed.
            MsgCtrlResultResponse res = new MsgCtrlResultResponse(this.Provider.StepNum, msg.EntityFieldValues, msg.ErrorMsg);

            base.SendMessage(res);


        }

        private void OnCtrlResultRequest(object sender, MsgCtrlResultRequest msg)
        {
            if (msg.StepNum == this.Provider.StepNum)
            {
                // This flag is sent to the server side. The result response is sent only later,
                // when the save message comes back.
                this.Provider.SaveGrid = "TRUE";
            }
        }

    }
}
