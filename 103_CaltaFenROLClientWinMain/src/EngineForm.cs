/*
 * Hosts the main client window. On load it hides itself, downloads client updates while a
 * background thread loads assemblies, and logs in through a hidden LoginControl. It then records
 * the user in the cache and the login store, docks a MainForm and shows itself. Startup failures
 * are not thrown out of Load; they are stored in the AppDomain data slot "Error" and the form
 * closes. Relogin, exit and logout are coordinated through the "Relogin", "Close" and "LoginOut"
 * AppDomain data slots. Closing either unloads the current child view or logs out and releases the
 * engine session.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Login;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.ResourceManager;

namespace CaltaFen.ROL.Client.WinMain
{
    public class EngineForm : UIForm
    {
        /// <summary>
        /// Compared by exact text in the Load catch block, so a bad-credentials failure is rethrown
        /// without the engine-start prefix.
        /// </summary>
        private const string UserPwsErr = "用户名密码错！";

        string _username;
        string _password;
        string _serverurl;

        string _config;
        /// <summary>
        /// Becomes true after a successful login and is copied into every LoginControl created by
        /// OnAddLoginControl.
        /// </summary>
        bool _userHadLogined = false;

        /// <summary>
        /// Handed to Engine.ReConnection during Load, so it must be assigned before the form loads.
        /// </summary>
        ReConnectionServer _reConnectionServer = null;
        public ReConnectionServer ReConnectionServer
        {
            get { return _reConnectionServer; }
            set { _reConnectionServer = value; }
        }
        public UIEngine Engine = null;
        public SettingsEngine SettingsEngine = null;
        protected UIControl _mainWindow = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The config string goes straight to the UIEngine created here, so the engine exists
        /// before Load runs.
        /// </summary>
        public EngineForm(string config)
        {
            InitializeComponent();

            this.DomainName = "Window";
            this._config = config;
            Engine = new UIEngine(_config, false);

        }

        /// <summary>
        /// Callback assigned to Engine.AddLoginControl. It builds a hidden LoginControl from the
        /// stored credentials and login flag, returns it, and also hands it back through the ref
        /// parameter.
        /// </summary>
        UIControl OnAddLoginControl(ref UIControl childcontrol)
        {
            LoginControl loginCtl = new LoginControl(_username, _password, _serverurl);

            loginCtl.Models[0].Name = "TestLogin";

            loginCtl.UserHadLogined = _userHadLogined;
            loginCtl.Visible = false;
            childcontrol = loginCtl;

            return loginCtl;
        }

        private void EngineForm_Load(object sender, EventArgs e)
        {
            try
            {
                // The form stays hidden until the whole startup sequence succeeds and is shown
                // only at the end of this block.
                this.Visible = false;
                Engine.ReConnection = _reConnectionServer;
                // Centres the form using RestoreBounds: a 1920-wide working area and a 760-wide
                // restore rectangle give x = (1920 - 760) / 2 = 580.
                int iWidth = (Screen.PrimaryScreen.WorkingArea.Width - this.RestoreBounds.Width) / 2;
                int iHeight = (Screen.PrimaryScreen.WorkingArea.Height - this.RestoreBounds.Height) / 2;
                this.Location = new Point(iWidth, iHeight);

                try
                {
                    UpProgressForm uActiveForm = null;
                    try
                    {
                        #region 更新并登录
                        //更新客户端文件
                        LoginInfoMgr.GetCurInfo(out _username, out _password, out _serverurl);
                        uActiveForm = new UpProgressForm();
                        uActiveForm.BeginActive();
                        uActiveForm.AddProgress("正在更新文件......");
                        LoginControl loginCtl = new LoginControl(_username, _password, _serverurl);
                        try
                        {
                            // Assemblies load on a separate thread while the update download runs
                            // on this one; LoadDll reports completion through the DLL-load flag in
                            // the login store.
                            System.Threading.Thread loadThread = new System.Threading.Thread(LoadDll);
                            loadThread.Start();
                            // Throws the update-restart exception when files were replaced; the
                            // catch below stores it as "Error" and closes the form.
                            uActiveForm.LoadFileFromServer();

                            loginCtl.Visible = false;

                            //Add-登陆入口
                            Engine.AddLoginControl = OnAddLoginControl;
                            // LoginServer runs with OnAddLoginControl already registered on the
                            // engine. The control sits on the form only during login and is
                            // removed once the user data has been saved.
                            loginCtl.LoginServer();
                            this.Controls.Add(loginCtl);
                        }
                        catch (Exception loginerr)
                        {
                            // Any update or login exception ends startup here. The exception is
                            // stored as "Error", the progress dialog is disposed and set to null
                            // so the finally block skips it, and the form closes.
                            AppDomain.CurrentDomain.SetData("Error", loginerr);
                            uActiveForm.DisposProgress();
                            uActiveForm = null;
                            //更新DLL，弹出提示并关闭程序
                            this.Close();
                            return;
                        }
                        // The failure message is chosen in order: no Otherinfo means bad
                        // credentials, a check-code error keeps its own exception type, and
                        // otherwise Otherinfo itself is the message.
                        if (!loginCtl.IsLogined)
                        {
                            if (String.IsNullOrEmpty(loginCtl.Otherinfo))
                            {
                                throw new Exception(UserPwsErr);
                            }
                            else
                            {
                                if (loginCtl.CheckCodeError)
                                {
                                    throw new CheckCodeErrorException(loginCtl.Otherinfo);
                                }
                                else
                                {
                                    throw new Exception(loginCtl.Otherinfo);
                                }
                            }
                        }
                        // Reached only after a successful login; LoginControls created later by
                        // OnAddLoginControl carry this flag.
                        _userHadLogined = true;
                        //保用户名及服务器
                        LoginInfoMgr.SaveLoginInfo(_username, _serverurl);

                        // The numeric user id and the name go into the cache before MainForm is
                        // built; the id is also stored as text together with the control's
                        // Description.
                        int iUserId = loginCtl.GetUserID();
                        CacheMgr.User.UserId = iUserId;
                        CacheMgr.User.UserName = _username;
                        LoginInfoMgr.SaveUserID(iUserId.ToString(), loginCtl.Description);
                        this.Controls.Remove(loginCtl);
                        uActiveForm.EndProgress("");
                        #endregion
                    }
                    finally
                    {
                        // Disposes the progress dialog on every path unless the login catch
                        // already did so.
                        if (uActiveForm != null)
                        {
                            uActiveForm.DisposProgress();
                        }
                    }
                }
                catch (CheckCodeErrorException cex)
                {
                    // Rethrown as a plain Exception, which bypasses the sibling catch, so the
                    // outermost handler stores it without the engine-start prefix.
                    throw new Exception(cex.Message);
                }
                catch (Exception dllerr)
                {
                    // Credential errors and messages containing "对不起" keep their text, and every
                    // other error gets the engine-start-failure prefix; each becomes a new
                    // Exception caught by the outermost handler.
                    if (dllerr.Message == UserPwsErr)
                        throw new Exception(dllerr.Message);

                    else if (!String.IsNullOrEmpty(dllerr.Message) && dllerr.Message.IndexOf("对不起") > -1)
                    {
                        throw new Exception(dllerr.Message);
                    }
                    else
                    {
                        throw new Exception("客户端引擎启动失败：" + dllerr.Message);
                    }
                }
                // The resource configuration path and theme are set before MainForm is
                // constructed.
                ResourceManage.xmlPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "resourceCfg.xml");
                ResourceManage.ThemeName = "theme1";

                //备份皮肤
                Themes.BackUpdateThemes();
                MainForm mainCtl = new MainForm();
                //手动封装 USER_DESKTOP 控件
                mainCtl.OnRelogin = DoRelogin;
                // The relogin and exit actions of MainForm route back to DoRelogin and DoExit in
                // this form.
                mainCtl.OnExit = DoExit;

                if (mainCtl != null)
                {
                    _mainWindow = mainCtl;
                    _mainWindow.Dock = DockStyle.Fill;

                    this.Controls.Add(_mainWindow);

                    MainFormConst.SetParentInfo(this._mainWindow);
                }
                else
                {
                    throw new Exception(mainCtl.GetType().FullName + " 没有实现 UIControl");
                }

                if (!String.IsNullOrEmpty(mainCtl.Text))
                {
                    this.Text = mainCtl.Text;
                }
                else
                {
                    this.Text = "";
                }
                SetFormStyle();

                this.Visible = true;
            }
            catch (Exception starterr)
            {
                // Every startup failure, including the rewrapped ones above, ends here: it is
                // stored in the AppDomain "Error" slot and the form closes instead of throwing
                // from Load.
                AppDomain.CurrentDomain.SetData("Error", starterr);
                this.Close();
            }
        }

        private void SetFormStyle()
        {
            // The form and the progress animation share the same background colour.
            this.BackColor = System.Drawing.ColorTranslator.FromHtml("#EBEBEB");
            CommonControl.ShowGIFProc.ProcBackColor = System.Drawing.ColorTranslator.FromHtml("#EBEBEB");

        }

        /// <summary>
        /// 重新登陆
        /// </summary>
        private void DoRelogin()
        {

            // Acts only when LoginUtil.Login(true) returns true. It clears the cache, logs the
            // session out, disposes the engine and sets "Relogin" before closing, so FormClosing
            // returns without running its own logout.
            if (LoginUtil.Login(true))
            {
                //清缓存
                CacheMgr.ClearCache();

                LoginControl loginCtl = new LoginControl(_username, _password, _serverurl);
                loginCtl.LoginOut();
                if (this.Engine != null)
                {
                    this.Engine.Dispose();
                }
                AppDomain.CurrentDomain.SetData("Relogin", true);
                this.Close();
            }
        }

        private void DoExit()
        {
            // Setting "LoginOut" after the explicit logout makes FormClosing skip a second logout,
            // and FormClosing clears the flag.
            AppDomain.CurrentDomain.SetData("Close", true);
            LoginControl loginCtl = new LoginControl(_username, _password, _serverurl);
            loginCtl.LoginOut();
            AppDomain.CurrentDomain.SetData("LoginOut", true);
            this.Close();
        }

        private void EngineForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (Engine != null)
            {
                Engine.Dispose();
            }
        }

        private void EngineForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After a relogin the engine is already disposed, so closing proceeds with no further
            // cleanup.
            if (System.AppDomain.CurrentDomain.GetData("Relogin") != null)
            {
                return;
            }
            // Closing before any control was added, for example after a failed startup, skips the
            // logout logic.
            if (Controls.Count == 0)
            {
                return;
            }
            // Only the first control is inspected; after a successful Load, this is the docked
            // MainForm.
            var ctl = Controls[0];

            if (ctl is MainForm)
            {
                MainForm frm = ctl as MainForm;

                // With no child view open, closing exits the program. It logs out unless DoExit
                // already did, then releases the engine session and ignores any error from that
                // release.
                if (frm.ChildControl == null)
                {
                    if (System.AppDomain.CurrentDomain.GetData("LoginOut") == null)
                    {
                        LoginControl loginCtl = new LoginControl(_username, _password, _serverurl);
                        loginCtl.LoginOut();
                    }
                    else
                    {
                        System.AppDomain.CurrentDomain.SetData("LoginOut", null);
                    }
                    try
                    {
                        Engine.SessionServer.RelsaseSession(Engine.SessionId);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // With a child view open, closing only unloads that view and restores the main
                    // attributes. e.Cancel is set in finally, so the window stays open even if the
                    // removal fails.
                    try
                    {
                        frm.Controls.Remove(ctl);
                        try
                        {
                            frm.ChildControl.Dispose();
                        }
                        catch
                        {
                        }
                        frm.SetChildControlNull();
                        frm.SetMainAttrVis(true);
                    }
                    finally
                    {
                        e.Cancel = true;
                    }                   
                }
            }
        }

        /// <summary>
        /// Runs on the background thread started in Load. The flag is cleared first and set to the
        /// completion text in finally, so it reads complete whether loading succeeded or failed; a
        /// failure is saved as a message and not thrown.
        /// </summary>
        public static void LoadDll()
        {
            try
            {
                LoginInfoMgr.SaveDllLoadFlag("");
                // The library path is the startup folder plus the LibPath app setting, joined
                // without a separator, so the setting has to supply its own leading backslash.
                SettingsEngine engine = new SettingsEngine(System.Windows.Forms.Application.StartupPath, System.Windows.Forms.Application.StartupPath + System.Configuration.ConfigurationManager.AppSettings["LibPath"], null, typeof(EngineForm), true);
            }
            catch (Exception ex)
            {
                LoginInfoMgr.SaveErrMsg(ex.Message);
            }
            finally
            {
                LoginInfoMgr.SaveDllLoadFlag("Dll加载完成");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Load, FormClosed and FormClosing to the handlers above; the form starts maximized.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EngineForm));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(745, 476);
            this.DomainName = "EngineForm";
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EngineForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.EngineForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EngineForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EngineForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
