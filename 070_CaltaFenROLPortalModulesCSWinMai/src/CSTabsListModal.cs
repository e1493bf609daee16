/*
 * Builds the client's menu tree for the current user. GetCsMenuItems yields the top-level portal
 * tabs, each becomes a CsMenuTabClass, and AddCsChildTab copies the nested tabs recursively. The
 * finished list is stored under Tabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Core;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using Portal.API;
using static Portal.PortalDefinition;
using Module = Portal.PortalDefinition.Module;
using CaltaFen.ROL.PortalIndexModules;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CSTabsListModal : Model
    {
        public override void Action(string name)
        {
            switch (name)
            {
                case "LoadTabsList":
                    {
                        int userId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                        // A user ID of zero or less means no logged-in user, and Tabs is then set
                        // to null rather than to an empty list.
                        if (userId <= 0)
                        {
                            this.Provider["Tabs"] = null;
                            return;
                        }

                        IList tabs = PortalMenuMaker.GetCsMenuItems(userId);
                        List<CsMenuTabClass> resultTabs = new List<CsMenuTabClass>();
                        foreach (Tab eachTab in tabs)
                        {
                            CsMenuTabClass csMenuTab = new CsMenuTabClass();
                            csMenuTab.Reskey = eachTab.reference;
                            csMenuTab.Title = eachTab.title;
                            // Code takes the type of the first module only; a tab without modules
                            // keeps the default Code.
                            if (eachTab.modules.Count > 0)
                            {
                                csMenuTab.Code = ((Module)eachTab.modules[0]).type;
                            }
                            this.AddCsChildTab(eachTab, ref csMenuTab);
                            resultTabs.Add(csMenuTab);
                        }
                        this.Provider["Tabs"] = resultTabs;
                        break;
                    }
            }
        }

        /// <summary>
        /// Walks child tabs depth-first and keeps portal order at every level. For a tab A with
        /// children B and C, where B has a child D, the tabs are built in the order B, D, C.
        /// </summary>
        private void AddCsChildTab(Tab tab, ref CsMenuTabClass csTab)
        {
            if (tab.tabs.Count > 0)
            {
                foreach (Tab eachTab in tab.tabs)
                {
                    CsMenuTabClass menuTab = new CsMenuTabClass();
                    csTab.ChildMenuTab.Add(menuTab);
                    menuTab.Reskey = eachTab.reference;
                    menuTab.Title = eachTab.title;
                    if (eachTab.modules.Count > 0)
                    {
                        menuTab.Code = ((Module)eachTab.modules[0]).type;
                    }
                    this.AddCsChildTab(eachTab, ref menuTab);
                }
            }


        }
    }
}
