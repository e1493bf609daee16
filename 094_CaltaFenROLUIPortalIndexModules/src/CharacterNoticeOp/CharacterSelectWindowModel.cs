/*
 * Fills BindRightList with a list of portal windows for the character selection window, written as
 * a single-quoted array string. On first load it turns the preselected window ids in StrWinId into
 * entries; the sel and allSel commands instead list the windows of one layout scheme or of all
 * schemes. GetFilterWinList keeps only windows whose module noticetype matches NoticeType and
 * whose id is not already in GetRightList, and GetStrWinList joins them as
 * {'Id':..,'Title':'window(scheme)'} entries. Every path writes an empty string rather than "[]"
 * when nothing qualifies.
 */
using System;
using System.Web;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.PortalIndexModules.Common;


using CaltaFen.ROL.UserService;


using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// CharacterSelectWindowModel 表单的属性容器.
    /// </summary>
    public class CharacterSelectWindowProvider : WebFromProvider, ICharacterSelectWindowProvider
    {
        /// <summary>
        /// 文章类型
        /// </summary>
        public string NoticeType
        {
            // Compared numerically with each module's noticetype value, so it must hold an integer
            // string.
            get;
            set;
        }

        /// <summary>
        /// 窗体id  多个以；隔开
        /// </summary>
        public string StrWinId
        {
            // Semicolon-separated window ids, for example "5;8", read only on the first load.
            get;
            set;
        }

        /// <summary>
        /// 绑定右侧列表
        /// </summary>
        public string BindRightList
        {
            // Output only: an array string like [{'Id':'5','Title':'...'}], or empty when no
            // window qualifies.
            get;
            set;
        }

        /// <summary>
        /// 获取右侧列表
        /// </summary>
        public string GetRightList
        {
            // Semicolon-separated ids of windows already chosen; GetFilterWinList leaves these
            // out.
            get;
            set;
        }
    }

    /// <summary>
    /// CharacterSelectWindowModel 的功能实现.
    /// </summary>
    [ModelAttribute]
    public class CharacterSelectWindowModel : WebForm<ICharacterSelectWindowProvider>
    {
        /// <summary>
        /// 初始化 CharacterSelectWindowModel 类的新实例.
        /// </summary>
        /// <param name="name">字符串类型的模型名称</param>
        /// <param name="scope">模型的作用域</param>
        public CharacterSelectWindowModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理页面的加载逻辑.
        /// </summary>
        /// <param name="context">Http 请求的上下文</param>
        public override void OnLoad(HttpContext context)
        {
            // The preselected windows are resolved only on the first load; on postbacks only the
            // commands rewrite BindRightList.
            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Provider.StrWinId))
                {
                    IRunTimeCharacterNoticeController t = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                    // Each piece goes through Convert.ToInt32, so "5;8" gives lookups for windows
                    // 5 and 8.
                    string[] winids = Provider.StrWinId.Split(';');
                    string strWinList = string.Empty;
                    foreach (string id in winids)
                    {
                        // A window id that no longer exists makes lswp null and is skipped; a
                        // missing layout scheme only blanks its name.
                        LayoutSchemeWindowProperty lswp = t.GetLayoutSchemeWindowProperty(Convert.ToInt32(id));
                        if (lswp == null)
                        {
                            continue;
                        }

                        // A comma goes in front of every entry except the first one written, so
                        // skipped ids leave no empty slots.
                        if (!string.IsNullOrEmpty(strWinList))
                        {
                            strWinList += ",";
                        }
                        CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme ls = t.GetOneLayoutScheme(lswp.LayoutSchemeId);
                        string lsName = ls == null ? string.Empty : ls.Title;
                        // Each entry is written as single-quoted pseudo-JSON, for example
                        // {'Id':'5','Title':'News(Home)'}; titles are escaped for script.
                        strWinList += "{'Id':'" + lswp.ID + "','Title':'" + HttpUtility.JavaScriptStringEncode(lswp.Title + "(" + lsName + ")") + "'}";
                    }

                    Provider.BindRightList = string.IsNullOrEmpty(strWinList) ? string.Empty : "[" + strWinList + "]";
                }
            }
        }
        /// <summary>
        /// 执行模型的命令.
        /// </summary>
        public override void Command()
        {
            IRunTimeCharacterNoticeController t = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            switch (Provider.CommandName)
            {
                case "sel":
                    {
                        // CommandArgs holds the layout scheme id; the result replaces
                        // BindRightList rather than adding to it.
                        int layoutSchemeId = Convert.ToInt32(Provider.CommandArgs);
                        string schemeName = t.GetOneLayoutScheme(layoutSchemeId).Title;

                        List<LayoutSchemeWindowProperty> winList = GetFilterWinList(layoutSchemeId);
                        string strWinList = GetStrWinList(winList, schemeName);
                        Provider.BindRightList = string.IsNullOrEmpty(strWinList) ? string.Empty : "[" + strWinList + "]";
                    }
                    break;
                case "allSel":
                    {
                        // Collects matching windows from every scheme into one string; each entry
                        // carries the title of its own scheme.
                        List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> allScheme = t.GetAllLayoutScheme();
                        string allwinList = string.Empty;
                        if (allScheme != null)
                        {
                            for (int i = 0; i < allScheme.Count; i++)
                            {
                                List<LayoutSchemeWindowProperty> winList = GetFilterWinList(allScheme[i].ID);
                                // Schemes with no matching windows add nothing, so no stray comma
                                // appears.
                                if (winList != null && winList.Count > 0)
                                {
                                    if (!string.IsNullOrEmpty(allwinList))
                                    {
                                        allwinList += ",";
                                    }
                                    allwinList += GetStrWinList(winList, allScheme[i].Title);
                                }
                            }
                        }

                        Provider.BindRightList = string.IsNullOrEmpty(allwinList) ? string.Empty : "[" + allwinList + "]";
                    }
                    break;
                // Other command names leave BindRightList unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Joins windows as comma-separated entries in the same format as OnLoad; an empty winList
        /// gives an empty string.
        /// </summary>
        private string GetStrWinList(List<LayoutSchemeWindowProperty> winList, string layoutSchemeName)
        {
            string strWinList = string.Empty;
            foreach (LayoutSchemeWindowProperty lswp in winList)
            {
                if (!String.IsNullOrEmpty(strWinList))
                {
                    strWinList += ",";
                }
                strWinList += "{'Id':'" + lswp.ID + "','Title':'" + HttpUtility.JavaScriptStringEncode(lswp.Title + "(" + layoutSchemeName + ")") + "'}";
            }
            return !String.IsNullOrEmpty(strWinList) ? strWinList : String.Empty;
        }
        /// <summary>
        /// A fresh controller is obtained on each call; a null window list for the scheme yields an
        /// empty result.
        /// </summary>
        private List<LayoutSchemeWindowProperty> GetFilterWinList(int layoutSchemeId)
        {
            IRunTimeCharacterNoticeController t = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            LayoutTypeController layoutTypeController = new LayoutTypeController();
            List<LayoutSchemeWindowProperty> rtnlist = new List<LayoutSchemeWindowProperty>();
            // With GetRightList "5;8", windows 5 and 8 are excluded; ids are compared as strings
            // against ID.ToString().
            string[] alreadyHaveWinsString = Provider.GetRightList.Split(';');
            //先在所选方案中拿到所有窗体id以为list
            List<LayoutSchemeWindowProperty> ss = t.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);
            if (ss != null)
            {
                for (int j = 0; j < ss.Count; j++)
                {
                    Dictionary<string, string> typeInfo = layoutTypeController.GetModuleTypeInfo(ss[j].Module);
                    // Windows whose module has no type info are skipped; the rest are kept only
                    // when their noticetype equals NoticeType as integers.
                    if (typeInfo != null)
                    {
                        if (!alreadyHaveWinsString.ToList().Contains(ss[j].ID.ToString()) && Convert.ToInt32(typeInfo["noticetype"]) == Convert.ToInt32(Provider.NoticeType))
                        {
                            rtnlist.Add(ss[j]);
                        }
                    }
                }
            }

            return rtnlist;
        }
    }
}
