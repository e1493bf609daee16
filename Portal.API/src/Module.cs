using System.Web.UI;

namespace Portal.API
{
    /// <summary>
    /// A module of the portal: a user control shown in a tab of the portal page. The page that
    /// loads it sets TabRef and ModuleRef; until then they are read from the request.
    /// </summary>
    public class Module : System.Web.UI.UserControl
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

        private string RequestValue(string name)
        {
            System.Web.HttpContext context = Context;
            return context == null ? null : context.Request[name];
        }
    }
}
