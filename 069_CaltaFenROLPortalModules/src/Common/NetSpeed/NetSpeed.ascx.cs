/*
 * Declares a portal module registering NetSpeedFormModel, with nested form model and provider
 * types. The page load handler and the model's overrides are empty, and the provider adds nothing
 * to WebFromProvider.
 */
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.Authority.DataAccess;
using CaltaFen.ROL.BLL.GlobalTemplateSystem;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.MsgProvider;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UserService;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.NetSpeed
{
    [UsingModelsAttribute(typeof(NetSpeedFormModel))]
    public partial class NetSpeed : global::Portal.API.Module
    {
        /// <summary>
        /// Starts at 40 and is not changed anywhere in this class.
        /// </summary>
        protected int showWidth = 40;
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region 设计

        [ModelAttribute]
        public class NetSpeedFormModel : WebForm<INetSpeedFormProvider>, IWebForm, ICommand
        {
            public NetSpeedFormModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// These overrides are empty and do not call the base versions, so loading and commands
            /// do nothing for this model.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
            }

            public override void Command()
            {
            }
        }

        /// <summary>
        /// Adds no members, so whatever INetSpeedFormProvider requires is implemented by
        /// WebFromProvider.
        /// </summary>
        public class NetSpeedFormProvider : WebFromProvider, INetSpeedFormProvider
        {

        }
        #endregion
    }
}
