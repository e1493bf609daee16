/*
 * Backs a popup where the user chooses entities and starts a manual run of a synchronization
 * scheme. Page_Load takes SchemeId from the query string and resolves the script and entity-tree
 * URLs. On the first load the model builds a default selection and pushes it to the client through
 * NoTaskSelectResult. That selection is the default entity view of the table with code DW plus the
 * all-versions date marker. On SetFinish it reads the scheme, copies its type, mode and increment
 * flag into a SynchManualPara along with the chosen entity ids and the current time, then closes
 * the window and sends an ExecuteSynchSchemeMsg.
 */
using System;
using System.Linq;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using global::Portal.API;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using Actions = CaltaFen.ROL.UI.Controls.Actions;
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    [UsingModels(typeof(MSDSelectEntityModel))]
    public class MSDSelectEntity : global::Portal.API.Module
    {
        protected string SchemeId = string.Empty;
        protected string EntitySelectUrl = string.Empty;
        protected string BaseJsUrl = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // These values are filled only on the first request; postbacks leave them empty.
            if (!this.IsPostBack)
            {
                this.EntitySelectUrl = base.ResolveUrl(@"~/Modules/Entity/EntityTree/");
                this.BaseJsUrl = base.ResolveUrl(@"~/Modules/MultiStageDeploy/Script/");
                this.SchemeId = Request.QueryString["SchemeId"];
            }
        }

        [ModelProvider(typeof(MSDSelectEntityProvider))]
        public interface IMSDSelectEntityProvider : IWebFormProvider
        {
            /// <summary>
            /// 从 实体选中器 传过来的 选中的 实体 ID（一类是Table实体，一类是NEP实体）
            /// </summary>
            [ModelScriptGetter("return this.onGetEntitySelectResult()")]
            string[] EntityIds { get; }
            /// <summary>
            /// The client handler runs only when a non-null array is assigned.
            /// </summary>
            [ModelScriptSetter("if(value) this.onNoTaskSelectResult(value)")]
            string[] NoTaskSelectResult { set; }
            [ModelScriptGetter("return this.onGetSchemeid()")]
            string SchemeId { get; }
        }

        public class MSDSelectEntityProvider : WebFromProvider, IMSDSelectEntityProvider
        {
            public string[] EntityIds { get; set; }
            public string[] NoTaskSelectResult { get; set; }
            public string SchemeId { get; set; }
        }

        [Model]
        public class MSDSelectEntityModel : WebForm<IMSDSelectEntityProvider>,Actions.ICommand
        {
            public MSDSelectEntityModel(string name, Model.ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(HttpContext context)
            {
                if (!this.IsPostBack)
                {
                    GenNoTaskSelectResult();
                }
            }

            public override void Command()
            {
                switch (this.Provider.CommandName)
                {
                    case "SetFinish":
                        // The id comes from client script. Convert.ToInt32 turns a null string
                        // into 0 rather than throwing.
                        string id = this.Provider.SchemeId;
                        //根据SchemeId 取得 所有 信息.
                        SynchScheme scheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(Convert.ToInt32(id), 1);
                        SynchManualPara para=new SynchManualPara();
                        // A missing selection stays null instead of becoming an empty list.
                        para.EntityIds = this.Provider.EntityIds == null ? null : this.Provider.EntityIds.ToList<string>();
                        // ToBinary packs the DateTime and its Kind into one long value.
                        para.SynTime=DateTime.Now.ToBinary();
                        para.SynType = scheme.SynchType;
                        para.SynMode = scheme.SynchMode;
                        para.Increment = scheme.IsIncrement;
                        // The close script is queued before the message is sent, and the id is
                        // passed on as the original string.
                        Domain.AfterScript+="$.ui.window.close('MSDSelectEntityModel');";
                        this.SendMessage(new ExecuteSynchSchemeMsg(id, para));                        break;
                }
            }
            /// <summary>
            /// 生成 不设置任何任务 情况下的 实体选择树中传过来的值：DW 表默认事象类维度的ID + 全部数据版本
            /// </summary>
            private void GenNoTaskSelectResult()
            {
                IDataDefinitionsManager factory = DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsRuntimeController  ddc = factory.GetRuntimeController();
                TableDefine tdef = ddc.QueryTableDefineByCode("DW");
                IEntityViewRuntimeController evc = factory.GetEntityViewRuntimeController();
                EntityViewDefine edef = evc.GetDefaultEntityViewByTable(tdef.ID);
                // The three slots are the entity view id, the all-versions marker in its ToBinary
                // form, and a null third entry.
                string[] noTaskSelectResult = new string[]{edef.ID.ToString(),TableDefine.DateVersionForAll.ToBinary().ToString(), null};
                this.Provider.NoTaskSelectResult = noTaskSelectResult;
            }
        }
    }
}
