using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The browser side of the web modules (Site/Scripts/rol.model.js and the modules' own scripts) in
    /// headless chromium against the running site: a command whose answer calls a client method of
    /// the model (a [ModelScriptSetter] script, or the domain's AfterScript) acts in the page.
    /// </summary>
    [Collection("Site")]
    public partial class WebScriptsSiteTests
    {
        private const string UploadOption = "/Modules/DataInput/DataInput/Plugins/FmlPlugin/DataUploadPlugin/UploadPlugin/PageModel/LTUploadOption.ascx";
        private const string Frame = "$('.ui-window iframe')[0].contentWindow";
        private readonly SiteFixture _site;

        public WebScriptsSiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// 069 MailServerManager: the save's errors come back as ErrorTag, whose setter calls the
        /// model's onError (MailServerManage.js): a port that is no number, and a mail server that does
        /// not answer the test mail; a server that takes the test mail (an SMTP listener here) has the
        /// setting stored, and SuccessTag's onSuccess says so.
        /// </summary>
        [Fact]
        public void MailServer_TheSavesErrorsAreShownInThePage()
        {
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            int port = ((IPEndPoint)smtp.LocalEndpoint).Port;
            try
            {
                using (var browser = SignedIn())
                {
                    browser.Evaluate("$('input[name=ServerName]').val('127.0.0.1'); $('input[name=ServerPort]').val('port');"
                        + "$('input[name=Name]').val('admin@rol.test'); $('input[name=PassWrod]').val('x'); $('input[command=submit]').click(); ''");
                    Assert.Contains("format", browser.WaitFor("$('.ui-alert-message').text()"));

                    browser.Evaluate("$('.ui-alert input').click(); $('input[name=ServerPort]').val('1'); $('input[command=submit]').click(); ''");
                    Assert.Equal("邮件服务器设置不正确，请重新配置！", browser.WaitFor("$('.ui-alert-message').text()"));

                    Task<string> mail = Task.Run(() => SiteLoginTests.ReceiveOneMail(smtp));
                    browser.Evaluate("$('.ui-alert input').click(); $('input[name=ServerPort]').val('" + port + "'); $('input[command=submit]').click(); ''");
                    Assert.Equal("邮件服务器设置成功！", browser.WaitFor("$('.ui-alert-message').text()"));
                    Assert.Contains("RCPT TO:<admin@rol.test>", mail.Result);
                    Assert.Equal("127.0.0.1\t" + port + "\tadmin@rol.test\tx", _site.ExecuteSql("SELECT SERVERNAME, SERVERPORT, NAME, PASSWORD FROM SYS_MAILSERVERS;").Trim());
                }
            }
            finally
            {
                smtp.Stop();
                _site.ExecuteSql("DELETE FROM SYS_MAILSERVERS;");
            }
        }

        /// <summary>
        /// 072 LTUploadOption in a window of the portal page (no HasError in its address: the page gives
        /// its flag getter the text "0", which goes to the server as the flag false): OK with "upload and reject" and no task
        /// chosen is refused with a message and the window stays; plain upload closes it (the
        /// CloseWindow setter's onClose).
        /// </summary>
        [Fact]
        public void UploadOption_TheAnswerClosesTheWindowOrShowsWhyNot()
        {
            using (var browser = SignedIn())
            {
                Open(browser);
                InFrame(browser, "$('input[name=UploadOption]').val('2'); $('input[command=OK]').click();");
                Assert.Equal("请选择要退回的任务！", browser.WaitFor(InFrameValue("$('.ui-alert-message').text()")));
                Assert.Equal("1", browser.Evaluate("String($('.ui-window').length)"));

                InFrame(browser, "$('.ui-alert input').click(); $('input[name=UploadOption]').val('0'); $('input[command=OK]').click();");
                Assert.Equal("closed", browser.WaitFor("$('.ui-window').length ? '' : 'closed'"));
            }
        }

        /// <summary>
        /// 077 SynchronizationHistory: the search sends the conditions its getter reads from the page
        /// (none chosen: any mode, type, increment and state) and is answered with the record query's
        /// conditions; a condition list without the target server is refused by the server (an error
        /// answer, shown as such).
        /// </summary>
        [Fact]
        public void SynchronizationHistory_TheSearchSendsItsConditions()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/MultiStageDeploy/PopUpWindow/SynchronizationHistory_UserControl.axd", "wfmSynchronizationHistory");
                browser.Evaluate("window.answer = ''; $.m('wfmSynchronizationHistory').command('SearchSynchRecord').always(function (a, status) {"
                    + " window.answer = status + ' ' + JSON.stringify(a.models || {}); }); ''");
                string answer = browser.WaitFor("window.answer");
                Assert.StartsWith("success", answer);
                Assert.Contains("\"SynchMode\":null", answer);
                Assert.Contains("\"State\":null", answer);

                browser.Evaluate("window.answer = ''; $('.ui-alert').remove(); $.m('wfmSynchronizationHistory').onGetSelectedCondition = function () { return ['0', '0', '0', '-1']; };"
                    + "$.m('wfmSynchronizationHistory').command('SearchSynchRecord').always(function (a, status) { window.answer = status; }); ''");
                Assert.Equal("error", browser.WaitFor("window.answer"));
                Assert.Equal("500 Internal Server Error", browser.WaitFor("$('.ui-alert-message').text()"));
            }
        }

        /// <summary>
        /// 077 ServerManager: its tree (090 TreeControl) shows the server tree's nodes; the ServerTreeSelect button with
        /// no node clicked is answered with the error alert, and after a click on the local server's node with that
        /// server in the form (the node goes in __MODELS as the tree model's SelectedItem).
        /// </summary>
        [Fact]
        public void ServerManager_TheClickedTreeNodeGoesWithTheCommand()
        {
            const string tree = "$.m('ServerTreeModel').entry.find('.tree-node:contains(";
            using (var browser = SignedIn())
            {
                browser.Navigate(_site.Url + "Modules/MultiStageDeploy/ServerManager_UserControl.axd");
                browser.WaitFor("window.jQuery && $.m && " + tree + "全部服务器)').length ? 'ready' : ''");
                // Each answer also carries the page's own notice that multi-stage deployment is off (a jConfirm, left unanswered).
                browser.Evaluate("$('.ui-alert').remove(); $('input[command=ServerTreeSelect]').click(); ''");
                Assert.Contains("服务器选择错误！", browser.WaitFor("$('.ui-alert-message').text()"));
                Assert.Equal("", browser.Evaluate("$('input[name=Title]').val()"));

                browser.Evaluate("$('.ui-alert').remove(); " + tree + "全部服务器)').click(); ''");
                browser.WaitFor(tree + "本地服务器)').length ? 'shown' : ''");
                browser.Evaluate("$('.ui-alert').remove(); " + tree + "本地服务器)').click(); $('input[command=ServerTreeSelect]').click(); ''");
                Assert.Equal("本服务器", browser.WaitFor("$('input[name=Title]').val()"));
                Assert.Equal("顶级服务器", browser.Evaluate("$('input[name=Code]').val()"));
                Assert.Equal("1", browser.Evaluate("$('input[name=Id]').val()"));
                Assert.Equal("1", browser.Evaluate("String($('.tree-node.selected').length)"));
            }
        }

        /// <summary>
        /// 077 SynchronizationManager: its group tree shows the root of the data set its markup binds it to
        /// (SynchronizationGroupDSModel, as the code names it); the tree select with nothing clicked is answered
        /// with the error alert, and after a click on the root the scheme list is set to that group.
        /// </summary>
        [Fact]
        public void SynchronizationManager_TheGroupTreeShowsItsRootAndTheClickedNodeGoesWithTheCommand()
        {
            const string root = "$.m('SynchronizationGroupTreeModel').entry.find('.tree-node:contains(全部同步方案)')";
            const string select = "window.answer = ''; $('.ui-alert').remove(); $.m('SynchronizationManagerModel').command('SynchronizationGroupTreeSelect')"
                + ".always(function (a, status) { window.answer = status + ' ' + JSON.stringify(a); }); ''";
            using (var browser = SignedIn())
            {
                browser.Navigate(_site.Url + "Modules/MultiStageDeploy/SynchronizationManager_UserControl.axd");
                browser.WaitFor("window.jQuery && $.m && " + root + ".length ? 'ready' : ''");
                browser.Evaluate(select);
                Assert.Contains("服务器选择错误！", browser.WaitFor("window.answer"));

                browser.Evaluate(root + ".click(); " + select);
                Assert.Contains("\"SynchronizationSchemeDSModel\":{\"Tag\":\"AllSchemes\"}", browser.WaitFor("window.answer"));
            }
        }

        /// <summary>
        /// 077 GroupToScheme: the choice buttons send SelectGroup with their mode; CurrentItem with no node
        /// clicked asks for one, with the root clicked refuses the root.
        /// </summary>
        [Fact]
        public void GroupToScheme_TheCurrentItemButtonTakesTheClickedNode()
        {
            const string root = "$.m('GroupTreeModel').entry.find('.tree-node:contains(根分組)')";
            using (var browser = SignedIn())
            {
                browser.Navigate(_site.Url + "Modules/MultiStageDeploy/PopUpWindow/GroupToScheme_UserControl.axd");
                browser.WaitFor("window.jQuery && $.m && " + root + ".length ? 'ready' : ''");
                browser.Evaluate("$('input[value=CurrentItem]').click(); ''");
                Assert.Equal("请先选中某个分组！", browser.WaitFor("$('.ui-alert-message').text()"));

                browser.Evaluate("$('.ui-alert').remove(); " + root + ".click(); $('input[value=CurrentItem]').click(); ''");
                // The click also asks for the root's children, which the single server refuses (an alert of its own).
                Assert.Equal("不允许选择根分组！", browser.WaitFor("$('.ui-alert-message:contains(根分组)').text()"));
            }
        }

        /// <summary>
        /// 075 DataInputOneEntityTree (092 DataInputOneEntityTreeModel): with the form tree off (the system option
        /// ShowFormTree) its tab strip is hidden (HiddenTab) and the unit tree shown; with it on, the tab model's click on
        /// the form tree's tab is answered with TreeTab, and the form tree's container takes the unit tree's place.
        /// </summary>
        [Fact]
        public void OneEntityTree_TheChosenTabsTreeIsShown()
        {
            const string page = "Modules/Entity/EntityTree/DataInputOneEntityTree_UserControl.axd";
            const string shown = "$('#TreeTabDiv').is(':visible') + ' ' + $('#EntityTreeContainerDiv').is(':visible') + ' ' + $('#FormTreeContainerDiv').is(':visible')";
            using (var browser = SignedIn())
            {
                OpenPage(browser, page, "LeftTreeTab");
                Assert.Equal("false true false", browser.Evaluate(shown));

                _site.ExecuteSql("INSERT INTO SYS_OPTION VALUES ('数据录入', 'ShowFormTree', 'True');");
                try
                {
                    OpenPage(browser, page, "LeftTreeTab");
                    Assert.Equal("true true false", browser.Evaluate(shown));
                    // The page does not draw the tabs: the click is the tab model's command, its items and the form tree's index sent.
                    browser.Evaluate("var tab = $.m('LeftTreeTab'); tab.getters.Items = function () { return tab.provider.Items; };"
                        + "tab.getters.SelectedIndex = function () { return 1; }; tab.command('Click'); ''");
                    browser.WaitFor("$('#FormTreeContainerDiv').is(':visible') ? 'form' : ''");
                    Assert.Equal("true false true", browser.Evaluate(shown));
                }
                finally
                {
                    _site.ExecuteSql("DELETE FROM SYS_OPTION WHERE S_CODE = 'ShowFormTree';");
                }
            }
        }

        /// <summary>
        /// 071 ExportWizardForm: the wizard's server check (ServerCheck) is answered with GoOnDefault, whose setter goes on
        /// with the default run: GoOnDefaultExec sends the wizard's onDefaultExec.
        /// </summary>
        [Fact]
        public void ExportWizard_TheServerCheckGoesOnWithTheDefaultRun()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/DataExchange/DataImportExport/ExportWizardForm_UserControl.axd", "ExportWizardFormModel");
                browser.Evaluate("window.sent = []; $(document).ajaxSend(function (e, x, o) { sent.push(o.data); });"
                    + "$('input[command=ServerCheck]').click(); ''");
                Assert.Contains("__COMMAND=onDefaultExec", browser.WaitFor("sent.length > 1 ? sent[1] : ''"));
            }
        }

        /// <summary>
        /// 078 BatchEfdcPostDataQuery: a command of its model carries the options its getters read from the page (the
        /// scheme chosen in its scheme tree, the extraction's flags, accounts and dates).
        /// </summary>
        [Fact]
        public void BatchEfdc_TheCommandCarriesTheOptionsTheGettersRead()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/DataInput/PastDataQuery/BatchEfdc/BatchEfdcPostDataQuery_UserControl.axd", "BatchEfdcPostDataQueryModel");
                browser.Evaluate("window.sent = ''; $(document).ajaxSend(function (e, x, o) { sent = decodeURIComponent(o.data); });"
                    + "$.m('BatchEfdcPostDataQueryModel').command('Check'); ''");
                string sent = browser.WaitFor("window.sent");
                Assert.Contains("\"SchemeId\":null", sent);
                Assert.Contains("\"ContainerDoc\":false", sent);
                Assert.Contains("\"IsBestrowData\":false", sent);
                Assert.Contains("\"EndDateTime\":null", sent);
            }
        }

        /// <summary>
        /// The portal's EFDC批量取数 tab (078 BatchEfdcWizard) opens 089's wizard window, whose step configuration
        /// (InitStepTemp) loads each step's page in a frame and is answered by InitStepTempFinish with the step flags the page
        /// keeps: the wizard is on its first step, whose page shows (its model as the step's parameters name it).
        /// </summary>
        [Fact]
        public void EfdcWizard_TheFirstCommandTakesTheWizardToItsFirstStep()
        {
            using (var browser = SignedIn())
            {
                browser.Navigate(_site.Url + "Default.aspx?TabRef=efdc");
                Assert.Equal("EFDC批量取数时期选择", browser.WaitFor(InFrameValue(
                    "$('.ui-alert-message').text() || ($.m('UIWizardForm').provider.CurrentStep === '0' ? $('.wizard-title').text() : '')")));
                Assert.Equal("0", browser.WaitFor(InFrameValue("$.m('UIWizardStepFormTaskSelect').options.StepNum", Frame + ".$('.wizard-step:visible iframe')[0].contentWindow")));
            }
        }

        /// <summary>
        /// 069 ROQuery posted by its caller (QueryParam: admin, task 900, a row of field 9013): its panel container
        /// (Workspace) shows the panel the server's workspace defines (the grid block's page), whose first load
        /// goes with the panels the page keeps (AllPanelsDefine) and is answered with the block's query: the licence refusal.
        /// </summary>
        [Fact]
        public void DrillThrough_TheWorkspaceShowsItsPanelWithTheQuerysAnswer()
        {
            using (var browser = SignedIn())
            {
                browser.Evaluate("var form = $('<form method=\"post\" action=\"Modules/Query/PostQuery/ROQuery_UserControl.axd\"></form>');"
                    + "$('<input type=\"hidden\" name=\"QueryParam\"/>').val(JSON.stringify({ username: 'admin', modalId: 0, taskId: 900,"
                    + " row: [{ type: 'zb', linkId: 0, items: [{ 9013: '单位名称' }] }] })).appendTo(form); form.appendTo(document.body).submit(); ''");
                const string panel = "$.m('Workspace').entry.children('.ui-panel[name=\"1000\"]').children('iframe')";
                Assert.Equal("/Modules/Query/QueryPanel/Blocks/GridBlock.ascx?BlockId=1000&Domains=['Client']",
                    browser.WaitFor("window.jQuery && $.m && location.href.indexOf('ROQuery') > 0 ? " + panel + ".attr('src') : ''"));
                Assert.Equal("找不到授权信息，实例初始化失败", browser.WaitFor(InFrameValue("$('.ui-alert-message').text()", panel + "[0].contentWindow")));
                Assert.Equal("1000", browser.Evaluate(InFrameValue("String($.m('Block_1000').provider.BlockId)", panel + "[0].contentWindow")));
            }
        }

        /// <summary>Opens the module page in the browser and waits until its model named model is joined to its elements.</summary>
        private void OpenPage(PortalSiteTests.Chromium browser, string page, string model)
        {
            browser.Navigate(_site.Url + page);
            browser.WaitFor("window.jQuery && $.m && $.m('" + model + "').elements.length ? 'ready' : ''");
        }

        private static void Open(PortalSiteTests.Chromium browser)
        {
            browser.Evaluate("$.ui.window.open({Name:'UploadOption', Title:'上报选项', Url:'" + UploadOption + "', Width:400, Height:300}); ''");
            browser.WaitFor(InFrameValue("$.m('UploadOptions').elements.length ? 'ready' : ''"));
        }

        private static void InFrame(PortalSiteTests.Chromium browser, string script)
        {
            browser.Evaluate(Frame + ".eval(\"" + script.Replace("\"", "\\\"") + "\"); ''");
        }

        /// <summary>An expression evaluated in the window's page (or another frame's; '' until its runtime is there).</summary>
        private static string InFrameValue(string expression, string frame = Frame)
        {
            return "(function(){try{var w=" + frame + "; return w.jQuery && w.jQuery.m ? w.eval(\"" + expression.Replace("\"", "\\\"")
                + "\") : '';}catch(e){return '';}})()";
        }

        private PortalSiteTests.Chromium SignedIn()
        {
            var browser = new PortalSiteTests.Chromium();
            browser.Navigate(_site.Url + "Default.aspx?TabRef=mailserver");
            browser.WaitFor("document.querySelector('input[name=password]') ? 'login' : ''");
            browser.Evaluate("document.querySelector('input[name=account]').value = 'admin';"
                + "document.querySelector('input[name=password]').value = 'rol123456'; document.forms[0].submit(); ''");
            // The module's title stands before its script (MailServerManage.js); the page's models join their
            // elements only once the page is loaded, and a click before that is lost (a slow script made it so).
            browser.WaitFor("window.jQuery && $.m && document.readyState === 'complete' ? $('.portal-module-title').text() : ''");
            return browser;
        }
    }
}
