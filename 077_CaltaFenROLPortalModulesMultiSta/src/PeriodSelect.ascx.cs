/*
 * Lets the user pick a version date and opens an entity-selection window scoped to that date. On
 * the first load the model fills VersionPeriod with the current time. A "SelectPeriod" command
 * parses that value back and looks up the default entity view of the table coded "DW". It then
 * sends a window-open message for the entity tree page, with the view id and the date in the query
 * string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(PeriodSelectModel))]
    public partial class PeriodSelect : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public class PeriodSelectProvider : WebFromProvider,IPeriodSelectProvider
        {
            #region IPeriodSelectProvider Members

            public string VersionPeriod
            {
                get;
                set;
            }
            #endregion
        }

        [Model]
        public class PeriodSelectModel : WebForm<IPeriodSelectProvider>
        {
            public PeriodSelectModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!IsPostBack)
                {
                    // Set only on the first load, in "yyyy-MM-dd HH:mm" form, so seconds are
                    // dropped.
                    Provider.VersionPeriod = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
            }

            public override void Command()
            {
                if (Provider.CommandName == "SelectPeriod")
                {
                    // DateTime.Parse throws FormatException if the text is not a date. ToBinary
                    // packs the ticks and the Kind into one long, which is passed on as
                    // QueryVersionDate.
                    long VersionDate = DateTime.Parse(Provider.VersionPeriod).ToBinary();

                    IDataDefinitionsRuntimeController viewController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                    TableDefine tb = viewController.QueryTableDefineByCode("DW");
                    EntityViewDefine viewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().
                      GetDefaultEntityViewByTable(tb.ID);

                    int viewId = viewDefine.ID;

                    // Domains, DisplayMode and OperateName are fixed; only the view id and the
                    // version date vary between calls.
                    string domains = "?EntityViewId=" + viewId + "&Domains=['MultiStageDeploy']&DisplayMode=" + 0 + "&OperateName=" + "ServerManager" + "&QueryVersionDate=" + VersionDate + "";

                    // The window opens at 720 by 520 with only a close button.
                    WebWindowDefine define = new WebWindowDefine("选择单位", ResolveControlUrl("~/Modules/Entity/EntityTree/SelectEntitys.ascx" + domains), true);
                    define.Height = 520;
                    define.Width = 720;
                    define.Buttons = "close";
                    SendMessage(new MSGWindowOpen(define));

                    // Set after the window-open message is sent; on the client it clicks the
                    // element with id CloseWindow.
                    Domain.AfterScript = "$('#CloseWindow').trigger('click')";
                }
            }
        }

        [ModelProvider(typeof(PeriodSelectProvider))]
        public interface IPeriodSelectProvider : IWebFormProvider
        {
            string VersionPeriod { get; set; }
        }
        
    }
}
