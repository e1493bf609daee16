/*
 * Fills the formula panel's provider for the client. The first request sets the survey form type
 * code and the grid display mode, and each form tab change message records the selected form type.
 * Only survey forms go further. For them TopicOptionInfoGetter loads the topic grid HTML, the
 * option choice JSON and the survey tree nodes, or an alert message when it reports an error.
 */
using System.Linq;
using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Definitions.Formula;

namespace CaltaFen.ROL.FormulaBuild.Model.FormulaBuild
{
    public class FormulaPanelProvider : WebFromProvider, IFormulaPanelProvider
    {
        public string SurveyShowMode { get; set; }

        public string SurveyFormType { get; set; }

        public string SelectFormType { get; set; }

        public string ShowGridMode { get; set; }

        public string SurveyFormGridHtml { get; set; }

        public string[] SurveyOptionJsons { get; set; }

        public string[] SurveyTreeAllNodeJsons { get; set; }

        public string AlertMessage { get; set; }
    }

    [ModelAttribute]
    public class FormulaPanelModel : WebForm<IFormulaPanelProvider>
    {
        public FormulaPanelModel(string name, ScopeCode scope)
            : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Registration runs on every load, not only on the first request.
            Register<MsgFormTabChange>(OnFormTabChange);
            if (!this.IsPostBack)
            {
                Provider.SurveyFormType = ((int)FormType.Survey).ToString();
                Provider.ShowGridMode = "Grid";
            }
        }

        private void OnFormTabChange(object sender, MsgFormTabChange msg)
        {
            // Set for every form type, so the client knows the selection even when no survey data
            // follows.
            Provider.SelectFormType = msg.FormTabName.FormType.ToString();
            if(msg.FormTabName.FormType==(int)FormType.Survey)
            {
                bool IsRunTime = DataOperationManager.CheckIsRunTimeOrNot(Domain);
                var TopicOptionInfoGetter = new TopicOptionInfoGetter(IsRunTime, msg.FormTabName.Id, Context);
                // An empty ErrorMsg is the success case. On error, the grid, option and tree
                // values are left untouched and only AlertMessage is set.
                if (string.IsNullOrEmpty(TopicOptionInfoGetter.ErrorMsg))
                {
                    Provider.SurveyFormGridHtml = TopicOptionInfoGetter.SurveyHtml;
                    Provider.SurveyOptionJsons = TopicOptionInfoGetter.TopicOptionChooseItemJsons.ToArray();
                    Provider.SurveyTreeAllNodeJsons = TopicOptionInfoGetter.SurveyTreeAllNodes;
                }
                else
                {
                    Provider.AlertMessage = TopicOptionInfoGetter.ErrorMsg;
                }
            }
        }

        public override void Command()
        {
           
        }
    }
}
