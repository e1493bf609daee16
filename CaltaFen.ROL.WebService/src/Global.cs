using System;
using System.Runtime.CompilerServices;
using System.Web;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Impl;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 站点（Global.asax）的应用程序：启动时启动 Nep 应用程序（站点目录下的 nep.config），
    /// 建立权限集成（Integration.Default 及其参与者管理），并开始数据访问的初始化；
    /// 结束时关闭应用程序。
    /// </summary>
    public class Global : HttpApplication
    {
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
        }

        protected void Application_End(object sender, EventArgs e)
        {
#pragma warning disable 618
            AppUtils.TheApp.Shutdown();
#pragma warning restore 618
        }
    }
}
