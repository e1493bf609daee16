using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client methods that the server scripts of the site's other module pages call (rol.model.js, its
    /// last block), in chromium against the running site.
    /// </summary>
    public partial class WebScriptsSiteTests
    {
        /// <summary>
        /// 058 ManagerForm on the mail server page: a command of the page carries its counts (the units chosen, the forms'
        /// count), which its getters read from the page.
        /// </summary>
        [Fact]
        public void MailServer_TheManagerFormsCountsGoWithACommand()
        {
            using (var browser = SignedIn())
            {
                browser.Evaluate("window.sent = ''; $(document).ajaxSend(function (e, x, o) { sent = decodeURIComponent(o.data); });"
                    + "$('input[name=ServerName]').val('smtp.test'); $('input[command=submit]').click(); ''");
                string sent = browser.WaitFor("window.sent");
                Assert.Contains("\"TotalEntityCount\":0", sent);
                Assert.Contains("\"TotalFormCount\":0", sent);
            }
        }

        /// <summary>
        /// 060 FieldChooseForm: OK with nothing chosen sends an empty result (its getter), which the server answers with
        /// IsHaveValue false and leaves the chooser open (no result at all would close it).
        /// </summary>
        [Fact]
        public void FieldChoose_OkWithNothingChosenKeepsTheChooserOpen()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/Common/FieldChoose/FieldChooseCtrl_UserControl.axd", "FieldChooseForm");
                browser.Evaluate("window.answer = ''; $.m('FieldChooseForm').command('onOk').always(function (a, status) {"
                    + " window.answer = status + ' ' + JSON.stringify(a); }); ''");
                string answer = browser.WaitFor("window.answer");
                Assert.Contains("\"IsHaveValue\":\"False\"", answer);
                Assert.DoesNotContain("CloseFieldWindow", answer);
            }
        }

        /// <summary>060 PeriodWebForm: the period units its first load sends (AddUnit) are listed in the page.</summary>
        [Fact]
        public void PeriodChoose_ThePeriodUnitsAreListed()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/Common/FormulaBuild/PeriodChooseWebForm_UserControl.axd", "PeriodWebForm");
                Assert.Equal("年,半年,季,月,旬,周,日,不定期",
                    browser.WaitFor("$.m('PeriodWebForm').entry.find('select[data-list=Items] option').map(function () { return this.value; }).get().join(',')"));
            }
        }

        /// <summary>
        /// 060 FormulaInfoWebForm: OnDown with no formula is answered with the warning (shown); with the formula list the
        /// server sends (li items), the command carries the clicked formula, its type, scene data and index, and the list's.
        /// </summary>
        [Fact]
        public void FormulaInfo_TheCommandCarriesTheClickedFormula()
        {
            using (var browser = SignedIn())
            {
                OpenPage(browser, "Modules/Common/FormulaBuild/FormulaInfoWebForm_UserControl.axd", "FormulaInfoWebForm");
                browser.Evaluate("$('input[command=OnDown]').click(); ''");
                Assert.Equal("请输入公式", browser.WaitFor("$('.ui-alert-message').text()"));

                browser.Evaluate("$('.ui-alert').remove(); window.sent = ''; $(document).ajaxSend(function (e, x, o) { sent = decodeURIComponent(o.data); });"
                    + "var m = $.m('FormulaInfoWebForm'); m.AddFormulaList(\"<li name='0' errorMsg='' sceneData='' taskId='900' eType='0'>A1+1</li>"
                    + "<li name='1' errorMsg='' sceneData='s' taskId='900' eType='1'>B2</li>\"); m.entry.find('li:contains(B2)').click();"
                    + "m.command('OnUp'); ''");
                string sent = browser.WaitFor("window.sent");
                Assert.Contains("\"getCurrentFormula\":\"B2\"", sent);
                Assert.Contains("\"getCurrentFormulaType\":\"1\"", sent);
                Assert.Contains("\"getCurrentSceneData\":\"s\"", sent);
                Assert.Contains("\"CurrentIndex\":1", sent);
                Assert.Contains("\"AllFormulas\":[\"A1+1\",\"B2\"]", sent);
            }
        }
    }
}
