using System.IO;
using System.Web.UI;
using CaltaFen.ROL.UI.Controls.View;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web modules of part 069 as their pages set up their controls.
    /// </summary>
    public class Web069Tests
    {
        /// <summary>
        /// 069's pages give a control's domains either as one bare name (FormulaBuildCtrl, UpForm,
        /// FieldChooseCtrl: "Client" or the ShareDomain of the address) or as a script array
        /// (DataAreaMergerSplit: "['DAMegrSplit']"); both reach the client model as an array.
        /// </summary>
        [Fact]
        public void ControlDomainsTakeABareNameOrAnArray()
        {
            Assert.Contains("&quot;Domains&quot;:[&quot;Client&quot;]", Render(new WebDataSetControl { ID = "OperationDataSet", Domains = "Client" }));
            Assert.Contains("&quot;Domains&quot;:[&quot;DAMegrSplit&quot;]", Render(new WebDataSetControl { ID = "CommonTableDs", Domains = "['DAMegrSplit']" }));
            Assert.DoesNotContain("Domains", Render(new WebDataSetControl { ID = "FieldSurveyTreeDataSet", Domains = null }));
        }

        private static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }
    }
}

namespace CaltaFen.ROL.Tests
{
    using System;
    using System.Net;
    using System.Text;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 069's modules in the running site, each opened as the portal's windows open it
    /// (~/Modules/.../Name_UserControl.axd), signed in as the client's windows sign in.
    /// </summary>
    [Collection("Site")]
    public class Web069SiteTests
    {
        private readonly SiteFixture _site;

        public Web069SiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The organization code check (GetIdcString): the page gives the check digit of the code's
        /// eight characters, in red when the ninth character the user gave is not it.
        /// </summary>
        [Fact]
        public void IdcModuleGivesTheCheckDigitAndMarksAWrongOne()
        {
            string right = Get("Modules/Common/Idc/GetIdcString_UserControl.axd?SorceValue=D2143569X");
            Assert.Contains("<span class=\"idcvalue\">D2143569</span><span class=\"idccode\" style=\"color:black\">X</span>", right);
            string wrong = Get("Modules/Common/Idc/GetIdcString_UserControl.axd?SorceValue=D21435691");
            Assert.Contains("<span class=\"idccode\" style=\"color:red\">X</span>", wrong);
        }

        /// <summary>
        /// The mail template window (MailTempLate): it asks for the mail server first; its command
        /// SaveTempLate refuses an empty title or template and keeps both on the server's row.
        /// </summary>
        [Fact]
        public void MailTemplateIsKeptOnTheMailServerRowWithBothFieldsGiven()
        {
            const string page = "Modules/Common/MailServerManager/MailTempLate_UserControl.axd";
            _site.ExecuteSql("DELETE FROM SYS_MAILSERVERS;");
            Assert.Contains("请先配置好SMTP邮件服务器", Get(page));

            _site.ExecuteSql("INSERT INTO SYS_MAILSERVERS (ID, SERVERNAME, SERVERPORT, NAME, PASSWORD, MAILTITLE, TEMPLATE) VALUES (1, 'smtp.example', 25, 'rol', 'x', '', '');");
            try
            {
                Assert.DoesNotContain("请先配置好SMTP邮件服务器", Get(page));
                JObject refused = Command(page, "MailTempLateFormModel", "SaveTempLate", new JObject { ["MailTitle"] = "上报提醒", ["TempLate"] = "" });
                Assert.Equal("请确认全部信息填写完整！", (string)refused["models"]["MailTempLateFormModel"]["Info"]);
                Assert.Equal("\t\n", _site.ExecuteSql("SELECT MAILTITLE, TEMPLATE FROM SYS_MAILSERVERS WHERE ID = 1;"));

                JObject saved = Command(page, "MailTempLateFormModel", "SaveTempLate", new JObject { ["MailTitle"] = "上报提醒", ["TempLate"] = "<p>请按时上报</p>" });
                Assert.True((bool)saved["models"]["MailTempLateFormModel"]["Result"]);
                Assert.Equal("上报提醒\t<p>请按时上报</p>\n", _site.ExecuteSql("SELECT MAILTITLE, TEMPLATE FROM SYS_MAILSERVERS WHERE ID = 1;"));
            }
            finally
            {
                // the other site tests find no mail server stored
                _site.ExecuteSql("DELETE FROM SYS_MAILSERVERS;");
            }
        }

