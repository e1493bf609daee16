/*
 * Extends Module twice: an edit module that redirects to its tab's URL, and a parameter module
 * whose overridable hooks read nothing and return an empty list.
 */
using System.Collections.Generic;

namespace Portal.API
{
    public class EditModule : Module
    {
        public string BackUrl {
            get
            {
                return Config.GetTabUrl(TabRef);
            }
        }
        public void RedirectBack()
        {
            Response.Redirect(BackUrl);
        }
    }
    public class ParaModule : Module
    {
        public virtual void LoadParas(List<ModulePara> list)
        {

        }
        public virtual List<ModulePara> GetParas()
        {
            return new List<ModulePara>();
        }
    }
}
