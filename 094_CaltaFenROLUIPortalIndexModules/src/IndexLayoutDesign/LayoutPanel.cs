/*
 * Drives the page-layout design panel for one layout scheme. On load it stores the application
 * base path in the provider and subscribes to three messages: scheme selected, window layout
 * property changed, and save-as. On a first request with a positive scheme id it loads that
 * scheme. Loading reads the scheme, resolves its layout HTML and style, and fills
 * Provider.CurrentSchemeWindow with its windows. Edits such as adding a window or changing the
 * selected window's layout work on that array until SaveLayoutSchemeInfo or save-as writes it
 * through the runtime controller; outcomes are reported in Provider.ReturnResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [Model]
    public class LayoutPanel : Model<ILayoutPanelProvider>, ILayoutPanel
    {
        /// <summary>
        /// The application path, except that the site-root value "/" is replaced by an empty
        /// string; a virtual directory such as "/portal" is kept as it is.
        /// </summary>
        private string _path = null;

        public LayoutPanel(string name, Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            _path = System.Web.HttpContext.Current.Request.ApplicationPath != "/"
                 ? System.Web.HttpContext.Current.Request.ApplicationPath : "";
            Provider.BasePath = _path;

            //消息注册--载入一个方案
            Register<LayoutSchemeSelectedMsg>(OnInitLayoutSchemeInfo);
            //消息注册--修改窗口布局属性
            Register<UpdateLayoutSchemePropertyMsg>(OnUpdateLayoutSchemeWindowInfo);
            //消息注册方案另存为
            Register<LayoutSchemeSaveAsMsg>(OnSchemeSaveAs);

            // Only the first request loads here, and only when the provider already holds a
            // positive id. Later loads come from LayoutSchemeSelectedMsg.
            if (!IsPostBack && Provider.LayoutSchemeId > 0)
            {
                LoadScheme();
            }
        }


        /// <summary>
        /// 方案另存为
        /// </summary>
        private void OnSchemeSaveAs(object sender, LayoutSchemeSaveAsMsg msg)
        {

            // The windows currently being edited become the content of the new scheme whose id
            // arrives in the message.
            var arr = Provider.CurrentSchemeWindow;

            IRunTimeCharacterNoticeController manager =
                CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();


            // Each window is re-pointed before saving: its ID is set to 0 and its LayoutSchemeId
            // to the new id, so the saved rows belong to the new scheme and not to the one being
            // edited.
            foreach (var item in arr)
            {
                item.ID = 0;


                item.LayoutSchemeId = msg.LayoutSchmeId;

            }

            manager.SaveLayoutScheme(msg.LayoutSchmeId, arr);
            Provider.ReturnResult = new CommandResult(true, "方案信息另存为成功！");

            // The scheme list is told to reload with the new id, and the factory is re-initialised
            // just as after a normal save.
            SendMessage(new ReloadLayoutSchemeListMsg(msg.LayoutSchmeId));

            LayoutSchemeFactory.InitInstance();
        }


        /// <summary>
        /// 修改窗口布局属性
        /// </summary>
        private void OnUpdateLayoutSchemeWindowInfo(object sender, UpdateLayoutSchemePropertyMsg msg)
        {
            // If no window is selected, the message is ignored.
            if (Provider.WindowSelected != null)
            {
                Provider.WindowSelected.LayoutProperty = msg.Property;
            }
        }


        /// <summary>
        /// Fills the provider from the scheme whose id is in Provider.LayoutSchemeId, then raises
        /// the LoadLayoutScheme flag. The flag is raised even when the scheme is not found, because
        /// SetLayoutSchemeInfoToForm then returns without changing anything.
        /// </summary>
        private void LoadScheme()
        {

            SetLayoutSchemeInfoToForm(Provider.LayoutSchemeId);

            Provider.LoadLayoutScheme = true;

        }

        private void OnInitLayoutSchemeInfo(object sender, LayoutSchemeSelectedMsg msg)
        {
            // The id is stored first because LoadScheme reads it from the provider, not from the
            // message.
            Provider.LayoutSchemeId = msg.LayoutSchemeId;
            LoadScheme();
        }


        /// <summary>
        /// Deletes the selected window's stored property rows in two calls, both keyed by scheme id
        /// and window id. CurrentSchemeWindow in memory is left unchanged.
        /// </summary>
        public void DeleteModuleWindow()
        {
            if (Provider.WindowSelected != null)
            {
                IRunTimeCharacterNoticeController manager =
                CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();

                manager.DeleteLayoutSchemeProperty(Provider.WindowSelected.LayoutSchemeId, Provider.WindowSelected.ID);
                manager.DeleteLayoutSchemeWindowProperty(Provider.WindowSelected.LayoutSchemeId, Provider.WindowSelected.ID);
            }
        }


        public void SaveLayoutSchemeInfo()
        {
            var arr = Provider.CurrentSchemeWindow;

            IRunTimeCharacterNoticeController manager =
                CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();

            // A failure does not propagate. It becomes a false CommandResult carrying the
            // exception message, and the factory is re-initialised only after a successful save.
            try
            {
                manager.SaveLayoutScheme(Provider.LayoutSchemeId, arr);
                Provider.ReturnResult = new CommandResult(true, "方案信息保存成功");
                LayoutSchemeFactory.InitInstance();
            }
            catch (Exception ex)
            {
                Provider.ReturnResult = new CommandResult(false, "方案保存失败，原因：" + ex.Message);
            }
        }

        public void OpenWindowSetting()
        {
            WebWindowDefine win = new WebWindowDefine
            {
                Title = "窗口属性",
                Name = "窗口属性",
            };



            // The selected window is handed to the dialog through user state under
            // "LayoutschemeParam", the same key that OpenModuleSetting uses.
            Domain.UserState["LayoutschemeParam"] = Provider.WindowSelected;

            // The random query value gives every opening a distinct URL.
            win.Url = ResolveControlUrl("~/Controls/PortalIndexModules/IndexLayoutManage/WindowSettingForm.ascx?r=" + Guid.NewGuid().ToString());
            win.Height = 380;
            win.Width = 550;
            win.Modal = true;

            SendMessage(new MSGWindowOpen(win));
        }


        public void OpenModuleSetting()
        {
            WebWindowDefine win = new WebWindowDefine
            {
                Title = "窗口内容属性",
                Name = "窗口内容属性",

            };

            Domain.UserState["LayoutschemeParam"] = Provider.WindowSelected;

            win.Url = ResolveControlUrl("~/Controls/PortalIndexModules/IndexLayoutManage/ModuleSettingForm.ascx");
            win.Height = 500;
            win.Width = 550;
            win.Modal = true;

            SendMessage(new MSGWindowOpen(win));
        }

        /// <summary>
        /// Returns early when the scheme is not found, which leaves the layout HTML, the style URL
        /// and CurrentSchemeWindow as they were.
        /// </summary>
        private void SetLayoutSchemeInfoToForm(int layoutSchemeId)
        {
            IRunTimeCharacterNoticeController manager =
                CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();

            LayoutScheme scheme = manager.GetOneLayoutScheme(layoutSchemeId);
            if (scheme == null)
            {
                return;
            }

            //1获取布局信息，获取子窗口信息
            string layoutName = scheme.SchemePageSelectLayout;

            string styleName = scheme.SchemeStyle;

            LayoutTypeController controller = new LayoutTypeController();

            // The layout and style are looked up by the names stored on the scheme. The
            // "styleclass" and "html" indexers below throw KeyNotFoundException if a lookup lacks
            // that key.
            Dictionary<string, string> arr = controller.GetLayoutInfo(layoutName);
            Dictionary<string, string> arr2 = controller.GetLayoutStyleInfo(styleName);

            Provider.LayoutSchemeStyleUrl = arr2["styleclass"];
            Provider.LayoutSchemeHtml = arr["html"];


            List<LayoutSchemeWindowProperty> wplist = manager.GetLayoutSchemeWindowPropertyByLayoutSchemeId(layoutSchemeId);

            LayoutTypeController moduletypeController = new LayoutTypeController();
            if (wplist != null && wplist.Count > 0)
            {
                // Each window's ModuleControlUrl is reset to "" and then set only when its module
                // type has a non-null "src". For example, src "/Modules/News.ascx" is resolved
                // from "~/Modules/News.ascx".
                for (int i = 0; i < wplist.Count; i++)
                {
                    Dictionary<string, string> arrModule = moduletypeController.GetModuleTypeInfo(wplist[i].Module);
                    wplist[i].ModuleControlUrl = "";
                    if (arrModule != null)
                    {
                        if (arrModule.ContainsKey("src") && arrModule["src"] != null)
                        {
                            wplist[i].ModuleControlUrl = ResolveControlUrl("~" + arrModule["src"]);
                        }
                    }
                }
                Provider.CurrentSchemeWindow = wplist.ToArray();

                return;
            }
            // A null or empty window list results in an empty array rather than null.
            Provider.CurrentSchemeWindow = new LayoutSchemeWindowProperty[0];
        }


        /// <summary>
        /// Adds a window only in memory. Its ID is drawn from the controller's sequence, so it has
        /// an id before any save; its title is a placeholder and it has no layout or window
        /// properties.
        /// </summary>
        public void AddNewWindow()
        {
            //加载的过程中添加，不更新数据库
            LayoutSchemeWindowProperty win = new LayoutSchemeWindowProperty
                                                 {
                                                     ID = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController().
                                                              GetSeqForNextByLayoutSchemeWindowProperty(),
                                                     Title = "无",
                                                     LayoutSchemeId = Provider.LayoutSchemeId,
                                                     LayoutProperty = null,
                                                     WindowProperty = null

                                                 };

            if (Provider.CurrentSchemeWindow != null)
            {
                // The array is rebuilt one element longer. For example, three existing windows
                // become a new array of four, with the new window last.
                List<LayoutSchemeWindowProperty> prolist = new List<LayoutSchemeWindowProperty>(Provider.CurrentSchemeWindow);
                prolist.Add(win);

                Provider.CurrentSchemeWindow = prolist.ToArray();
            }
            else
            {
                Provider.CurrentSchemeWindow = new LayoutSchemeWindowProperty[1];
                Provider.CurrentSchemeWindow[0] = win;
            }


            // NewSchemeWindow exposes just the window that was added.
            Provider.NewSchemeWindow = win;
        }

        #region -- ILayoutPanel members  --

        public void AddLayoutWindow(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            throw new NotImplementedException();
        }

        public void AddLayoutWindows(LayoutSchemeWindowProperty[] layoutSchemeWindowPropertys)
        {
            throw new NotImplementedException();
        }

        public void UpdateLayoutWindow(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            throw new NotImplementedException();
        }

        public void DeleteLayoutWindow(int windowId)
        {
            throw new NotImplementedException();
        }

        public void ClearAll()
        {
            throw new NotImplementedException();
        }

        public LayoutSchemeWindowProperty FindLayoutWindow(int windowId)
        {
            throw new NotImplementedException();
        }

        public LayoutSchemeWindowProperty[] GetAllLayoutWindows()
        {
            throw new NotImplementedException();
        }

        #endregion




        #region ILayoutPanelPlugin Members

        public string SelectedName
        {
            get { throw new NotImplementedException(); }
        }

        public string CommandPanelName
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
