/*
 * Fills an export-format drop-down on the first request and reads back the chosen format. When the
 * CheckResultExportPrint user-state entry is true, txt and pdf are offered, and Excel is added for
 * tab index 0; otherwise only pdf is offered. GetSelectWebList finds the list in a domain under
 * ExportTypeList and returns the first selected item's name.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web.UI.WebControls;
using System.Web;


namespace CaltaFen.ROL.FmlRun
{
    public class ExportSelectList : WebList
    {
        public ExportSelectList(string name, Model.ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                WebListItem[] item;
                object value = null;

                // The bool cast runs only when the key exists. A missing key falls through to the
                // pdf-only branch, and a stored non-bool value makes the cast throw.
                if (Domain.UserState.TryGetValue("CheckResultExportPrint", out value) && ((bool)value))
                {
                   item = new WebListItem[]{
                                          new WebListItem("1", "txt文本格式"),
                                          new WebListItem("0", "pdf格式")                                          
                                      };

                   object tabIndex = null;
                   Domain.UserState.TryGetValue("ExportTabIndex", out tabIndex);
                   // Once printing is enabled, ExportTabIndex is required, so a missing or null
                   // entry stops loading with an exception.
                   if (tabIndex == null)
                   {
                       throw new ArgumentNullException("ExportTabIndex");
                   }

                   // Example: tab index 0 gives keys 1, 0, 2 (txt, pdf, Excel), while index 1
                   // keeps the two-item list built above.
                   if ((int)tabIndex == 0)
                   {
                       item = new WebListItem[]{
                                          new WebListItem("1", "txt文本格式"),
                                          new WebListItem("0", "pdf格式"),
                                          new WebListItem("2", "Excel格式")
                                      };
                   }
                }
                else
                {
                    item = new WebListItem[]{                                   
                                          new WebListItem("0", "pdf格式")                                          
                                      };
                }
                Provider.Items = item;
                Provider.SelectedKeys = new string[] { "1" };
            }
        }

        internal static string GetSelectWebList(ModelDomain domain)
        {
            // The domain entry must be an ExportSelectList or the cast throws. An empty selection
            // returns an empty string, not null.
            ExportSelectList model = (ExportSelectList)domain["ExportTypeList"];
            if (model.Provider.SelectedItems == null || model.Provider.SelectedItems.Length == 0)
            {
                return string.Empty;
            }
            return model.Provider.SelectedItems[0].Name;
        }


    }
}
