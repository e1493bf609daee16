/*
 * Drives a dialog that registers a server by its URL. The client supplies ServerUrl. TestServerUrl
 * only checks reachability and reports the result. ConfirmInitServer checks again and, if the
 * server is reachable, adds it and queues script that opens and closes a wait window, shows
 * success and clicks the element with id CloseWindow. CancelInitServer builds its script from the
 * portal's configured default page URL.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using global::Portal.API;
using Actions = CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(InitLocalServerModel))]
    public class InitLocalServer : ModelUserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        [ModelProvider(typeof(InitLocalServerProvider))]
        public interface IInitLocalServerProvider : IWebFormProvider
        {
            string ServerUrl { get; set; }
        }

        public class InitLocalServerProvider : WebFromProvider, IInitLocalServerProvider
        {
            public string ServerUrl { get; set; }
        }

        [Model]
        public class InitLocalServerModel : WebForm<IInitLocalServerProvider>,Actions.ICommand
        {
            public InitLocalServerModel(string name, Model.ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(HttpContext context)
            {
                if (!this.IsPostBack)
                {
                }
            }
            public override void Command()
            {
                // Only a connection test: nothing is stored, and the outcome is reported through
                // an alert.
                if (this.Provider.CommandName == "TestServerUrl")
                {
                    try
                    {
                        bool isConnect = MSDManagerFactory.GetDataManageInstance().ServerManager.TestConnect(this.Provider.ServerUrl);
                        if (isConnect)
                            this.Domain.AfterScript = "jAlert('连接成功！', '系统提示', null);";
                        else
                            this.Domain.AfterScript = "jAlert('连接失败！', '系统提示', null);";
                    }
                    catch (Exception ex)
                    {
                        // Apart from the permission case, every error gets the same
                        // connection-failure text and the exception message is not shown.
                        if (ex.GetType().Name == "MultiStageAuthException")
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        else
                        this.Domain.AfterScript = "jAlert('连接失败：请检查URL是否正确或网络连接是否正常！', '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == "ConfirmInitServer")
                {
                    try
                    {
                        // The URL is tested again here, so AddToMsdWeb is reached only for an
                        // address that answered.
                        bool isConnect = MSDManagerFactory.GetDataManageInstance().ServerManager.TestConnect(this.Provider.ServerUrl);
                        if (isConnect)
                        {
                            //1、打开进度条窗口
                            this.Domain.AfterScript = "$.m('InitLocalServerModel').onOpenWaitWindow();";
                            //2、添加服务器
                            MSDManagerFactory.GetDataManageInstance().ServerManager.AddToMsdWeb(this.Provider.ServerUrl);
                            //3、关闭进度条窗口
                            this.Domain.AfterScript += "$.m('InitLocalServerModel').onCloseWaitWindow();";
                            this.Domain.AfterScript += "jAlert('服务器注册成功！', '系统提示', null);";
                            
                            //4、关闭窗口
                            this.Domain.AfterScript += "$('#CloseWindow').trigger('click')";

                        }
                        else
                            this.Domain.AfterScript = "jAlert('无法连接到该地址！', '系统提示', null);";
                    }
                    catch (Exception ex)
                    {
                        if (ex.GetType().Name == "MultiStageAuthException")
                            this.Domain.AfterScript = "jAlert('请确认是否具有操作权限！', '系统提示', null);";
                        else
                            this.Domain.AfterScript = "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                    }
                }
                else if (this.Provider.CommandName == "CancelInitServer")
                {
                    // The configured value is placed inside eval( ) exactly as returned, so it has
                    // to be valid JavaScript.
                    string jsCommand = global::Portal.API.Config.SSOGetDefultPageUrl();
                    this.Domain.AfterScript = "$('#CloseWindow').trigger('click')";
                    this.Domain.AfterScript = "eval(" + jsCommand + ")";
                }
            }

        }
    }
}