        /// <summary>
        /// The period mapping (PeriodMapping): its Page_Load names the form model and the grid's model
        /// (PeriodGridArguments.PeriodGridModelName); SaveMapping finds the grid by that name in the
        /// domain and asks the client to store the grid's data first.
        /// </summary>
        [Fact]
        public void PeriodMappingSaveAsksTheNamedGridForItsData()
        {
            const string page = "Modules/Common/Mapping/PeriodMapping/PeriodMapping_UserControl.axd";
            Assert.Contains("ModelName:'PeriodFormModel'", Get(page));
            JObject answer = Command(page, "PeriodFormModel", "SaveMapping", new JObject());
            Assert.Equal("请调用StoreData", (string)answer["models"]["PeriodGridModelName"]["AlertMessage"]);
        }

        /// <summary>
        /// The split form choice (SplitFormsSelect): its form model is "SplitForms", as the rows' script
        /// calls it; its provider is the class beside its provider interface, so a check command is
        /// answered (no split options chosen yet: nothing changes).
        /// </summary>
        [Fact]
        public void SplitFormsCheckCommandIsAnswered()
        {
            const string page = "Modules/Common/DataAreaMergerSplit/SplitFormsSelect_UserControl.axd";
            Assert.Contains("$.m.define(\"SplitForms\"", Get(page));
            JObject answer = Command(page, "SplitForms", "CheckAll", new JObject(), "a,b");
            Assert.NotNull(answer["models"]);
        }

        /// <summary>
        /// The form tree with search (FormTreeWithSearch) reads a task's form groups through the server's
        /// own view definitions (LateBinding setting of Site/web.config), and refuses a task with none.
        /// </summary>
        [Fact]
        public void FormTreeWithSearchRefusesATaskWithoutFormGroups()
        {
            var refused = Assert.Throws<InvalidOperationException>(() => Get("Modules/Common/FormSelect/FormTreeWithSearch_UserControl.axd"));
            Assert.Contains("任务【0】下无任何表单分组！", refused.Message);
        }

        /// <summary>
        /// The form and formula mappings (FormMapping, FormulaMapping) open: their names come from the
        /// server's formula runtime (BaseMappingConst, over the formula scripts of the schema).
        /// </summary>
        [Fact]
        public void FormAndFormulaMappingsOpenOverTheServersFormulaRuntime()
        {
            Assert.Contains("FormMappingModel", Get("Modules/Common/Mapping/FormMapping/FormMapping_UserControl.axd"));
            Assert.Contains("FormulaMappingModel", Get("Modules/Common/Mapping/FormulaMapping/FormulaMapping_UserControl.axd"));
        }

        /// <summary>A model's command as the page script posts it; the answer's JSON.</summary>
        private JObject Command(string path, string model, string command, JObject provider, string args = "")
        {
            return JObject.Parse(Encoding.UTF8.GetString(Call(client => client.UploadValues(_site.Url + path,
                new System.Collections.Specialized.NameValueCollection
                {
                    { "__MODEL", model }, { "__COMMAND", command }, { "__ARGS", args }, { "__PROVIDER", provider.ToString() }
                }))));
        }

        private string Get(string path)
        {
            return Call(client => client.DownloadString(_site.Url + path));
        }

        /// <summary>A request signed in as the client's windows sign in; a server error fails with its page.</summary>
        private static T Call<T>(Func<WebClient, T> request)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                string hash = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5");
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:" + hash));
                try
                {
                    return request(client);
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    throw new InvalidOperationException(new System.IO.StreamReader(ex.Response.GetResponseStream()).ReadToEnd(), ex);
                }
            }
        }
    }
}
