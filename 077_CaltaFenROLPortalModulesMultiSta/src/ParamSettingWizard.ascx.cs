/*
 * Hosts the parameter-setting wizard. The control resolves the base URLs for scripts and popups
 * and reads SchemeId from the query string. Its model listens for task-selection messages. When a
 * MSGTaskSelect arrives, the model serialises it to JSON and looks up a non-period master entity
 * view of that task. It pushes both strings to the client through the provider's TaskSelectResult
 * setter and keeps the JSON in the user state. Entity ids come back the other way through the
 * EntityIds script getter.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(ParamSettingWizardModel))]
    public partial class ParamSettingWizard : global::Portal.API.Module
    {
        //主资源路径
        protected string BaseJsUrl = "";
        protected string TaskSelectUrl = "";
        protected string EntitySelectUrl = "";

        public string SchemeId = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // URLs are resolved only on the first request; on postbacks these fields keep their
            // empty initial values.
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/MultiStageDeploy/Script/");
                TaskSelectUrl = ResolveUrl("~/Modules/MultiStageDeploy/PopUpWindow/");
                EntitySelectUrl = ResolveUrl("~/Modules/Entity/EntityTree/");
            }
            // Read on every request, including postbacks; it is null when the query string has no
            // SchemeId.
            SchemeId = Request.QueryString["SchemeId"];
            
        }

        public class ParamSettingWizardProvider : WebFromProvider, IParamSettingWizardProvider
        {
            #region IParamSettingWizardProvider Members

            public string[] TaskSelectResult
            {
                get;
                set;
            }

            public string[] EntityIds { get; set; }


            public string SchemeId { get; set; }

            #endregion
        }

        [Model]
        public class ParamSettingWizardModel : WebForm<IParamSettingWizardProvider>
        {
            public ParamSettingWizardModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                Register<MSGTaskSelect>(OnTaskSelected);            
            }

            private void OnTaskSelected(object sender, MSGTaskSelect msg)
            {
                // Slot 0 holds the message as JSON and slot 1 holds the entity view id as a
                // string; the client receives both through TaskSelectResult.
                var result = new string[2];
                result[0] = new JavaScriptSerializer().Serialize(msg);
                result[1] = GetEntityViewId(msg.TaskId,Context);
                Provider.TaskSelectResult = result;
                // Only the JSON is kept in the user state under "TaskSelectResult", not the entity
                // view id.
                Domain.UserState["TaskSelectResult"] = result[0];
            }


            /// <summary>
            /// Returns the first of the task's master entity views whose table is not a period
            /// entity. It returns "0" when every view is a period entity or the list is empty.
            /// Example: MasterEntitiesID [3, 8], where view 3's table is a period table, gives "8".
            /// </summary>
            private string GetEntityViewId(int taskId,IContext context)
            {
                IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController viewController = manager.GetRuntimeViewController();
                TaskDefine taskDefine = viewController.QueryTaskDefine(taskId);
                ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
                int[] entityViewIds = taskDefine.MasterEntitiesID;
                int result = 0;
                for (int i = 0; i < entityViewIds.Length;i++ )
                {
                    EntityViewDefine define = EntityUtil.GetEntityViewDefine(entityViewIds[i]);
                    if (!access.IsPeriodEntity(define.TableID))
                    {
                        result = entityViewIds[i];
                        break;
                    }
                }
                return result.ToString();
            }
        }

        [ModelProvider(typeof(ParamSettingWizardProvider))]
        public interface IParamSettingWizardProvider : IWebFormProvider
        {
            /// <summary>
            /// The setter script runs only for a truthy value, so a null array is not passed on to
            /// onSetTaskSelectResult.
            /// </summary>
            [ModelScriptSetter("if(value) this.onSetTaskSelectResult(value)")]
            string[] TaskSelectResult { set; }

            [ModelScriptGetter("return this.onGetEntitySelectResult()")]
            string[] EntityIds { get; }

            string SchemeId { get; set; }
        }
    }
}
