/*
 * Page code-behind that declares a FormSelectForPage control field; its Page_Load does nothing.
 */
using System;
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    public partial class test : global::Portal.API.Module
    {
        protected FormSelectForPage FormSelectForPage1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
