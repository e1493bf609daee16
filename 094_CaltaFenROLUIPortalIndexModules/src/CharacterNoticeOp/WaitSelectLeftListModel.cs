/*
 * Fills the list of windows still waiting to be selected whenever a layout scheme is chosen.
 * OnLoad subscribes to LayoutSchemeSelectedMsg, and the handler reads NoticeType and
 * AlreadySelectedItems from the NoticeSelectWindow provider. It collects windows of the chosen
 * scheme, or of every scheme when the id is 0, whose module noticetype matches and which are not
 * already selected, labelling each as window title followed by scheme title in brackets. It then
 * publishes the items and writes a two-character IsChangeStatus code back to the shared provider.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.DifferencesMarking;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class WaitSelectLeftListModel : WebList
    {
        public WaitSelectLeftListModel(string name, ScopeCode scope)
            : base(name, scope) { }
        public override void OnLoad(HttpContext context)
        {
            // Registered on every load so the handler is in place on postbacks, when the scheme
            // list sends its message.
            this.Register<LayoutSchemeSelectedMsg>(new MessageListener<LayoutSchemeSelectedMsg>(ReloadWaitSelectLeftList));
        }

        public void ReloadWaitSelectLeftList(object sender, LayoutSchemeSelectedMsg msg)
        {
            GetWindowByLayoutSchemeId(msg.LayoutSchemeId);
        }

        private void GetWindowByLayoutSchemeId(int layoutSchemeId)
        {
            INoticeSelectWindowProvider provider = this.Domain.GetProvider<INoticeSelectWindowProvider>("NoticeSelectWindow");
            IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            LayoutTypeController layoutTypeController = new LayoutTypeController();

            WebListItem[] items;
            List<WebListItem> webItems = new List<WebListItem>();
            List<string> alreadySelectedItems = provider.AlreadySelectedItems;
            // Scheme id 0 is the all-schemes entry of the scheme list.
            if (layoutSchemeId == 0)//选择的为所有首页方案
            {
                List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> allScheme = runTimeController.GetAllLayoutScheme();
                for (int i = 0; i < allScheme.Count; i++)
                {
                    List<LayoutSchemeWindowProperty> allWin = runTimeController.GetLayoutSchemeWindowPropertyByLayoutSchemeId(allScheme[i].ID);
                    if (allWin == null)
                    {
                        // A scheme with no window list is skipped and the remaining schemes are still read.
                        continue;
                    }
                    for (int j = 0; j < allWin.Count; j++)
                    {
                        Dictionary<string, string> typeInfo = layoutTypeController.GetModuleTypeInfo(allWin[j].Module);
                        // Windows without module type info are skipped; noticetype values are
                        // compared as integers.
                        if (typeInfo != null && Convert.ToInt32(typeInfo["noticetype"]) == Convert.ToInt32(provider.NoticeType))
                        {
                            // notExist is set to 1 when the window id is among the already
                            // selected ids; only windows still at 0 are added.
                            int notExist = 0;
                            if (alreadySelectedItems.Count > 0)
                            {
                                for (int m = 0; m < alreadySelectedItems.Count; m++)
                                {
                                    if (alreadySelectedItems[m].Equals(allWin[j].ID.ToString()))
                                    {
                                        notExist = 1;
                                    }
                                }
                            }
                            if (notExist == 0)
                            {
                                // Entries are keyed by window id and titled with the scheme in
                                // brackets, the same shape as the single-scheme branch.
                                webItems.Add(new WebListItem(allWin[j].ID.ToString(), allWin[j].Title + "(" + allScheme[i].Title + ")"));
                            }
                        }

                    }
                }
            }
            else
            {
                List<LayoutSchemeWindowProperty> schemeWinList;
                schemeWinList = runTimeController.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);
                if (schemeWinList == null)
                {
                    // When the chosen scheme has no window list the method returns early, so
                    // Provider.Items and IsChangeStatus keep their previous values.
                    return;
                }
                for (int j = 0; j < schemeWinList.Count; j++)
                {
                    Dictionary<string, string> typeInfo = layoutTypeController.GetModuleTypeInfo(schemeWinList[j].Module);
                    if (typeInfo != null && Convert.ToInt32(typeInfo["noticetype"]) == Convert.ToInt32(provider.NoticeType))
                    {
                        int notExist = 0;
                        if (alreadySelectedItems.Count > 0)
                        {
                            for (int m = 0; m < alreadySelectedItems.Count; m++)
                            {
                                if (alreadySelectedItems[m].Equals(schemeWinList[j].ID.ToString()))
                                {
                                    notExist = 1;
                                }
                            }
                        }
                        if (notExist == 0)
                        {
                            // The scheme title is fetched again for each window added.
                            webItems.Add(new WebListItem(schemeWinList[j].ID.ToString(), schemeWinList[j].Title + "(" + runTimeController.GetOneLayoutScheme(layoutSchemeId).Title + ")"));
                        }
                    }
                }
            }
            items = webItems.ToArray();
            Provider.Items = items;
            // First digit is 1 when any window is left to select, second digit is 1 when anything
            // was already selected; for example 3 items and no prior selection give "10", while no
            // items and 2 selected give "01".
            if (items.Length > 0 && alreadySelectedItems.Count > 0)
            {
                provider.IsChangeStatus = "11";
            }
            else if (items.Length > 0 && alreadySelectedItems.Count <= 0)
            {
                provider.IsChangeStatus = "10";
            }
            else if (items.Length <= 0 && alreadySelectedItems.Count <= 0)
            {
                provider.IsChangeStatus = "00";
            }
            else
            {
                provider.IsChangeStatus = "01";
            }
        }
    }
}
