using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.CS.DataInput.DataCache.DataController;
using CaltaFen.ROL.CS.DataInput.FormEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using com.miletra.expression.common;
using CaltaFen.ROL.Maintain;
using Xunit;

/// <summary>
/// The form-editor helper's model type as the server's definitions name it: the server model
/// 091 CsFormEditorHelper, which answers the client's form-parameter requests.
/// </summary>
public class ModelTFormEditorHelper : CaltaFen.ROL.UI.DataInput.New.FormEditor.CsFormEditorHelper
{
}

namespace UI.CS.DataInput.FormEditor
{
    /// <summary>The form-editor helper's provider define (designer's ProviderType): the bound members.</summary>
    public class Provider
    {
        public int FormId { get; set; }
        public ArrayList FloatDatas { get; set; }
        public RegionDataLoadInfo RegionDataLoadInfo { get; set; }
        public FormParaPackage FormPara { get; set; }
        public string AreaCode { get; set; }
        public int TaskId { get; set; }
        public NameValueSet EntityKeys { get; set; }
        public Dictionary<int, string> RowFilter { get; set; }
    }
}

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Round-13 jobs of parts 042-064 (helper tc).
    /// </summary>
    public class PartsRound13CTests
    {
        private const string LoginOk =
            "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>false</HasErr></NewLoginResult></NewLoginResponse>";

        /// <summary>
        /// The central service settings MaintainProxy reads (written to the test config's
        /// appSettings), and a fresh login state.
        /// </summary>
        private static void CenterService(string url)
        {
            TestConfig.UseClientConfig();
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (var setting in new[] { new[] { "CenterService.Name", "maint" }, new[] { "CenterService.Password", "pw1" }, new[] { "CenterService.Url", url } })
            {
                config.AppSettings.Settings.Remove(setting[0]);
                config.AppSettings.Settings.Add(setting[0], setting[1]);
            }
            config.Save(ConfigurationSaveMode.Full);
            // a fresh client configuration system reads the saved file again
            Type manager = typeof(ConfigurationManager);
            manager.GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                new[] { Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true) });
            typeof(MaintainProxy).GetField("logined", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        /// <summary>
        /// 064: the maintenance console asks MaintainProxy for a manager; the proxy first logs in
        /// to the central service with the configured account, then the manager's calls go to
        /// that server's service of the interface's name.
        /// </summary>
        [Fact]
        public async Task MaintainProxyLogsInToTheCentralServiceThenCallsTheManager()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                Task<List<string>> served = ClientCfsTests.Serve(listener, LoginOk,
                    "<CheckLoginResponse xmlns=\"http://tempuri.org/\"><CheckLoginResult>true</CheckLoginResult></CheckLoginResponse>");

                Assert.True(MaintainProxy.CreateMaintainUser().CheckLogin("ops", "secret"));

                List<string> requests = await served;
                Assert.StartsWith("/center/webservice/commonservice.asmx|\"http://tempuri.org/NewLogin\"|", requests[0]);
                Assert.Contains("<userName>maint</userName>", requests[0]);
                Assert.StartsWith("/center/webservice/MaintainUser.asmx|\"http://tempuri.org/CheckLogin\"|", requests[1]);
                Assert.Contains("<code>ops</code>", requests[1]);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }

        /// <summary>064: a refused login reaches the caller as the service's reason, and no manager is given.</summary>
        [Fact]
        public void MaintainProxyThrowsTheCentralServicesReasonWhenTheLoginIsRefused()
        {
            string prefix = "http://127.0.0.1:" + ClientCfsTests.FreePort() + "/center/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            try
            {
                CenterService(prefix);
                ClientCfsTests.Serve(listener,
                    "<NewLoginResponse xmlns=\"http://tempuri.org/\"><NewLoginResult><HasErr>true</HasErr><ErrMessage>账号已停用</ErrMessage></NewLoginResult></NewLoginResponse>");

                Exception ex = Assert.Throws<Exception>(() => MaintainProxy.CreateRoTenantManager());
                Assert.Equal("账号已停用", ex.Message);
            }
            finally
            {
                listener.Stop();
                Proxy.Logout();
            }
        }
    
        /// <summary>
        /// Form 7 of the view definitions: one region whose link shows field 21 of table 30. Each
        /// QueryFormById is counted, so a test can tell a server load from a cache hit.
        /// </summary>
        private static IViewDefinitionsManager FormSeven(List<int> asked)
        {
            IRunTimeViewController view = Stand.Of<IRunTimeViewController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryFormById":
                        asked.Add((int)args[0]);
                        return (int)args[0] == 7 ? new FormDefine { ID = 7, TextData = "<form/>" } : null;
                    case "GetAllRegionsInForm":
                        return new List<DataRegionDefine> { new DataRegionDefine { ID = 3 } };
                    case "GetFieldsDictionaryByLinksInRegion":
                        return new Dictionary<int, FieldDefine> { { 11, new FieldDefine { ID = 21, OwnerTableID = 30 } } };
                    case "GetAllLinksInForm":
                        return new List<DataLinkDefine>();
                }
                return null;
            });
            return Stand.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? view : null);
        }

        private static IDataDefinitionsManager TableThirty()
        {
            IDataDefinitionsRuntimeController data = Stand.Of<IDataDefinitionsRuntimeController>((name, args) =>
                name == "QueryTableDefine" ? new TableDefine { ID = (int)args[0] } : null);
            return Stand.Of<IDataDefinitionsManager>((name, args) => name == "GetRuntimeController" ? data : null);
        }

        /// <summary>Runs the body on an STA thread inside an in-process engine, with form 7's definitions.</summary>
        private static void WithFormSeven(List<int> asked, Action body)
        {
            Exception error = null;
            var ui = new Thread(() =>
            {
                var views = CsDataInputRound11Tests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", FormSeven(asked));
                var defs = CsDataInputRound11Tests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", TableThirty());
                try
                {
                    using (new UIEngine(null, false))
                    {
                        CsDataInputCacheManager.NewFormParaCache().Clear();
                        body();
                    }
                }
                catch (Exception ex) { error = ex; }
                finally
                {
                    CsDataInputCacheManager.NewFormParaCache().Clear();
                    CsDataInputRound11Tests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
                    CsDataInputRound11Tests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(20000), "UI thread hung");
            if (error != null) throw new Exception("UI thread failed", error);
        }

        /// <summary>
        /// 042: the data-entry client's form-parameter cache loads a form's definitions through
        /// FormEditorHelper's action ModelNFormEditorHelper.GetFormParas (the server model packs
        /// form, regions, fields and tables), and a second ask is served from the cache.
        /// </summary>
        [Fact]
        public void FormParaCacheLoadsAFormThroughTheEditorModelOnceThenFromTheCache()
        {
            var asked = new List<int>();
            WithFormSeven(asked, () =>
            {
                FormParaCache cache = CsDataInputCacheManager.NewFormParaCache();
                FormParaPackage para = cache.GetFormParas(7);

                Assert.Equal("<form/>", para.FormDefine.TextData);
                Assert.Equal(30, para.GetFieldDefine(21).OwnerTableID);
                Assert.Equal(30, para.GetTableDefine(30).ID);
                Assert.Same(para, cache.GetFormParas(7));
                Assert.Equal(new[] { 7 }, asked);
            });
        }

        /// <summary>
        /// 042 cache rule: a reload asks the server again and replaces the cached package; a form
        /// the server does not know gives null and is not cached, so the next ask tries again.
        /// </summary>
        [Fact]
        public void FormParaCacheReloadReplacesTheFormAndDoesNotKeepAnUnknownOne()
        {
            var asked = new List<int>();
            WithFormSeven(asked, () =>
            {
                FormParaCache cache = CsDataInputCacheManager.NewFormParaCache();
                FormParaPackage first = cache.GetFormParas(7);
                FormParaPackage reloaded = cache.GetFormParas(7, true);

                Assert.NotSame(first, reloaded);
                Assert.Same(reloaded, cache.GetFormParas(7));
                Assert.Null(cache.GetFormParas(8));
                Assert.Null(cache.GetFormParas(8));
                Assert.Equal(new[] { 7, 7, 8, 8 }, asked);
            });
        }
    }
}
