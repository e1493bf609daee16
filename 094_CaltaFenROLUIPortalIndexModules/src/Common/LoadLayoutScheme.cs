/*
 * Loads the first available layout scheme as soon as the object is built. With UseWithAuthority
 * the schemes come from those the user is allowed to see, otherwise from all schemes. From that
 * scheme's layout and style names it takes the template HTML and style class from the layout
 * config files. It then loads the scheme's windows and gives each a module control URL.
 * HaveLoadForm becomes true only when a permitted portal home has a "Login" block and the module
 * shown after login is "HomePlanView". With no scheme, every property keeps its default.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using System.Web;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.Portal.Home.Block;
using CaltaFen.Portal.Home;
using CaltaFen.Nep;
using CaltaFen.Portal;
using CaltaFen.ROL.Authority;
using Portal.API;

namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{ 
    public class LoadLayoutScheme
    {
        /// <summary>
        /// 带权限所以不显示登录模块区块
        /// </summary>
        private bool UseWithAuthority ;
        public LoadLayoutScheme()
        {
            GetAllScheme();
        }
        /// <summary>
        /// 是否需要使用权限
        /// </summary>
        /// <param name="useWithAuthority"></param>
        public LoadLayoutScheme(bool useWithAuthority)
        {
            // Must come before GetAllScheme, which chooses the scheme source from this flag.
            UseWithAuthority = useWithAuthority;
            GetAllScheme();
        }

        /// <summary>
        /// 是否加载了登录列表标识
        /// </summary>
        public bool HaveLoadForm { get; set; }

        /// <summary>
        /// 场景样式路径
        /// </summary>
        public string LayoutSchemeStyleUrl { get; set; }

        /// <summary>
        /// 场景模板HTML
        /// </summary>
        public string LayoutSchemeHtml { get; set; }
                
        /// <summary>
        /// 场景下的窗口对象的集合
        /// </summary>
        public LayoutSchemeWindowProperty[] CurrentSchemeWindow {get;set;}

        /// <summary>
        /// 场景ID 
        /// </summary>
        public int SchemeId { get; set; }

        /// <summary>
        /// 获取当前的场景,只取第一个场景
        /// </summary>
        public void GetAllScheme()
        {
            IRunTimeCharacterNoticeController ch = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            List<LayoutScheme> listLayoutScheme = new List<LayoutScheme>();
            //使用权限获取场景
            if (UseWithAuthority)
            {
                listLayoutScheme = ch.GetUserAllLayoutScheme();
            }
            else
            {
                listLayoutScheme = ch.GetAllLayoutScheme();
            }
            if (listLayoutScheme.Count > 0)
            {
                // Only the first scheme's id is used; the scheme is then fetched again by that id.
                SchemeId = listLayoutScheme[0].ID;
                LayoutScheme scheme = ch.GetOneLayoutScheme(SchemeId);
                if (scheme != null)
                {
                    string layoutName = scheme.SchemePageSelectLayout;
                    string layoutstylename = scheme.SchemeStyle;
                    LayoutTypeController ltyc = new LayoutTypeController();
                    Dictionary<string, string> layouttype = ltyc.GetLayoutInfo(layoutName);
                    Dictionary<string, string> layoutstyle = ltyc.GetLayoutStyleInfo(layoutstylename);
                    // Comes from the LayoutStyle entry whose id equals SchemeStyle; the html comes
                    // from the LayoutType entry whose id equals SchemePageSelectLayout.
                    LayoutSchemeStyleUrl = layoutstyle["styleclass"];
                    LayoutSchemeHtml = layouttype["html"];
                    List<LayoutSchemeWindowProperty> LayoutSchemeWindowProperty = ch.GetLayoutSchemeWindowPropertyByLayoutSchemeId(SchemeId);
                    LayoutTypeController controller = new LayoutTypeController();
                    List<HomeDefine> all = PortalService.CreateHomeControler(AppUtils.CurrentContext).FindAll();
                    List<HomeDefine> homeDefine = new List<HomeDefine>();
                    //判断登录界面是否有权限访问
                    foreach (HomeDefine item in all)
                    {
                        if (item.Competence)
                        {
                            homeDefine.Add(item);
                        }
                    }
                    BlockControler bc = PortalService.CreateBlockControler(AppUtils.CurrentContext);

                    if (LayoutSchemeWindowProperty != null && LayoutSchemeWindowProperty.Count > 0)
                    {
                        // An empty array rather than null when there are no windows, so the loop
                        // below runs zero times and callers can still iterate.
                        CurrentSchemeWindow = LayoutSchemeWindowProperty.ToArray();
                    }
                    else
                    {
                        CurrentSchemeWindow = new LayoutSchemeWindowProperty[] { };
                    }

                    for (int i = 0; i < CurrentSchemeWindow.Length; i++)
                    {
                        // Clears each window's ModuleControlUrl, then sets it to "~" followed by
                        // the src of the ModuleConfig entry named by the window's Module. Example:
                        // src "/Controls/A.ascx" gives "~/Controls/A.ascx".
                        Dictionary<string, string> moduletype = controller.GetModuleTypeInfo(LayoutSchemeWindowProperty[i].Module);
                        LayoutSchemeWindowProperty[i].ModuleControlUrl = "";
                        if (moduletype != null && moduletype.ContainsKey("src") && moduletype["src"] != null)
                        {
                            LayoutSchemeWindowProperty[i].ModuleControlUrl = "~" + moduletype["src"];
                        }
                    }

                    //判断是否要显示登录列表
                    foreach (HomeDefine usedHomeDefine in homeDefine)
                    {
                        // Stops at the first block of type "Login": the inner break leaves the
                        // block loop and the check below leaves the home loop.
                        List<BlockDefine> blockDefines = bc.FindByHomeId(usedHomeDefine.Id);
                        foreach (BlockDefine blockDefing in blockDefines)
                        {
                            if (blockDefing.BlockType == "Login")
                            {
                                this.HaveLoadForm = true;
                                break;
                            }
                        }
                        if (this.HaveLoadForm)
                            break;
                    }

                    // Overrides the search result: unless the after-login module type is
                    // "HomePlanView", no login form is shown.
                    if (PortalDao.GetMTypeByMtab(LoginOptions.ModuleViewAfterLogin) != "HomePlanView")
                        this.HaveLoadForm = false;

                }
            }
        }
    }
}
