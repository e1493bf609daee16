/*
 * Serves a lazily loaded two-level tree of layout schemes and their windows for the character
 * selection window. The first load copies NoticeType from the CharacterSelectWindow provider into
 * Domain.UserState, and GetFilterWinList reads it back on later requests to keep only windows
 * whose module noticetype matches. GetScriptObjects returns scheme nodes for the root and window
 * nodes for an expanded scheme, telling them apart by key prefix.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.UI.UMC.Core;
using CaltaFen.ROL.PortalIndexModules.Common;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.DifferencesMarking;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    [ModelAttribute]
    public class WaitSelectTreeDsModel : TreeDataSet, IResultScriptModel
    {
        
        public override void OnLoad(HttpContext context)
        {

            if (!base.IsPostBack)
            {
                ICharacterSelectWindowProvider provider = this.Domain.GetProvider<ICharacterSelectWindowProvider>("CharacterSelectWindow");
                // Saved in Domain.UserState because GetFilterWinList reads the notice type from
                // there rather than from the provider.
                this.Domain.UserState["NoticeType"] = provider.NoticeType;//文章类型
            }
        }
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> layoutSchemeList = controller.GetAllLayoutScheme();
            // An empty ParentId asks for the root level: one node per scheme, keyed "L_" plus its
            // id.
            if (base.ParentId == "")
            {
                if (layoutSchemeList != null)
                {
                    for (int j = 0; j < layoutSchemeList.Count; j++)
                    {
                        TreeItem childItem = new TreeItem();
                        childItem.Key = "L_" + layoutSchemeList[j].ID.ToString();
                        childItem.Title = layoutSchemeList[j].Title;
                        childItem.ImgClassName = "entity_TZGL_FA";
                        List<LayoutSchemeWindowProperty> childGroups = GetFilterWinList(layoutSchemeList[j].ID);
                        // HasChildren is true only when the scheme has at least one window of the
                        // matching notice type.
                        childItem.HasChildren = childGroups.Count > 0 ? true : false;
                        yield return childItem;
                    }
                }
            }
            else
            {
                //拿到所有文章类型相同的窗体
                List<LayoutSchemeWindowProperty> winList = GetFilterWinList(int.Parse(base.ParentId.Substring(2)));
                // A ParentId such as "L_12" is cut after its two-character prefix to give scheme
                // id 12; window nodes are keyed "W_" plus the window id and carry the window title
                // with the scheme title in brackets in Tag.
                string layoutName = controller.GetOneLayoutScheme(int.Parse(base.ParentId.Substring(2))).Title;
                for (int i = 0; i < winList.Count; i++)
                {
                    TreeItem listItem = new TreeItem();
                    listItem.Key = "W_" + winList[i].ID.ToString();
                    listItem.Title = winList[i].Title;
                    listItem.ImgClassName = "entity_TZGL_CK";
                    listItem.HasChildren = false;
                    listItem.Tag = winList[i].Title + "(" + layoutName + ")";

                    yield return listItem;
                }
            }
            // Every response, root or child level, ends with DataItem.ON_SUCCESS after the nodes.
            yield return DataItem.ON_SUCCESS;
        }

        private List<LayoutSchemeWindowProperty> GetFilterWinList(int layoutSchemeId)
        {
            IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            LayoutTypeController layoutTypeController = new LayoutTypeController();
            List<LayoutSchemeWindowProperty> List = controller.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);
            List<LayoutSchemeWindowProperty> rtnlist = new List<LayoutSchemeWindowProperty>();
            if (List != null)
            {
                for (int j = 0; j < List.Count; j++)
                {
                    Dictionary<string, string> typeInfo = layoutTypeController.GetModuleTypeInfo(List[j].Module);
                    // Windows without module type info are skipped and both noticetype values are
                    // compared as integers; windows already chosen are not excluded here.
                    if (typeInfo != null && Convert.ToInt32(typeInfo["noticetype"]) == Convert.ToInt32(this.Domain.UserState["NoticeType"]))
                    {
                        rtnlist.Add(List[j]);
                    }
                }
            }

            return rtnlist;
        }
    }
}
