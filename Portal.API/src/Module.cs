using System.Collections.Generic;
using System.Web.UI;

namespace Portal.API
{
    /// <summary>
    /// A module of the portal: a user control shown in a tab of the portal page. The page that
    /// loads it sets TabRef and ModuleRef; until then they are read from the request. The models
    /// its class declares with [UsingModels] are created as for any ModelUserControl.
    /// </summary>
    public class Module : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        private string _tabRef;
        private string _moduleRef;

        /// <summary>
        /// The reference of the tab the module is shown in.
        /// </summary>
        public string TabRef
        {
            get { return _tabRef ?? RequestValue("TabRef"); }
            set { _tabRef = value; }
        }

        /// <summary>
        /// The reference of the module within its tab.
        /// </summary>
        public string ModuleRef
        {
            get { return _moduleRef ?? RequestValue("ModuleRef"); }
            set { _moduleRef = value; }
        }

        /// <summary>
        /// The parameters the portal definition gives the module moduleRef of the tab tabRef;
        /// empty when the tab or the module is not found.
        /// </summary>
        public static List<global::Portal.ModulePara> GetModuleParas(string tabRef, string moduleRef)
        {
            List<global::Portal.ModulePara> result = new List<global::Portal.ModulePara>();
            global::Portal.PortalDefinition.Tab tab = global::Portal.PortalDefinition.Load().GetTab(tabRef);
            global::Portal.PortalDefinition.Module module = tab == null || moduleRef == null ? null : tab.GetModule(moduleRef);
            if (module != null && module.paras != null)
            {
                foreach (object para in module.paras)
                {
                    global::Portal.ModulePara modulePara = para as global::Portal.ModulePara;
                    if (modulePara != null)
                    {
                        result.Add(modulePara);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The parameters of the module the current request shows (its TabRef and ModuleRef).
        /// </summary>
        public static List<global::Portal.ModulePara> GetCurrentModuleParas()
        {
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            return GetModuleParas(request["TabRef"], request["ModuleRef"]);
        }

        private string RequestValue(string name)
        {
            System.Web.HttpContext context = Context;
            return context == null ? null : context.Request[name];
        }
    }
}
