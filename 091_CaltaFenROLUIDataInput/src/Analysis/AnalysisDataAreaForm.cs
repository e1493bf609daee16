/*
 * Lets the user choose a data area in one wizard step and hands that choice back to the wizard as
 * this step's result. On the first request it builds an HTML option element for every active data
 * area and stores the markup in the provider. On that same request it copies the provider's entity
 * view id into the domain's user state. Later, when the wizard broadcasts a result request for
 * this step's number, the handler answers with four strings: data area code, group, grouping flag
 * and auto-authorizing flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Common.Message;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Wizard088;

namespace CaltaFen.ROL.UI.DataInput.Analysis{
    [ModelAttribute]
    public class AnalysisDataAreaForm : WebForm<IAnalysisDataAreaProvider>
    {
        public const string Url = "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisDataAreaForm.ascx";
        public const string Title = "数据分区选择";

       
        
        public static string ModelName
        {
            get
            {
                return "UIWizardStepFormDataArea";
            }
        }

        /// <summary>
        /// The result-request handler is registered on every load, postbacks included, so this step
        /// can answer whenever the wizard asks. The option list and the user-state entry are built
        /// only on the first request.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            base.Register<MsgCtrlResultRequest>(OnCtrlResultRequest);
            if (!IsPostBack)
            {
                IDataAreaRuntimeManager dataAreaRuntimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
                List<DataAreaDefine> dataAreas = dataAreaRuntimeManager.GetAllActiveDataAreas();
                StringBuilder selectOptions = new StringBuilder();
                // Each active data area becomes one option whose value is the code and whose text
                // is the title. An empty list gives an empty string.
                foreach (DataAreaDefine dataArea in dataAreas)
                {
                    // Code and title are HTML encoded before being appended.
                    selectOptions.Append("<option value='").Append(HttpUtility.HtmlAttributeEncode(dataArea.Code)).Append("'>").Append(HttpUtility.HtmlEncode(dataArea.Title)).Append("</option>");
                }
                Provider.DataAreaOptionHtml = selectOptions.ToString();
                base.Domain.UserState["EntityViewId"] = Provider.EntityViewId;
            }
        }

        private void OnCtrlResultRequest(object sender, MsgCtrlResultRequest msg)
        {
            // The request message is broadcast to every step, so only the step whose number
            // matches replies.
            if (msg.StepNum == Provider.StepNum )
            {
                //设置这一步返回结果值值
                string group = Provider.IsSelectGroup ?  Provider.SelectedGroup : string.Empty;

                // Grouping counts only when group selection is on. Otherwise it is reported as
                // false.
                bool isGrouping = Provider.IsSelectGroup ? Provider.IsGrouping : false;

                // The order of this array is what the wizard receives. For example, code "A1" with
                // no group selection and auto-authorizing on gives {"A1", "", "False", "True"},
                // because bool.ToString yields "True"/"False".
                string[] resultValue= new string[]
                {
                    Provider.DataAreaCode,
                    group,
                    isGrouping.ToString(),
                    Provider.IsAutoAuthorizing.ToString()
                };
                // The last argument is the error text. It is left empty because this step has
                // nothing to validate.
                MsgCtrlResultResponse res = new MsgCtrlResultResponse(msg.StepNum,resultValue, string.Empty);

                base.SendMessage(res);
            }
        }
        
    }

}
