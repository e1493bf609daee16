/*
 * Builds the main window's menu strip, and optionally a shortcut panel, either from a portal menu
 * tree or from WindowAttribute entries on loaded assemblies. DownLoadAndAddMenu and AddMenuByDll
 * both wrap their build step in the BeforeAddMenu and AfterAddMenu callbacks, and every item is
 * created through an AddMenuClass over the given MenuStrip. Portal tabs become items whose Reskey
 * is recorded in MenuKeys and whose Tag holds a code translated by GetCSTagCode. The portal path
 * then adds a merge-calculation menu when Themes allows it, and it always ends with a help menu
 * that opens an About dialog. OnClick must be set before building, because the handler is read
 * when each item is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CaltaFen.ROL.Client.WinMain.Common.Modules;
using CaltaFen.ROL.Client.WinMain.Common.Portal;
using CaltaFen.ROL.Client.WinMain.Scheme;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Registory;

namespace CaltaFen.ROL.Client.WinMain
{
    class MenuMgrClass
    {
        /// <summary>
        /// Holds the Reskey of every portal tab added. DownLoadAndAddMenu clears it, while
        /// AddMenuByDll neither clears nor fills it.
        /// </summary>
        public List<string> MenuKeys = new List<string>();

        private readonly ShortCutPanel _shortCutPanel;
        private readonly AddMenuClass _addmenu;

        /// <summary>
        /// Maps a node name to its attribute name and value pairs, and is refilled by GetMapNet
        /// from XMLMapFile.XML.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> _formMap; 

        public  MenuMgrClass(MenuStrip menu, ShortCutPanel shortCutPanel)
        {
            _addmenu = new AddMenuClass(menu);
            _shortCutPanel = shortCutPanel;
            _formMap = new Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();
        }
        private Action _beforeAddMenu;
        private Action _afterAddMenu;
        private EventHandler<ParamsEventArgs> onclick;

        public Action BeforeAddMenu
        {
            get
            {
                return _beforeAddMenu;
            }
            set
            {
                _beforeAddMenu = value;
            }
        }

        public Action AfterAddMenu
        {
            get { return _afterAddMenu; }
            set { _afterAddMenu = value; }
        }

        public EventHandler<ParamsEventArgs> OnClick
        {
            get { return onclick; }
            set { onclick = value; }
        }

        /// <summary>
        /// Translates a portal code into the tag stored on its item and shortcut button. Some codes
        /// get another name, for example "DataState" becomes "DataUpload". Several map to
        /// themselves, and unknown codes pass through unchanged, so "Foo" stays "Foo".
        /// "CfsMainForm" and "aboutItem" return an empty string.
        /// </summary>
        private string GetCSTagCode(string code)
        {
            string tagCode = string.Empty;
            switch (code)
            {
                case "DataInput":
                    tagCode = "CsDataInputPlugin";
                    break;
                case "DataState":
                    tagCode = "DataUpload";
                    break;
                case "BatchCheck":
                    tagCode = "FormCheckGuide";
                    break;
                case "BatchCalculate":
                    tagCode = "FormCalcGuide";
                    break;
                case "NodeGather":
                    tagCode = "NodeGather";
                    break;
                case "CheckResult":
                    tagCode = "CheckResultCtrl";
                    break;
                case "BatchExport":
                    tagCode = "BatchExport";
                    break;
                case "TaltalixDown":
                    tagCode = "TaltalixDown";
                    break;
                case "TaltalixUp":
                    tagCode = "TaltalixUp";
                    break;
                case "simplequery":
                    tagCode = "simplequery";
                    break;
                case "entitymanage":
                    tagCode = "EntityDataManage";
                    break;
                case "custominput":
                    tagCode = "custominput";
                    break;
                case "pinggu":
                    tagCode = "pinggu";
                    break;
                case "BatchDelete":
                    tagCode = "BatchDeleteFormCtrl";
                    break;
                case "TaltalixUpQuery":
                    tagCode = "TaltalixUpQuery";
                    break;
                case "ImportFromExcel":
                    tagCode = "FileUpload";
                    break;
                case "AuthorityManager":
                    tagCode = "AuthorityManager";
                    break;
                case "ServerManager":
                    tagCode = "ServerManager";
                    break;
                case "SynchronizationManager":
                    tagCode = "SynchronizationManager";
                    break;
                case "UserProfile":
                    tagCode = "UserProfileFrm";
                    break;
                case "BatchPrint":
                    tagCode = "BatchPrintCtrl";
                    break;
                case "EnumDataManage":
                    tagCode = "EnumDataManage";
                    break;
                case "CfsMainForm":
                    break;
                case "aboutItem":
                    break;
                default:
                    tagCode = code;
                    break;
            }
            return tagCode;
        }

        /// <summary>
        /// Adds one tab under parentitem (null for top level) and then recurses into its children,
        /// visiting them from last to first just as AddMenu visits the top-level tabs.
        /// </summary>
        private void AddMenuByTabs(CsMenuTabClass tab, ToolStripItem parentitem, EventHandler<ParamsEventArgs> onclickHandler)
        {
            MenuKeys.Add(tab.Reskey);
            var item = _addmenu.AddMenuItem(parentitem, tab.Reskey, onclickHandler);
            item.Tag = GetCSTagCode(tab.Code);
            item.Text = tab.Title;
            if (_shortCutPanel != null)
            {
                // The shortcut button keyed by the same Reskey gets the same handler and tag code
                // as the menu item.
                _shortCutPanel.AddEvent2Btn(tab.Reskey, onclickHandler, GetCSTagCode(tab.Code));

            }
            for (int i = tab.ChildMenuTab.Count - 1; i >= 0; i--)
            {
                AddMenuByTabs(tab.ChildMenuTab[i], item, onclickHandler);
            }
        }

        /// <summary>
        /// 新增菜单项
        /// </summary>
        private void AddMenu()
        {
            // Reset runs here, after BeforeAddMenu, whereas AddMenuByDll resets before calling it.
            _addmenu.Reset();
            var tabControl = new TabMenuControl();
            // GetPortalMenu fills Tabs. If Tabs stays null, only the merge-calculation and help
            // menus are built.
            tabControl.GetPortalMenu();
            var tabs = tabControl.Tabs;
            if (tabs != null)
            {
                for (int i = tabs.Count - 1; i >= 0; i--)
                {
                    var tab = tabs[i];
                    AddMenuByTabs(tab, null, onclick);
                }
            }
            if (CheckCfsValid())
            {
                // Tag is set directly to "CfsMainForm" because GetCSTagCode would turn that code
                // into an empty string.
                var cfsItem = _addmenu.AddMenuItem("CfsCalculateItem");
                cfsItem.Text = "合并计算";
                var item = _addmenu.AddMenuItem(cfsItem, "CfsMainForm", onclick);
                item.Text = "合并计算";
                item.Tag = "CfsMainForm";
            }
            var helpItem = _addmenu.AddMenuItem("helpItem");
            helpItem.Text = "帮助";
            // Wired to AboutMenuClick rather than onclick, so the OnClick handler never receives
            // this item.
            var aboutItem = _addmenu.AddMenuItem(helpItem, "aboutItem", AboutMenuClick);
            aboutItem.Text = "关于";
            aboutItem.Tag = "aboutItem";
        }

        /// <summary>
        /// Any exception while reading Themes.NoCfsCalc counts as not allowed, which hides the
        /// merge-calculation menu.
        /// </summary>
        private bool CheckCfsValid()
        {
            try
            {
                return !Common.Themes.NoCfsCalc;
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Shows the version dialog modally, without a border and centred on the screen.
        /// </summary>
        private void AboutMenuClick(object sender, EventArgs args)
        {
            var aboutCtrl = new VersionCtrl();
            aboutCtrl.FormBorderStyle = FormBorderStyle.None;
            aboutCtrl.MaximizeBox = false;
            aboutCtrl.StartPosition = FormStartPosition.CenterScreen;
            aboutCtrl.ShowDialog();
            aboutCtrl.LostFocus += aboutCtrl_LostFocus;
        }

        private void aboutCtrl_LostFocus(object sender, EventArgs e)
        {
            if (sender is VersionCtrl)
            {
                ((VersionCtrl)sender).Close();
            }
        }

        /// <summary>
        /// 通过服务器配置下载菜单项
        /// </summary>
        public bool DownLoadAndAddMenu()
        {
            // Cleared before the callbacks run, so BeforeAddMenu sees an empty list and
            // AfterAddMenu sees the new keys.
            MenuKeys.Clear();
            if (_beforeAddMenu != null)
                _beforeAddMenu();
            AddMenu();
            if (_afterAddMenu != null)
                _afterAddMenu();
            // Always returns true; exceptions from AddMenu propagate to the caller instead.
            return true;
        }

        private void AddDllMenu(Dictionary<string, Assembly> assemlist)
        {
            // GetMapNet rereads the map file once per assembly. Each attribute found produces a
            // top-level item whose Tag holds the WindowAttribute object itself rather than a
            // string, so the click handler gets a different Tag type than on the portal path.
            foreach (var assem in assemlist.Values)
            {
                //加载本地映射关系
                GetMapNet();
                
                var attributes = assem.GetCustomAttributes(typeof (WindowAttribute), true) as WindowAttribute[];
                if (attributes != null)
                {
                    foreach (WindowAttribute item in attributes)
                    {
                        var windowItem = item;

                        var t = _addmenu.AddMenuItem(windowItem.Name, this.onclick);
                        t.Tag = windowItem;

                    }
                }
            }
        }

        public bool AddMenuByDll(Dictionary<string, Assembly> assemlist)
        {
            // Unlike DownLoadAndAddMenu, this path leaves MenuKeys untouched and resets the menu
            // before BeforeAddMenu runs.
            _addmenu.Reset();
            if (_beforeAddMenu != null)
                _beforeAddMenu();
            AddDllMenu(assemlist);
            if (_afterAddMenu != null)
                _afterAddMenu();
            return true;
        }

        #region 加载文件映射关系
        /// <summary>
        /// 加载本地文件，获得本地结点映射关系
        /// </summary>
        /// <remarks>
        /// 用于本地表来自于各个单位时，不能依据代码编写单程序界面
        /// </remarks>
        private void GetMapNet()
        {
            // The map is cleared first, so a missing file leaves it empty.
            _formMap.Clear();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // during Load.
            doc.XmlResolver = null;
            if (!System.IO.File.Exists(Application.StartupPath + "\\XMLMapFile.XML"))
            {
                return ;
            }
            doc.Load(Application.StartupPath + "\\XMLMapFile.XML");
            // Only children of the root element "MenuItems" are read. Elements with the same name
            // merge into one entry, and the first value for an attribute wins: <Form a="1"/><Form
            // a="2" b="3"/> gives Form → {a: "1", b: "3"}.
            XmlNode root = doc.SelectSingleNode("MenuItems");
            if (root != null && root.HasChildNodes)
            {
                for (XmlNode xn = root.FirstChild; xn != null; xn = xn.NextSibling)
                {
                    Dictionary<string, string> attributeList ;
                    string nodeName = xn.Name;
                    if (!_formMap.ContainsKey(nodeName))
                    {
                        attributeList = new Dictionary<string, string>();
                        _formMap.Add(nodeName, attributeList);
                    }
                    else
                    {
                        attributeList = _formMap[nodeName];
                    }
                    if (xn.Attributes != null)
                        for (int idx = 0; idx < xn.Attributes.Count; idx++)
                        {
                            string key = xn.Attributes[idx].Name;
                            string value = xn.Attributes[idx].InnerText;
                            if (!attributeList.ContainsKey(key))
                            {
                                attributeList.Add(key, value);
                            }
                        }
                }
            }
            return ;
        }
        #endregion
    }
}
