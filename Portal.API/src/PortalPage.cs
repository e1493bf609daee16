/*
 * Renders one tab of the portal. BuildContent first writes the menu of root tabs the user may see,
 * then looks up the requested tab and stops if it is missing or not viewable. Otherwise it adds
 * the layout's cell divs and places each enabled, viewable module into the cell its cellid names,
 * wrapped in a titled div. A loaded Module control gets its tab and module references from here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using Portal.API.Authority;

namespace Portal.API
{
    /// <summary>
    /// The portal page (Default.aspx?TabRef=, and &lt;tab&gt;.tab.aspx that the client opens for a
    /// menu item): the tabs the user may see (PortalMenuMaker over the portal definition) and the
    /// modules of the chosen tab that AuthorityJudger lets the user view, each loaded from the
    /// control its module definition (ModuleSettings.config) names, in the cells of the tab's
    /// layout (Layouts/Layout.xml).
    /// </summary>
    public class PortalPage : ModelHostPage
    {
        private const string TabPageSuffix = ".tab.aspx";

        /// <summary>The tab shown: TabRef of the query, else the name before ".tab.aspx".</summary>
        public string TabRef
        {
            get
            {
                string tabRef = Request.QueryString["TabRef"];
                string file = VirtualPathUtility.GetFileName(Request.FilePath);
                if (string.IsNullOrEmpty(tabRef) && file.EndsWith(TabPageSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    // The suffix is cut by length: "Sales.TAB.aspx" (14 chars, suffix 9) gives
                    // "Sales". The query value wins whenever it is present and non-empty.
                    tabRef = file.Substring(0, file.Length - TabPageSuffix.Length);
                }
                return tabRef;
            }
        }

        protected override void BuildContent(Control form)
        {
            int userId = NepContext.GetRolContext().UserID;
            // The menu depends only on the user ID and the root tabs, so it is written even when
            // the tab check below returns early.
            WebMenuItem[] items = PortalMenuMaker.BuildMenuItems(userId, PortalDefinition.RootTabs);
            StringBuilder menu = new StringBuilder("<ul class='portal-tabs'>");
            AppendMenu(menu, items);
            form.Controls.Add(new LiteralControl(menu.Append("</ul>").ToString()));

            PortalDefinition.Tab tab = PortalDefinition.Load().GetTab(TabRef);
            IAuthorityJudger judger = new AuthorityJudger(NepContext);
            // A missing tab, or one without view right, leaves only the menu on the page, with no
            // title set.
            if (tab == null || !judger.HasViewRight(tab.ResKey))
            {
                return;
            }
            PageTitle = tab.title;
            Dictionary<string, Control> cells = AddCells(form, tab.layout);
            foreach (PortalDefinition.Module module in tab.modules)
            {
                if (!module.Enable || !judger.HasViewRight(module.ResKey))
                {
                    continue;
                }
                string path = PortalDecribption.Load().GetModuleDefaultPage(module.type);
                // A module without a web control (a client window's module) stays out of the page.
                if (path != null && !HostingEnvironment.VirtualPathProvider.FileExists(path))
                {
                    continue;
                }
                Control cell;
                // A null cellid is looked up as the empty key. An unknown cell, or a layout with
                // no cells, puts the module straight into the form, after any cell divs.
                if (!cells.TryGetValue(module.cellid ?? string.Empty, out cell))
                {
                    cell = form;
                }
                cell.Controls.Add(new LiteralControl("<div class='portal-module' module='" + HttpUtility.HtmlAttributeEncode(module.reference)
                    + "'><div class='portal-module-title'>" + HttpUtility.HtmlEncode(module.title) + "</div>"));
                // With no default page, the module's type name stands in for the control. The
                // wrapper div is closed here because the continue skips the closing below.
                if (path == null)
                {
                    cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(module.type) + "</div>"));
                    continue;
                }
                Control control = LoadControl(path);
                control.ID = "m_" + module.reference;
                Module portalModule = control as Module;
                if (portalModule != null)
                {
                    // These setters override the request values Module would otherwise read, so a
                    // module on a .tab.aspx page, whose query has no TabRef, still knows its tab.
                    portalModule.TabRef = tab.reference;
                    portalModule.ModuleRef = module.reference;
                }
                cell.Controls.Add(control);
                cell.Controls.Add(new LiteralControl("</div>"));
            }
        }

        /// <summary>A div for each cell of the layout (none when Layout.xml does not name it).</summary>
        private static Dictionary<string, Control> AddCells(Control form, string layoutCode)
        {
            Dictionary<string, Control> cells = new Dictionary<string, Control>();
            // Every layout whose Code matches adds its cells. A later cell with the same code
            // replaces the earlier one in the map, while both divs stay on the form.
            foreach (RolLayout layout in PortalDecribption.Load().Layouts)
            {
                if (layout.Code != layoutCode)
                {
                    continue;
                }
                foreach (RolCell cell in layout.Cells)
                {
                    System.Web.UI.HtmlControls.HtmlGenericControl div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                    div.Attributes["class"] = "portal-cell";
                    div.Attributes["cell"] = cell.Code;
                    form.Controls.Add(div);
                    cells[cell.Code] = div;
                }
            }
            return cells;
        }

        private static void AppendMenu(StringBuilder menu, WebMenuItem[] items)
        {
            foreach (WebMenuItem item in items)
            {
                // A null Target leaves the target attribute out entirely.
                menu.AppendFormat("<li><a tab='{0}' href='{1}'{2}>{3}</a>", HttpUtility.HtmlAttributeEncode(item.Name),
                    HttpUtility.HtmlAttributeEncode(item.Url), item.Target == null ? "" : " target='" + item.Target + "'",
                    HttpUtility.HtmlEncode(item.Text));
                // Children recurse into a nested list inside the still-open li, so the markup
                // follows the menu tree's depth.
                if (item.Childs != null && item.Childs.Length > 0)
                {
                    menu.Append("<ul>");
                    AppendMenu(menu, item.Childs);
                    menu.Append("</ul>");
                }
                menu.Append("</li>");
            }
        }
    }
}
