/*
 * Hosts the client's main shell: a menu row, a top-right toolbar (to-do, profile, re-login,
 * close), a client panel and two status strips. On load it docks a home control into plClient:
 * first a SelfSetControl, then an embedded web page that replaces it if building that page
 * succeeds. A BackgroundWorker's completion then downloads the menu and routes every menu click
 * into Onclick. Onclick resolves a window tag, creates the window through WindowRegistory and
 * either docks it in plClient or shows it modally. SetMainAttrVis switches between the home view
 * and a docked child, using the shared fields _selfSetCtrl and _childUiControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.CommonControl.Control.ToolItemNetWorkPerformance;
using CaltaFen.ROL.Client.Query;
using CaltaFen.ROL.Client.WebBrowserEx;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Common.Portal;
using CaltaFen.ROL.Client.WinMain.Common.WorkFlow;
using CaltaFen.ROL.Client.WinMain.Login;
using CaltaFen.ROL.Client.WinMain.Scheme;
using CaltaFen.ROL.ResourceManager;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.ToDo;
using CaltaFen.ROL.CS.DataUpload;


namespace CaltaFen.ROL.Client.WinMain
{
    public class MainForm : UIControl
    {

        #region 子控件

        /// <summary>
        /// 当前是否有子控件
        /// </summary>
        public UIControl ChildControl
        {
            // Returns the inner child docked by IniChildForm. It is null when no child has been
            // docked, after a failed open, or after SetChildControlNull has been called.
            get { return _childUiControl; }
            private set { _childUiControl = value; }
        }

        /// <summary>
        /// 对应的菜单操作类
        /// </summary>
        private MenuMgrClass _menuMgr = null;

        /// <summary>
        /// 打开的子窗体
        /// </summary>
        private UIControl _childUiControl = null;

        /// <summary>
        /// 主窗体框架
        /// </summary>
        protected UIControl MainWindow;

        #endregion

        /// <summary>
        /// Home content for plClient. It starts as the SelfSetControl and is replaced by the
        /// WebMainForm when embedding that page succeeds. SetMainAttrVis(true) re-adds it, so it
        /// must be assigned before that call, which Form1_Load does.
        /// </summary>
        private Control _selfSetCtrl = null;

        /// <summary>
        /// The StatusBarManager is created on statusStrip2 and not kept here. Later code reaches it
        /// only through its static ClearAllStatusBarData.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            new StatusBarManager(statusStrip2);
            _modelTaskTodo = new ModelTaskTodo();
            _modelTaskTodo.ModelTaskTodoDone += Instance_ModelTaskTodoDone;

            // Raising the global ModelTaskTodoDone event opens a window through Onclick, exactly
            // as a menu click does.
            GlobleEvent.Instance.ModelTaskTodoDone += Onclick;
        }


        private void Instance_ModelTaskTodoDone(List<IToDoItem> list)
        {
            // Only the tooltip count changes here; the button's Enabled state is left to
            // SetTodoEvent.
            if (_modelTaskTodo.BOffen)
            {
                this.Todo.ToolTipText = string.Format("您有{0}个待办事项", list.Count);
            }

        }

        /// <summary>
        /// 由vb业务窗体调用
        /// </summary>
        public void SetChildControlNull()
        {
            // Clears only the reference. The control stays in plClient until SetMainAttrVis(true)
            // clears the panel.
            _childUiControl = null;
        }
        /// <summary>
        /// 设置主窗口属性为是否显示
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetMainAttrVis(bool isVisible)
        {
            // When called off the UI thread, Invoke reruns this method on the UI thread, and the
            // return keeps the body from running twice.
            if (InvokeRequired)
            {
                this.Invoke(new DeleSetMainAttrVis(SetMainAttrVis), new object[] { isVisible });
                return;
            }
            // true means the home view with the menu row shown. false means a child fills
            // plClient, so the menu is hidden and the toolbar is restyled to stand alone on the
            // light background.
            this.plTop.Visible = isVisible;
            if (!isVisible)
            {
                this.toolbutton.BackgroundImage = ResourceManage.GetImage("ClientTheme_ToolBar_UpLoad");
                this.toolbutton.BackColor = Color.FromArgb(247, 255, 244);
            }
            else
            {
                this.toolbutton.BackgroundImage = this.MainmenuStrip.BackgroundImage;
                this.toolbutton.BackColor = Color.FromArgb(170, 212, 95);
            }
            // The window title is reset to 主界面 only when returning home inside a UIForm. Hiding
            // the menu only changes the background to #EBEBEB.
            if (this.Parent != null)
            {
                if (Parent is UIForm && isVisible != false)
                {
                    (this.Parent as UIForm).Text = "主界面";
                    this.BackColor = Color.FromArgb(247, 255, 244);
                }
                else if (Parent is UIForm)
                {
                    this.BackColor = System.Drawing.ColorTranslator.FromHtml("#EBEBEB");
                }
            }
            // Returning home empties plClient, removing any docked child, then re-adds and fills
            // it with the home control.
            if (isVisible)
            {
                plClient.Controls.Clear();
                StatusBarManager.ClearAllStatusBarData();
                plClient.Controls.Add(_selfSetCtrl);
                _selfSetCtrl.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// 菜单中的子窗口子窗体初始化显示加载
        /// </summary>
        /// <param name="uiControl"></param>
        /// <param name="style"></param>
        /// <param name="caption"></param>
        private void IniChildForm(UIControl uiControl, EnumWindowStyle style, string caption)
        {
            try
            {
                // InnerChild windows replace the home view inside plClient; every other style
                // opens as a sizable modal dialog.
                if (style == EnumWindowStyle.InnerChild)
                {
                    // Workflow controls receive SetTodoEvent so they can refresh the to-do count
                    // after they change work items.
                    if (uiControl is IWorkFlowCtrl)
                    {
                        (uiControl as IWorkFlowCtrl).DoRefreshWorkFlow = SetTodoEvent;
                    }
                    _childUiControl = (UIControl)uiControl;
                    uiControl.Parent = this.plClient;
                    this.plClient.Controls.Add(uiControl);
                    uiControl.Dock = DockStyle.Fill;
                    uiControl.BringToFront();
                    // The menu row is hidden before the home control is removed, so the child
                    // fills the whole client area. The title uses the caption when given, else the
                    // control's own Text.
                    SetMainAttrVis(false);
                    this.plClient.Controls.Remove(_selfSetCtrl);
                    this.plClient.Refresh();
                    if (!string.IsNullOrEmpty(caption))
                        base.ParentForm.Text = caption;
                    else
                        base.ParentForm.Text = uiControl.Text;
                }
                else
                {
                    OpenModalForm(uiControl, (!string.IsNullOrEmpty(caption)) ? caption : uiControl.Text,
                                                        FormBorderStyle.Sizable);
                }
            }
            catch (Exception ex)
            {
                // Any failure drops the child reference and restores the home view. An
                // ObjectDisposedException is silent, and so is the exact message "Oops,something
                // wrong!", which is neither logged nor shown.
                _childUiControl = null;
                if (ex is ObjectDisposedException)
                {
                    SetMainAttrVis(true);
                    return;
                }
                if (ex.Message != "Oops,something wrong!")
                {
                    LoginInfoMgr.SaveErrMsg(ex.Message);
                    CommonMsgDlg.MsgDlg("提示", "对象初始化失败：" + ex.Message);
                }
                SetMainAttrVis(true);
            }
        }

        /// <summary>
        /// 主菜单外部出发调用窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Onclick(object sender, ParamsEventArgs e)
        {
           
            // The wait cursor is restored in finally, so it is reset on every early return as
            // well.
            if (base.ParentForm != null)
            {
                base.ParentForm.Cursor = Cursors.WaitCursor;
            }
            try
            {
                #region
                bool haveFunType = false;
                string winTag;
                // The window tag comes from the Tag of a ToolStripItem or Control sender. Any
                // other sender, such as one raised through the global event, opens
                // "CsDataInputPlugin".
                if (sender is ToolStripItem)
                {
                    winTag = (string)((ToolStripItem)sender).Tag;
                }
                else if (sender is Control)
                {
                    winTag = (string)((Control)sender).Tag;
                }
                else
                {
                    winTag = "CsDataInputPlugin";
                }
                if (string.IsNullOrEmpty(winTag))
                {
                    return;
                }
                // Menu items that have sub-items are only containers and open nothing.
                if (sender is ToolStripDropDownItem && ((ToolStripDropDownItem)sender).DropDownItems.Count > 0)
                {
                    return;
                }
                // "custominput" is served by the simplequery window, which is marked with FunType
                // = 1 once it is created.
                if (winTag == "custominput")
                {
                    winTag = "simplequery";
                    haveFunType = true;
                }
                // e.Params is null for plain menu clicks. When it is non-null, the later branch
                // opens the window modally.
                IWindow window = WindowRegistory.NewWindow(winTag, (object[])e.Params);
                // A null window is retried once a second, as long as GetDllLoadFlag reports an
                // empty message. The loop stops once a window is created or a message appears.
                if (window == null)
                {
                    string dllMsg;
                    do
                    {
                        Thread.Sleep(1000);
                        LoginInfoMgr.GetDllLoadFlag(out dllMsg);
                        window = WindowRegistory.NewWindow(winTag, (object[])e.Params);
                    } while (window == null && string.IsNullOrEmpty(dllMsg));
                    // With no window, the home view is restored. If a message arrived and the
                    // sender is a menu item, the item's web page opens instead. For example, a url
                    // of "X" or "X/" with item name "Rpt01" both give "X/Rpt01.tab.aspx".
                    if (window == null)
                    {
                        SetMainAttrVis(true);
                        if (!string.IsNullOrEmpty(dllMsg) && sender is ToolStripItem)
                        {
                            WebBrowserExCtrl cc = new WebBrowserExCtrl();
                            string user, psw, url;
                            LoginInfoMgr.GetCurInfo(out user, out psw, out url);
                            string childCaption = (sender as ToolStripItem).Text;
                            url = url.TrimEnd('/') + "/";
                            string path = string.Format("{0}{1}.tab.aspx",
                                                                   url,
                                                                   ((ToolStripItem)sender).Name);
                            cc.Text = childCaption;
                            cc.Init(user, psw, path);
                            OpenModalForm(cc, childCaption, FormBorderStyle.Sizable);
                        }
                        return;
                    }
                }
                // The simplequery window is cast to QueryForm so the custom-input mode can be set
                // on it.
                if (haveFunType)
                {
                    ((QueryForm)window).FunType = 1;
                }


                // Plugin windows need SelfTag to know which entry opened them: the menu item's
                // Name or the shortcut button's Key.
                if (winTag == "CsDataInputPlugin")
                {
                    if (sender is ToolStripItem)
                    {
                        window.SelfTag = ((ToolStripItem)sender).Name;
                    }
                    else if (sender is ShortCutBtn)
                    {
                        window.SelfTag = ((ShortCutBtn)sender).Key;
                    }
                }
                // The caption is taken only from menu items and picture boxes. A null caption
                // makes the opening code fall back to the window's own Text.
                string caption = sender is ToolStripItem ? (sender as ToolStripItem).Text : sender is PictureBox ? (sender as PictureBox).Text : null;

                // Each opened UIControl gets a fresh Guid as DomainName. Without Params it opens
                // by its WindowStyle; with Params it is always a fixed dialog owned by e.Parent.
                if (window is UIControl)
                {
                    (window as UIControl).DomainName = Guid.NewGuid().ToString();
                    if ((object[])e.Params == null)
                    {
                        IniChildForm((UIControl)window, window.WindowStyle, caption);
                    }
                    else
                    {
                        // If e.Parent is null, OpenModalForm falls back to the process main window
                        // as owner.
                        Form pForm = (Form)e.Parent;
                        OpenModalForm(pForm, window, caption, FormBorderStyle.FixedDialog);
                        StatusBarManager.ClearAllStatusBarData();
                    }
                }
                else if (window is UIForm)
                {
                    (window as UIForm).DomainName = Guid.NewGuid().ToString();
                    try
                    {
                        // An InnerChild UIForm hides the menu row first, like a docked UIControl.
                        if (window.WindowStyle == EnumWindowStyle.InnerChild)
                        {
                            SetMainAttrVis(false);
                            OpenMdiForm(window, this, caption);

                        }
                        else
                        {
                            OpenModalForm(window, caption, FormBorderStyle.Sizable);
                        }
                    }
                    catch (Exception ex)
                    {
                        // This is the same suppression rule as in IniChildForm for the
                        // "Oops,something wrong!" message.
                        if (ex.Message != "Oops,something wrong!")
                        {
                            LoginInfoMgr.SaveErrMsg(ex.Message);
                            CommonMsgDlg.MsgDlg("提示", "对象初始化失败：" + ex.Message);
                        }
                    }
                }


                #endregion
            }
            catch (Exception ex)
            {
                // Any other failure restores the home view and shows the raw exception message.
                SetMainAttrVis(true);
                CommonMsgDlg.MsgDlg(ex.Message);
            }
            finally
            {
                if (base.ParentForm != null)
                {
                    base.ParentForm.Cursor = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Shows a window modally and returns its DialogResult, blocking until it closes. A
        /// UIControl is wrapped in a new UIForm sized to the screen working area; a UIForm is shown
        /// as it is. The owner is parentForm, or else the process main window's Form, which may be
        /// null.
        /// </summary>
        public DialogResult OpenModalForm(Form parentForm, IWindow window, string caption, FormBorderStyle borderStyle)
        {
            Form usedForm = parentForm;
            if (usedForm == null)
            {
                usedForm = (Form)Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
            }
            UIForm form1;
            if (window is UIControl)
            {
                if (window is IWorkFlowCtrl)
                {
                    (window as IWorkFlowCtrl).DoRefreshWorkFlow = SetTodoEvent;
                }
                // If the parent is itself an IWindow, it is passed to the new UIForm's
                // constructor.
                form1 = (parentForm is IWindow) ? new UIForm((parentForm as IWindow)) : new UIForm();
                UIControl control1 = (UIControl)window;
                form1.Text = caption ?? control1.Text;
                form1.Width = SystemInformation.WorkingArea.Width;
                form1.Height = SystemInformation.WorkingArea.Height;
                control1.Dock = DockStyle.Fill;
                form1.Controls.Add(control1);
            }
            else
            {
                form1 = (UIForm)window;
            }
            form1.FormBorderStyle = borderStyle;
            // Fixed border styles also lose the minimize and maximize boxes.
            if ((borderStyle == FormBorderStyle.FixedSingle) || (borderStyle == FormBorderStyle.FixedDialog))
            {
                form1.MinimizeBox = false;
                form1.MaximizeBox = false;
            }
            form1.StartPosition = FormStartPosition.CenterScreen;
            // The icon and background are copied from the owner only when an owner Form was found.
            if (usedForm != null)
            {
                form1.Icon = usedForm.Icon;
                form1.BackColor = usedForm.BackColor;
            }
           
            form1.ShowInTaskbar = false;
          
            return form1.ShowDialog(usedForm);
        }
       /// <summary>
        /// 窗体加载
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // The theme image overrides the designer images of both the menu and toolbar only
                // when the theme supplies one.
                var img = Themes.GetImage(ThemesConst.MainFormMenuBackground);
                if(img!=null)
                    this.MainmenuStrip.BackgroundImage = this.toolbutton.BackgroundImage = img;
                // The to-do count is read once at load; workflow windows call SetTodoEvent again
                // later.
                SetTodoEvent();
                string userName, url, psw;
                LoginInfoMgr.GetCurInfo(out userName, out psw, out url);
                // The SelfSetControl is the fallback home. Its static Url is set before it is
                // shown.
                _selfSetCtrl = new SelfSetControl();
                SelfSetControl.Url = url;
                plClient.Controls.Add(_selfSetCtrl);
                _selfSetCtrl.Dock = DockStyle.Fill;

                // The web home is a non-top-level form docked in plClient that loads default.aspx.
                // Any failure is swallowed and leaves the SelfSetControl as home; on success the
                // SelfSetControl stays in plClient until SetMainAttrVis(true) clears it.
                try
                {
                    WebMainForm web = new WebMainForm();
                    web.OnFuncAct += _selfSetCtrl_OnFuncAct;
              
                    web.Init(userName, psw, url.TrimEnd('/') + "/default.aspx");
                    
                    web.BackColor = this.ParentForm.BackColor;
                    web.FormBorderStyle = FormBorderStyle.None;
                    web.TopLevel = false;
                    web.Icon = base.ParentForm.Icon;
                    plClient.Controls.Add(web);
                    web.Dock = DockStyle.Fill;
                    web.Show();
                    _selfSetCtrl = web;
                }
                catch
                {
                    //alone 捕获 如果网站获取文件失败,不处理
                }
               

                this.Text = "主界面";
                if (base.ParentForm != null)
                {
                    base.ParentForm.Text = "主界面";
                }

                //加载主窗体菜单和页面
                BackgroundWorker setCtrWorker = new BackgroundWorker();
                setCtrWorker.RunWorkerCompleted += SetCtrWorker_RunWorkerCompleted;
                setCtrWorker.RunWorkerAsync();

                LoadSpeedCtl(url);
            }
            catch (Exception ex)
            {
                // Any load failure shows a warning and then exits through OnExit.
                CommonMsgDlg.WarnDlg(ex.Message);
                CancelButton_Click(null, null);
            }
        }

        /// <summary>
        /// Lets the embedded web page open a menu function. The first item with that Name, searched
        /// recursively, is clicked, which goes through Onclick. true tells the page to cancel its
        /// navigation; false lets the navigation proceed.
        /// </summary>
        private bool _selfSetCtrl_OnFuncAct(string funcName, params string[] args)
        {
            var gfs = MainmenuStrip.Items.Find(funcName,true);
            if (gfs.Length == 0)
                return false;
           
             (gfs[0] as ToolStripMenuItem  ).PerformClick();
            return true;


        }

        //网速控件
        private void LoadSpeedCtl(string url)
        {
            // A trailing slash is ensured, and the speed probe targets the plugin installer at
            // that url every 30 * 1000 ms, which is 30 seconds.
            url = (url.Trim().EndsWith("/")) ? url : (url + "/");
            ToolItemNetWorkPerformance ctrSpeed = new ToolItemNetWorkPerformance { Url= url + "CaltaFenPlugin.msi", Interval = 30 * 1000, LevelOnePacketSize = 20, LevelTwoPacketSize = 10 };
            ToolStripControlHost tsc = new ToolStripControlHost(ctrSpeed) { Alignment = ToolStripItemAlignment.Right };
            // Inserting at Count appends the item; it is right-aligned in statusStrip1.
            statusStrip1.Items.Insert(statusStrip1.Items.Count, tsc);
            this.statusStrip1.Padding= new Padding(0);
        }

        private void SetCtrWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            ShortCutPanel scc = null;
            // Only a SelfSetControl home, meaning the web page was not embedded, loads its portal
            // and supplies a shortcut panel to the menu manager. Otherwise scc stays null.
            if (_selfSetCtrl is SelfSetControl)
            {
                SelfSetControl ssc = _selfSetCtrl as SelfSetControl;
                ssc.BackGroundLoadPortal();
                scc = ssc.ShortCutPanel;
            }

            // Menu clicks are wired to Onclick before the menu is downloaded. SetMainAttrVis(true)
            // then shows the menu row and home view.
            _menuMgr = new MenuMgrClass(MainmenuStrip, scc);
            _menuMgr.OnClick += Onclick;
            _menuMgr.DownLoadAndAddMenu();
            SetMainAttrVis(true);
        }
        /// <summary>
        /// CancelButton_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            // OnExit and OnRelogin are set by the host; when they are unset, the buttons do
            // nothing.
            if (OnExit != null)
                this.OnExit();
        }


        /// <summary>
        /// 重新登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Relogin_Click(object sender, EventArgs e)
        {
            if (OnRelogin != null)
                OnRelogin();
        }
        /// <summary>
        /// 个人信息管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangePwd_Click(object sender, EventArgs e)
        {

            
            var delg = new UserProfileFrm { IsModel = true };
            CommonControl.FormUtil.ShowModalForm(ParentForm, delg);

        }
     
        #region 待办

        /// <summary>
        /// 待办
        /// </summary>
        private ModelTaskTodo _modelTaskTodo;

        /// <summary>
        /// 待办
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Todo_Click(object sender, EventArgs e)
        {
            // The panel shares this form's to-do model. On OK, its six selected values become
            // Params and Onclick runs with the panel as sender. Because arg.Parent is unset, the
            // window opens as a fixed dialog owned by the process main window.
            var delg = new TodoPanel();
            delg.ModelTaskTodo = _modelTaskTodo;
            if (CommonControl.FormUtil.ShowModalForm(this.ParentForm, delg) == DialogResult.OK)
            {
                var arg = new ParamsEventArgs();
                arg.Params = new object[] { delg.TaskId, delg.Period, delg.Entity, delg.AreaCode, delg.OriginalWork, delg.ViewId };
                this.Onclick(delg, arg);
            }

        }
        /// <summary>
        /// 设置待办窗口
        /// </summary>
        private void SetTodoEvent()
        {
            // The button is enabled only when at least one to-do item exists. If reading the items
            // fails, a warning is shown and the button's previous state is kept.
            try
            {
                int result = 0;
                if (_modelTaskTodo.GetTodoItems() != null)
                {
                    result = _modelTaskTodo.TodoItems.Count;
                }
                this.Todo.ToolTipText = string.Format("您有{0}个待办事项", result);
                if (result > 0)
                {
                    Todo.Enabled = true;
                }
                else
                {
                    Todo.Enabled = false;
                }

                

            }
            catch (Exception ex)
            {
                CommonMsgDlg.ErrorDlg("警告", "获取待办事项出错：" + ex.Message);
            }
        }

        #endregion
       

        /// <summary>
        /// Host callbacks invoked by the Relogin and CancelButton handlers.
        /// </summary>
        internal DeleRelogin OnRelogin;
        internal DeleExit OnExit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout: plTop holds the menu at the top, panel1 holds both status strips at the bottom
        /// and plClient fills the rest. The toolbar sits at x 834, just past the 834-wide menu,
        /// anchored top-right over the menu row.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolbutton = new System.Windows.Forms.ToolStrip();
            this.Todo = new System.Windows.Forms.ToolStripButton();
            this.ChangePwd = new System.Windows.Forms.ToolStripButton();
            this.Relogin = new System.Windows.Forms.ToolStripButton();
            this.CancelButton = new System.Windows.Forms.ToolStripButton();
            this.MainmenuStrip = new System.Windows.Forms.MenuStrip();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.plClient = new System.Windows.Forms.Panel();
            this.plTop = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.statusStrip2 = new System.Windows.Forms.StatusStrip();
            this.toolbutton.SuspendLayout();
            this.plTop.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolbutton
            // 
            this.toolbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toolbutton.BackColor = System.Drawing.Color.FromArgb(170, 212, 95);
            this.toolbutton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolbutton.BackgroundImage")));
            this.toolbutton.Dock = System.Windows.Forms.DockStyle.None;
            this.toolbutton.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Todo,
            this.ChangePwd,
            this.Relogin,
            this.CancelButton});
            this.toolbutton.Location = new System.Drawing.Point(834, 0);
            this.toolbutton.Name = "toolbutton";
            this.toolbutton.Size = new System.Drawing.Size(104, 25);
            this.toolbutton.TabIndex = 0;
            this.toolbutton.Text = "toolStrip1";
            // 
            // Todo
            // 
            this.Todo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Todo.Image = ((System.Drawing.Image)(resources.GetObject("Todo.Image")));
            this.Todo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Todo.Name = "Todo";
            this.Todo.Size = new System.Drawing.Size(23, 22);
            this.Todo.Text = "待办事项";
            this.Todo.Click += new System.EventHandler(this.Todo_Click);
            // 
            // ChangePwd
            // 
            this.ChangePwd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ChangePwd.Image = ((System.Drawing.Image)(resources.GetObject("ChangePwd.Image")));
            this.ChangePwd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ChangePwd.Name = "ChangePwd";
            this.ChangePwd.Size = new System.Drawing.Size(23, 22);
            this.ChangePwd.Text = "个人信息管理";
            this.ChangePwd.ToolTipText = "个人信息管理";
            this.ChangePwd.Click += new System.EventHandler(this.ChangePwd_Click);
            // 
            // Relogin
            // 
            this.Relogin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Relogin.Image = ((System.Drawing.Image)(resources.GetObject("Relogin.Image")));
            this.Relogin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Relogin.Name = "Relogin";
            this.Relogin.Size = new System.Drawing.Size(23, 22);
            this.Relogin.Text = "更改登录";
            this.Relogin.ToolTipText = "更改登录";
            this.Relogin.Click += new System.EventHandler(this.Relogin_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("CancelButton.Image")));
            this.CancelButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(23, 22);
            this.CancelButton.Text = "关闭";
            this.CancelButton.ToolTipText = "关闭";
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // MainmenuStrip
            // 
            this.MainmenuStrip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.MainmenuStrip.AutoSize = false;
            this.MainmenuStrip.BackColor = System.Drawing.Color.FromArgb(170, 212, 95);
            this.MainmenuStrip.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("MainmenuStrip.BackgroundImage")));
            this.MainmenuStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.MainmenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MainmenuStrip.Name = "MainmenuStrip";
            this.MainmenuStrip.Padding = new System.Windows.Forms.Padding(5, 2, 0, 2);
            this.MainmenuStrip.Size = new System.Drawing.Size(834, 25);
            this.MainmenuStrip.TabIndex = 1;
            this.MainmenuStrip.Text = "menuStrip1";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Font = new System.Drawing.Font("宋体", 9F);
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(736, 2);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new System.Drawing.Size(202, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip2";
            // 
            // plClient
            // 
            this.plClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plClient.Location = new System.Drawing.Point(0, 25);
            this.plClient.Name = "plClient";
            this.plClient.Size = new System.Drawing.Size(938, 472);
            this.plClient.TabIndex = 16;
            // 
            // plTop
            // 
            this.plTop.Controls.Add(this.MainmenuStrip);
            this.plTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.plTop.Location = new System.Drawing.Point(0, 0);
            this.plTop.Name = "plTop";
            this.plTop.Size = new System.Drawing.Size(938, 25);
            this.plTop.TabIndex = 16;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.panel1.Controls.Add(this.statusStrip1);
            this.panel1.Controls.Add(this.statusStrip2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 497);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(938, 24);
            this.panel1.TabIndex = 17;
            // 
            // statusStrip2
            // 
            this.statusStrip2.Font = new System.Drawing.Font("宋体", 9F);
            this.statusStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip2.Location = new System.Drawing.Point(0, 2);
            this.statusStrip2.Name = "statusStrip2";
            this.statusStrip2.Padding = new System.Windows.Forms.Padding(1, 0, 12, 0);
            this.statusStrip2.ShowItemToolTips = true;
            this.statusStrip2.Size = new System.Drawing.Size(938, 22);
            this.statusStrip2.SizingGrip = false;
            this.statusStrip2.TabIndex = 16;
            this.statusStrip2.Text = "statusStrip2";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(247, 255, 244);
            this.Controls.Add(this.toolbutton);
            this.Controls.Add(this.plClient);
            this.Controls.Add(this.plTop);
            this.Controls.Add(this.panel1);
            this.Name = "MainForm";
            this.Size = new System.Drawing.Size(938, 521);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.toolbutton.ResumeLayout(false);
            this.toolbutton.PerformLayout();
            this.plTop.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private ToolStrip toolbutton;
        private ToolStripButton Relogin;
        private ToolStripButton CancelButton;
        private StatusStrip statusStrip1;
        private ToolStripButton ChangePwd;
        private MenuStrip MainmenuStrip;
        private Panel plClient;
        private Panel plTop;
        private ToolStripButton Todo;
        private Panel panel1;
        private StatusStrip statusStrip2;

        /// <summary>
        /// Used by SetMainAttrVis to marshal itself onto the UI thread.
        /// </summary>
        private delegate void DeleSetMainAttrVis(bool isVisible);
        /// <summary>
        /// Returns true when the named function was handled, which cancels the web navigation.
        /// </summary>
        public delegate bool DelegateFuncAct(string funcName, params string[] args);
        /// <summary>
        /// 内部control
        /// </summary>
        public class WebMainForm : WebBrowserExCtrl
        {
            /// <summary>
            /// Raised for each navigation to a ".tab" page, carrying the page name without the
            /// ".tab" part.
            /// </summary>
            public event DelegateFuncAct OnFuncAct;
            public WebMainForm()
            {
                // The embedded home page is docked to fill its panel, so scroll bars are turned
                // off.
                WebBrowser.Navigating += this.WebBrowser_Navigating;
                WebBrowser.ScrollBarsEnabled = false;
                Load += WebFromMainTest_Load;
            }

            void WebFromMainTest_Load(object sender, EventArgs e)
            {
                // Resets WindowState to Normal when the form loads, so docking controls its size.
                this.WindowState = FormWindowState.Normal;
            }

            void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
            {
                // The path is compared case-insensitively. For a last segment of "Rpt01.tab.aspx",
                // ".TAB" is found at index 5 and the function name becomes "Rpt01". A handler
                // returning true cancels the navigation, so the menu window opens in the client
                // instead.
                if (e.Url.AbsolutePath.ToUpper().Contains(".TAB"))
                {
                    string path = e.Url.Segments[e.Url.Segments.Length - 1];
                    int index = path.ToUpper().IndexOf(".TAB");
                    string funName = path.Remove(index);
                    if (OnFuncAct != null && OnFuncAct(funName))
                    {
                        e.Cancel = true;
                    }
                }
            }

            
        }
    }
}
