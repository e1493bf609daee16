/*
 * Application_Start runs once per app domain. It registers assembly extensions, then starts the
 * Nep application with a callback that sets up authority integration and queues data-access
 * initialization, and only after that publishes the UI engine over .NET Remoting. PublishEngine
 * builds a single Engine, adds provider defines to its DefineServer, and exposes three objects
 * over one HTTP channel. The channel is kept in a static field so Application_End can unregister
 * it before the application shuts down.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Web;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Core.Defines;
using CaltaFen.ROL.UI.Core.Engine;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 站点（Global.asax）的应用程序：启动时启动 Nep 应用程序（站点目录下的 nep.config），
    /// 建立权限集成（Integration.Default 及其参与者管理），开始数据访问的初始化，
    /// 并在配置项 "RemotingPort.http" 的端口上以 .NET Remoting 发布界面引擎
    /// （EngineServer.rem、SessionServer.rem、DefineServer.rem；引擎的配置项即 web.config 的 appSettings）；
    /// 结束时停止发布并关闭应用程序。
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        /// Set by PublishEngine and nulled by Application_End, so a second end event does not
        /// unregister the channel again.
        /// </summary>
        private static IChannel _channel;
        private static Engine _engine;

        protected void Application_Start(object sender, EventArgs e)
        {
            // 程序集的扩展（数据录入工作室的插件 PluginDefine 等）登记到各扩展点，如客户端 EngineForm 所做。
            new SettingsEngine(HttpRuntime.AppDomainAppPath, HttpRuntime.BinDirectory, null, typeof(Global), false);
            AppUtils.DoApplicationStart(HttpRuntime.AppDomainAppPath, context =>
            {
                ROLAuthorityIntegration.InitDefaultIntegration();
                // 数据访问的初始化（定义、权限集成、数据访问实例）在其类型初始化时排入后台执行。
                RuntimeHelpers.RunClassConstructor(typeof(InitDataAccessProvider).TypeHandle);
            });
            PublishEngine();
        }

        private static void PublishEngine()
        {
            // The engine reads its settings from the site's web.config, the same file
            // ConfigurationManager.AppSettings reads below.
            _engine = new Engine(Path.Combine(HttpRuntime.AppDomainAppPath, "web.config"), false);
            // Defines are registered before DefineServer is marshalled, so no client can see it
            // without the provider entries.
            RegisterProviderDefines(_engine.DefineServer);
            var properties = new Hashtable
            {
                { "name", "EngineServer" },
                { "port", ConfigurationManager.AppSettings["RemotingPort.http"] }
            };
            // 客户端的通道以 CaltaFen.ROL.Remoting 的二进制（压缩）格式化器收发（登录写入的客户端配置）；调用不带对象引用，以 Low 级别读取。
            var formatter = new CaltaFen.ROL.Remoting.Channels.BinaryServerFormatterSinkProvider(
                new Hashtable { { "typeFilterLevel", "Low" } }, null);
            _channel = new HttpChannel(properties, null, formatter);
            // The false argument registers the channel without requiring secured communication.
            ChannelServices.RegisterChannel(_channel, false);
            RemotingServices.Marshal(new EngineServer(_engine), "EngineServer.rem");
            RemotingServices.Marshal(_engine.SessionServer, "SessionServer.rem");
            RemotingServices.Marshal(_engine.DefineServer, "DefineServer.rem");
        }

        /// <summary>
        /// 数据提供器定义：配置项 "UI.Provider.名称" 的值为提供器的属性名（逗号分隔），
        /// 各属性随请求送往引擎，也由应答写回。
        /// </summary>
        private static void RegisterProviderDefines(DefineServer defineServer)
        {
            const string prefix = "UI.Provider.";
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                // Ordinal matching is case-sensitive, so only keys that start exactly with
                // "UI.Provider." count.
                if (!key.StartsWith(prefix, StringComparison.Ordinal)) continue;
                var define = new ProviderDefine { Name = key.Substring(prefix.Length) };
                // For example, "UI.Provider.Orders" = "Id, Name" yields define "Orders" with
                // properties "Id" and "Name", trimmed and both GetSet.
                foreach (string property in ConfigurationManager.AppSettings[key].Split(','))
                {
                    define.Propertys.Add(new PropertyDefine { Name = property.Trim(), PropertyCode = PropertyCode.GetSet });
                }
                defineServer.Register(define.Name, define);
            }
        }

        protected void Application_End(object sender, EventArgs e)
        {
            if (_channel != null)
            {
                // Unregistering stops the channel listening on the remoting port.
                ChannelServices.UnregisterChannel(_channel);
                _channel = null;
            }
#pragma warning disable 618
            // Closes the Nep application that DoApplicationStart opened in Application_Start.
            AppUtils.TheApp.Shutdown();
#pragma warning restore 618
        }
    }
}
