/*
 * Hosts TaskPeriodSelectModel, a form model whose provider adds nothing to IWebFormProvider and
 * whose load and command handlers do nothing. The control only registers the model for the page,
 * and no server-side state or command handling takes place here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(TaskPeriodSelectModel))]
    public partial class TaskPeriodSelect : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public partial class TaskPeriodSelect
    {
        public class TaskPeriodSelectProvider : WebFromProvider, ITaskPeriodSelectProvider
        {
        }

        [Model]
        public class TaskPeriodSelectModel : WebForm<ITaskPeriodSelectProvider>
        {
            public TaskPeriodSelectModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(System.Web.HttpContext context)
            {
               
            }

            /// <summary>
            /// Every command is accepted and ignored, so client requests to this model change
            /// nothing on the server.
            /// </summary>
            public override void Command()
            {
                
            }
        }
    }
}
