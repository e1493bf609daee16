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
    using System.IO;
    using System.Net;
    using System.Text;
    using CaltaFen.ROL.Definitions;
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
        /// The form tree with search (FormTreeWithSearch) reads the form groups of the task its opener's
        /// address gives (060 FormTreeWithSearchService: TaskId) through the server's own view definitions
        /// (LateBinding setting of Site/web.config): it refuses a task with none (no task: task 0), lists
        /// the forms of a task's groups in its tree (its models named with the address's prefix, as its
        /// Page_Load names their controls: the tree's data set takes the task the form sends it), and a
        /// form chosen (single choice: "form;group") closes it.
        /// </summary>
        [Fact]
        public void FormTreeWithSearchListsTheFormsOfItsOpenersTask()
        {
            var refused = Assert.Throws<InvalidOperationException>(() => Get("Modules/Common/FormSelect/FormTreeWithSearch_UserControl.axd"));
            Assert.Contains("任务【0】下无任何表单分组！", refused.Message);
            Published(() =>
            {
                const string page = "Modules/Common/FormSelect/FormTreeWithSearch_UserControl.axd?Domain=d1&TaskId=900&Prefix=formula";
                var session = new CookieContainer();
                // the window opens in its opener's session (a page's first GET through the site gives no session cookie)
                Command(page, "formulaFormTreeSearchForm", "Cancel", new JObject(), "", session);
                Assert.Contains("\"TaskId\":900,\"InitFormGuid\":null,\"FormInfos\":\"[{\\\"Id\\\":2906,\\\"Title\\\":\\\"资产表\\\",\\\"Code\\\":\\\"F2906\\\"", Get(page, session));
                string groups = (string)Command(page, "formulaFormTreeDataSetSearchForm", "GetScriptObjects", new JObject { ["ParentId"] = "" }, "", session)["script"];
                Assert.Contains("月报表组", groups);
                JObject chosen = Command(page, "formulaFormTreeSearchForm", "FormSelected", new JObject { ["TaskId"] = 900, ["Prefix"] = "formula" }, "2906;2906", session);
                Assert.True((bool)chosen["models"]["formulaFormTreeSearchForm"]["CloseWindow"]);
            });
        }

        /// <summary>
        /// The float region's changes (FloatRegIncrmtDetail), opened as the data entry's formula plugin
        /// opens it (072 OnLoadFloatRegIncrmt: task, unit keys, form, float region, data version): the
        /// region's definition and the version's changes (021 DataMultiVerDAO's tables, Site/schema.sql) are
        /// read, then the grid's data asks the report data access (licence refusal).
        /// </summary>
        [Fact]
        public void FloatRegionChangesOpenOnTheRegionOfTheirAddress()
        {
            string keys = Convert.ToBase64String(Encoding.UTF8.GetBytes("DWDM=\"U1\""));
            string page = "Modules/Common/DataMultiVer/FloatRegIncrmtDetail_UserControl.axd?TaskId=900&MasterKeys=" + keys + "&Domains=DataInput&FormId=2906&FloatRegId=2906&DataVersionId=1&DefaultSchemeId=0";
            Published(() =>
            {
                var refused = Assert.Throws<InvalidOperationException>(() => Get(page));
                Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
                Assert.Contains("FloatRegIncrmtDetailGridModel.LoadGridData", refused.Message);
            });
        }

        /// <summary>
        /// Task 900 with a form group (2906), a form in it (2906) and the form's float region (2906), as
        /// published definitions stand (the runtime tables), the server's caches reset (CommonService
        /// ResetCacheManual, as the client resets them) before and after, so that the site's runtime
        /// definitions hold them meanwhile.
        /// </summary>
        private void Published(Action job)
        {
            _site.ExecuteSql("insert into SYS_FormGroup (fmgp_id, FMGP_TaskId, fmgp_parentid, fmgp_title) values (2906, 900, 0, '月报表组');"
                + "insert into SYS_FormDefine (fm_id, FM_TaskId, fm_code, fm_title, fm_binarydata, fm_formtype) values (2906, 900, 'F2906', '资产表', X'4142', 0);"
                + "insert into SYS_FormGroupLink (gl_groupId, gl_formId) values (2906, 2906);"
                + "insert into SYS_DataRegionDefine (dr_id, dr_formId, dr_title, dr_regionKind, dr_regionTop, dr_regionBottom) values (2906, 2906, '浮动区', "
                + (int)DataRegionKind.DATA_REGION_ROW_FLOAT + ", 3, 3);");
            try
            {
                ResetCaches();
                job();
            }
            finally
            {
                _site.ExecuteSql("delete from SYS_FormGroup where fmgp_id = 2906; delete from SYS_FormDefine where fm_id = 2906;"
                    + "delete from SYS_FormGroupLink where gl_groupId = 2906; delete from SYS_DataRegionDefine where dr_id = 2906;");
                ResetCaches();
            }
        }

        private void ResetCaches()
        {
            new BizSiteTests(_site).AtTheSite((access, common) => Assert.True(((CaltaFen.ROL.BM.ParamAccess.ICommonFunAccess)common).ResetCacheManual()));
        }

        /// <summary>
        /// The float region setting (FloatRegionSchemeSetting) of a task: its form sends the scheme to show
        /// (none chosen: the default, one row a float region of the task, 055 FloatRegionSettingService's
        /// groups and links) to its grid as the page loads; the default scheme asked for again answers the same.
        /// </summary>
        [Fact]
        public void FloatRegionSettingShowsTheTasksFloatRegions()
        {
            const string page = "Modules/Common/FloatRegionSetting/FloatRegionSchemeSetting_UserControl.axd?TaskId=900";
            Published(() =>
            {
                const string row = "\"Fload\":{\"3\":[{\"Key\":\"2906\",\"1\":{\"Value\":\"[F2906]浮动区\"}";
                string shown = Get(page);
                Assert.Contains("$.m.define(\"FloatRegionSchemeSettingModel\",{provider:{\"AlertMessage\":null,\"TaskId\":900", shown);
                Assert.Contains(row, shown);
                JObject reset = Command(page, "FloatRegionSchemeSettingModel", "SetDefaultScheme", new JObject { ["TaskId"] = 900 });
                Assert.Contains(row, reset["models"]["FloatRegionSettingGrid"]["FormData"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Contains("任务信息缺失！", Get("Modules/Common/FloatRegionSetting/FloatRegionSchemeSetting_UserControl.axd"));
            });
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

        /// <summary>
        /// The split option window (SplitFormOption) lists the task's split schemes from the run-time scheme
        /// table (055 SplitSchemeDao, under its ParamTableType name T01_PARAM_SPLITSCHEME), after its
        /// placeholder; without a chosen task it lists those of task 0.
        /// </summary>
        [Fact]
        public void SplitOptionWindowListsTheTasksSplitSchemes()
        {
            _site.ExecuteSql("INSERT INTO SYS_SPLITSCHEME (SSE_ID, SSE_TITLE, SSE_OPTIONS, SSE_TASK) VALUES (7, '按地区分离', '{}', 0), (8, '其他任务', '{}', 900);");
            try
            {
                string page = Get("Modules/Common/DataAreaMergerSplit/SplitFormOption_UserControl.axd");
                Assert.Contains("$.m.define(\"SplitOptionScheme\",{provider:{\"Items\":[{\"Name\":\"0\",\"Html\":\"选择分离方案\",\"Tag\":null,\"ToolTip\":null},{\"Name\":\"7\",\"Html\":\"按地区分离\"", page);
                Assert.DoesNotContain("其他任务", page);
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_SPLITSCHEME;");
            }
        }

        /// <summary>
        /// Saving the checked options under a scheme's title (OptionSchemeSave) rewrites that scheme's
        /// options in the run-time scheme table.
        /// </summary>
        [Fact]
        public void SplitOptionWindowSavesTheSchemeInTheRunTimeTable()
        {
            const string page = "Modules/Common/DataAreaMergerSplit/SplitFormOption_UserControl.axd";
            _site.ExecuteSql("INSERT INTO SYS_SPLITSCHEME (SSE_ID, SSE_TITLE, SSE_OPTIONS, SSE_TASK) VALUES (7, '按地区分离', '{}', 0);");
            try
            {
                var session = new CookieContainer();
                Get(page, session);
                Command(page, "SplitFormOptionsModel", "CheckOne", new JObject(), "A1,1", session);
                JObject saved = JObject.Parse(Encoding.UTF8.GetString(Call(client => client.UploadValues(_site.Url + page,
                    new System.Collections.Specialized.NameValueCollection
                    {
                        { "__MODEL", "SplitFormOptionsModel" }, { "__COMMAND", "OptionSchemeSave" }, { "__ARGS", "" }, { "__PROVIDER", "{}" },
                        { "__MODELS", new JObject { ["SplitOptionScheme"] = new JObject { ["CurrentText"] = "按地区分离" } }.ToString() }
                    }), session)));
                Assert.Equal("保存成功！", (string)saved["models"]["SplitFormOptionsModel"]["AlertMsg"]);
                Assert.Equal("{\"FormOptions\":[{\"Code\":\"A1\",\"Expression\":\"\"}]}\n", _site.ExecuteSql("SELECT CAST(SSE_OPTIONS AS CHAR) FROM SYS_SPLITSCHEME WHERE SSE_ID = 7;"));
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_SPLITSCHEME;");
            }
        }

        /// <summary>
        /// The sort setting (SortSetting): the sort string of its address ("key+;key-") reaches its form
        /// model; moving a row up keeps the new order in the user's profile for the form and region;
        /// without a form and region the command changes and keeps nothing.
        /// </summary>
        [Fact]
        public void SortSettingMoveIsKeptInTheUsersProfile()
        {
            const string page = "Modules/Common/SortFieldSetting/SortSetting_UserControl.axd?TaskId=900&FormId=3&RegionId=4&InputValue=A%2B;B-";
            Assert.Contains("\"InputValue\":\"A+;B-\",\"FormId\":3,\"RegionId\":4,\"FieldType\":\"\",\"TaskId\":900,\"UseUserState\":false,\"SortField\":{\"A\":1,\"B\":2}", Get(page));
            try
            {
                JObject none = Command(page, "SortSettingFrm", "MoveUpRow", new JObject { ["InputValue"] = "A+;B-", ["TaskId"] = 900 }, "B");
                Assert.Null(none["models"]["SortSettingFrm"]);
                Assert.Equal("", _site.ExecuteSql("SELECT CONTENT FROM SYS_PROFILE WHERE SECTION = 'SortSet_4_3_DataInupt';"));

                JObject moved = Command(page, "SortSettingFrm", "MoveUpRow", new JObject { ["InputValue"] = "A+;B-", ["FormId"] = 3, ["RegionId"] = 4, ["TaskId"] = 900 }, "B");
                Assert.Equal("B-;A+", (string)moved["models"]["SortSettingFrm"]["InputValue"]);
                Assert.Equal("B-;A+\n", _site.ExecuteSql("SELECT CONTENT FROM SYS_PROFILE WHERE USERID = 1 AND SECTION = 'SortSet_4_3_DataInupt';"));
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_PROFILE WHERE SECTION = 'SortSet_4_3_DataInupt';");
            }
        }

        /// <summary>
        /// The user formulas (UserFormulaManage, the default formula manager of its AppName): Save keeps
        /// the rows with a formula, once each, in the user's profile. Edit opens the formula builder
        /// (FormulaBuildCtrl) on its domain, which shows the row's task; the builder's check of a formula
        /// asks the report data access (licence refusal), a formula of an unknown type is refused, and
        /// OK closes the builder and clears what its opener handed it (opened again it has none).
        /// </summary>
        [Fact]
        public void UserFormulasAreSavedAndTheBuilderOpensOnTheirDomain()
        {
            const string page = "Modules/Common/UserFormulaManager/UserFormulaManage_UserControl.axd?TaskId=900&Key=900";
            var session = new CookieContainer();
            Assert.Contains("\"TaskId\":900,\"Key\":\"900\",\"TableIds\":null,\"AppName\":\"Default\",\"SetItems\":[]", Get(page, session));
            var values = new JObject { ["AppName"] = "Default", ["TaskId"] = 900, ["Key"] = "900", ["Index"] = 0 };
            try
            {
                values["GetItems"] = JArray.Parse("[{'Name':'收入','Formula':'A1+B1'},{'Name':'重复','Formula':'A1+B1'},{'Name':'空','Formula':''}]");
                JObject saved = Command(page, "UserFormulaManageModel", "Save", values, "", session);
                Assert.Equal("保存成功！", (string)saved["models"]["UserFormulaManageModel"]["AlertMessage"]);
                Assert.Equal("[{\"Name\":\"收入\",\"Formula\":\"A1+B1\"}]", saved["models"]["UserFormulaManageModel"]["SetItems"].ToString(Newtonsoft.Json.Formatting.None));
                Assert.Equal("1\n", _site.ExecuteSql("SELECT COUNT(*) FROM SYS_PROFILE WHERE USERID = 1 AND SECTION = 'userformula900';"));

                values["GetItems"] = JArray.Parse("[{'Name':'收入','Formula':'A1+B1'}]");
                string script = (string)Command(page, "UserFormulaManageModel", "Edit", values, "", session)["script"];
                string builder = System.Text.RegularExpressions.Regex.Match(script, "/(Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx\\?ShareDomain=[^\"]+)").Groups[1].Value;
                Assert.NotEqual("", builder);
                Assert.Contains("\"identifyFlag\":\"userformulamanage_formulacreate\",\"taskId\":900", Get(builder, session));

                var refused = Assert.Throws<InvalidOperationException>(() => Command(builder, "FormulaBuildWebForm", "OnOK",
                    new JObject { ["cbVerifyRight"] = true, ["CurrentFormulaExpr"] = "A1+B1", ["GetCurrentExprType"] = "14" }, "", session));
                Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
                var formula = new JObject { ["CurrentFormulaExpr"] = "A1+B1", ["GetCurrentExprType"] = "14", ["CurrentGroupExprType"] = 200,
                    ["FormulaExprArray"] = new JArray("A1+B1"), ["CurrentFmlIndex"] = 0, ["identifyFlag"] = "userformulamanage_formulacreate" };
                Assert.Equal("公式类型错误", (string)Command(builder, "FormulaBuildWebForm", "OnOK", formula, "", session)["models"]["FormulaBuildWebForm"]["alertWarning"]);
                formula["CurrentGroupExprType"] = 14;
                Assert.True((bool)Command(builder, "FormulaBuildWebForm", "OnOK", formula, "", session)["models"]["FormulaBuildWebForm"]["CloseFormulaWindow"]);
                // what the opener handed over is gone: the builder opened again has no parameters
                Assert.Contains("FormulaInputParam", Assert.Throws<InvalidOperationException>(() => Get(builder, session)).Message);
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_PROFILE WHERE SECTION = 'userformula900';");
            }
        }

        /// <summary>
        /// The target data area (TargetDataArea) opens with the data areas the user may write (none
        /// defined here); starting the merge asks the data merge service, which is report data access.
        /// </summary>
        [Fact]
        public void TargetDataAreaStartReachesTheLicenceRefusal()
        {
            const string page = "Modules/Common/DataAreaMergerSplit/TargetDataArea_UserControl.axd?Title=%E5%90%88%E5%B9%B6";
            Assert.Contains("\"DataAreaOptions\":\"\"", Get(page));
            var refused = Assert.Throws<InvalidOperationException>(() => Command(page, "TargetDataAreaMModel", "StartProcess", new JObject { ["IsCreateNew"] = true }, "新分区"));
            Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
        }

        /// <summary>
        /// The data area merge and split (DataAreaMergerSplit) of two users at once: each user's
        /// choice of merge or split is kept in the user's own wizard state (ParamCacheManager, one a
        /// session), so a user who chose split, paging after another user chose merge, still gets
        /// the units of the split (none from the default area) and not the data areas of a merge.
        /// </summary>
        [Fact]
        public void MergeOrSplitChoiceOfTwoUsersIsKeptApart()
        {
            const string page = "Modules/Common/DataAreaMergerSplit/DataAreaMergerSplit_UserControl.axd";
            var splitting = new CookieContainer();
            var merging = new CookieContainer();
            Assert.Equal("请选择任务!", (string)Command(page, "DataAreaMegrAndSplit", "Split", new JObject(), "", splitting)["models"]["DataAreaMegrAndSplit"]["AlertMsg"]);
            Assert.Equal("请选择任务!", (string)Command(page, "DataAreaMegrAndSplit", "Merger", new JObject(), "", merging)["models"]["DataAreaMegrAndSplit"]["AlertMsg"]);
            JObject paged = Command(page, "DataAreaMegrAndSplit", "BtnMgrFirst", new JObject { ["SplitSourceCode"] = "default" }, "", splitting);
            Assert.Equal("[\"已选0个\",\"共0个单位\"]", paged["models"]["DataAreaMegrAndSplit"]["DataTableBottom"].ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// The enumeration data (EnumDataManage) opens with its unit tree (092 VersionEntityTree over 075 EntityTree, the
        /// unit table DW's default view): VersionEntityTree finds the tree's model under the name its container's options
        /// give it (&lt;ModelNameBase&gt;Model) and reloads it with the view's units, report data access (licence refusal);
        /// a unit chosen (EntityTreeSelected) is answered with the unit's key and title.
        /// </summary>
        [Fact]
        public void EnumDataOpensWithItsUnitTreeAndAUnitChosenReachesTheServer()
        {
            const string page = "Modules/Common/EnumDataManage/EnumDataManage_UserControl.axd";
            var refused = Assert.Throws<InvalidOperationException>(() => Get(page));
            Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
            Assert.Contains("EntityTreeModel.Reload", refused.Message);
            JObject chosen = Command(page, "EnumDataManageModel", "EntityTreeSelected", new JObject(), "U1;单位一");
            Assert.Equal("U1", (string)chosen["models"]["EnumDataManageModel"]["EntityTreeSelectedKey"]);
            Assert.Equal("单位一", (string)chosen["models"]["EnumDataManageModel"]["EntityTreeSelectedTitle"]);
        }

        /// <summary>
        /// The write-back record (WriteBackRecord, opened by 058's check results with the audit model as
        /// InvokeModel): its fields are the final accounts' write-back fields, which this site, not a
        /// final-accounts one (no IsFinalAccountBusiness), has none of: the code's own refusal. Its paging
        /// command is answered on the grid (an empty page).
        /// </summary>
        [Fact]
        public void WriteBackRecordRefusesWithoutWriteBackFieldsAndPages()
        {
            const string page = "Modules/Common/AuditWriteBack/WriteBackRecord_UserControl.axd?Domain=wb29&InvokeModel=BatchCheck";
            Assert.Contains("无法获取回写指标！", Assert.Throws<InvalidOperationException>(() => Get(page)).Message);
            JObject paged = Command(page, "WriteBackRecord", "LoadDataByPage", new JObject(), "1");
            Assert.Equal(1, (int)paged["models"]["AuditWriteBackGrid"]["PageIndex"]);
            Assert.Equal("[]", paged["models"]["AuditWriteBackGrid"]["FormData"]["Fload"]["AuditWriteBack"].ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// The duplicate-code units (RecodeEntitySet) with its own parameter (TaskId): its form settings
        /// command lists the task's forms through the data merge service (licence refusal).
        /// </summary>
        [Fact]
        public void DuplicateCodeUnitsFormSettingReachesTheLicenceRefusal()
        {
            const string page = "Modules/Common/DataAreaMergerSplit/RecodeEntitySet_UserControl.axd?TaskId=900";
            var refused = Assert.Throws<InvalidOperationException>(() => Command(page, "RecodeEntity", "Form", new JObject { ["TaskId"] = 900 }));
            Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
            Assert.Contains("RecodeEntityModel.GetFormList", refused.Message);
        }

        /// <summary>
        /// The data version choice (CompareDataVerSelect) takes the task and unit keys its caller puts in
        /// the address; the unit's key field of the task is report data access (licence refusal).
        /// </summary>
        [Fact]
        public void DataVersionChoiceTakesItsCallersTaskAndReachesTheLicenceRefusal()
        {
            string keys = Convert.ToBase64String(Encoding.UTF8.GetBytes("DWDM=\"U1\""));
            var refused = Assert.Throws<InvalidOperationException>(() => Get("Modules/Common/DataMultiVer/CompareDataVerSelect_UserControl.axd?TaskId=900&MasterKeys=" + keys));
            Assert.Contains("找不到授权信息，实例初始化失败", refused.Message);
        }

        /// <summary>
        /// The drill-through query (ROQuery) with the query its caller posts (QueryParam: the user, the task and a row of
        /// fields, parsed as 069's JsonToDrags reads it: its arrays ArrayLists) builds its one block, of editor type
        /// "grid", as a panel at the grid block editor's address (095 QueryBlockManagerService's registration); the
        /// panel's page names its model Block_1000, and that model's first load, asked for by the page with the panels
        /// the page keeps, runs the block's query: report data access, i.e. the licence refusal, shown by the query.
        /// </summary>
        [Fact]
        public void DrillThroughQueryBuildsItsGridBlockWhoseQueryReachesTheLicenceCheck()
        {
            var session = new CookieContainer();
            JObject workspace = Defined(DrillThrough("{\"username\":\"admin\",\"modalId\":0,\"taskId\":900,"
                + "\"row\":[{\"type\":\"zb\",\"linkId\":0,\"items\":[{\"9013\":\"单位名称\"}]}]}", session), "Workspace");
            var panels = (JArray)workspace["AddPanelDefines"];
            string url = (string)panels[0]["Url"];
            Assert.Equal("/Modules/Query/QueryPanel/Blocks/GridBlock.ascx?BlockId=1000&Domains=['Client']", url);
            Assert.Equal("grid", (string)panels[0]["Tag"]["BlockType"]);
            Assert.Equal("9013", (string)panels[0]["Tag"]["QueryDrags"][0]["SelectCode"]);

            Uri panel = new Uri(new Uri(_site.Url), url);
            Assert.Contains("$.m.define(\"Block_1000\"", Call(client => client.DownloadString(panel), session));
            JObject answer = JObject.Parse(Encoding.UTF8.GetString(Call(client => client.UploadValues(panel,
                new System.Collections.Specialized.NameValueCollection
                {
                    { "__MODEL", "Block_1000" }, { "__LOAD", "1" }, { "__PROVIDER", "{}" },
                    { "__MODELS", new JObject { ["Workspace"] = new JObject { ["AllPanelsDefine"] = panels } }.ToString() }
                }), session)));
            Assert.Equal(1000, (int)answer["models"]["Block_1000"]["BlockId"]);
            Assert.Equal("jAlert('找不到授权信息，实例初始化失败','提示');", (string)answer["script"]);
        }

        /// <summary>
        /// ROQuery's checks of what its caller posts: no parameter, a row that is no array (the cast JsonToDrags makes)
        /// -> 参数解析失败; a user the report system does not have -> refused; in each case no block is built.
        /// </summary>
        [Fact]
        public void DrillThroughQueryRefusesABadParameterAndAnUnknownUser()
        {
            var session = new CookieContainer();
            JObject empty = Defined(DrillThrough(null, session), "ROQueryModel");
            Assert.Equal("参数解析失败，请检查；", (string)empty["LoginUrlAlert"]);

            string notArray = DrillThrough("{\"username\":\"admin\",\"modalId\":0,\"taskId\":900,\"row\":{\"9013\":\"单位名称\"}}", session);
            Assert.Equal("参数解析失败，请检查；", (string)Defined(notArray, "ROQueryModel")["LoginUrlAlert"]);
            Assert.Equal(JTokenType.Null, Defined(notArray, "Workspace")["AddPanelDefines"].Type);

            JObject unknown = Defined(DrillThrough("{\"username\":\"nobody\",\"modalId\":0,\"taskId\":900}", session), "ROQueryModel");
            Assert.Equal("用户未通过系统验证！", (string)unknown["AlertMsg"]);
            Assert.Equal("用户在报表系统中不存在，请检查；", (string)unknown["LoginUrlAlert"]);
        }

        /// <summary>
        /// ROQuery takes the user its caller posts only when the request is signed in as that user: signed in as admin,
        /// a query posted for another user of the report system is refused.
        /// </summary>
        [Fact]
        public void DrillThroughQueryRefusesAUserTheRequestIsNotSignedInAs()
        {
            _site.ExecuteSql(@"INSERT INTO SYS_USERS (UKEY, UCODE, UTITLE, UPASSWORD, UORDER, UACTIVESTARTTIME, UACTIVESTOPTIME, UISLOCKED, ULOGINLOCKED,
    UMEMBERLINK, UBINDCLIENT, ULOCKTIME, ULOGINERRORTIMES, UALLOWCHANGEPWD, UCODE_SMALL, UMOBILPHONE, UEMAIL, UTYPE, SERVERCODE, UPDATETIME)
  SELECT 2002, 'drilluser', '穿透用户', UPASSWORD, '0000002002', UACTIVESTARTTIME, UACTIVESTOPTIME, 0, 0,
    '', '', ULOCKTIME, 0, 1, 'drilluser', '', '', UTYPE, '', CURRENT_TIMESTAMP FROM SYS_USERS WHERE UKEY = 1;
INSERT INTO SYS_USERINFORMATION (UI_KEY, UI_LEADERMOBILEPHONE, UPDATETIME) VALUES (2002, '', CURRENT_TIMESTAMP);
INSERT INTO SYS_PWDHISTORY (PW_USERKEY, PW_VERSON, PW_DATA, PW_DATE) SELECT 2002, 1, PW_DATA, CURRENT_TIMESTAMP FROM SYS_PWDHISTORY WHERE PW_USERKEY = 1;");
            try
            {
                string other = DrillThrough("{\"username\":\"drilluser\",\"modalId\":0,\"taskId\":900}", new CookieContainer());
                Assert.Equal("用户未通过系统验证！", (string)Defined(other, "ROQueryModel")["AlertMsg"]);
            }
            finally
            {
                _site.ExecuteSql("DELETE FROM SYS_PWDHISTORY WHERE PW_USERKEY = 2002; DELETE FROM SYS_USERINFORMATION WHERE UI_KEY = 2002; DELETE FROM SYS_USERS WHERE UKEY = 2002;");
            }
        }

        /// <summary>ROQuery opened as its caller opens it: the query posted as QueryParam (none: a plain GET).</summary>
        private string DrillThrough(string param, CookieContainer session)
        {
            const string page = "Modules/Query/PostQuery/ROQuery_UserControl.axd";
            return param == null ? Get(page, session) : Encoding.UTF8.GetString(Call(client => client.UploadValues(_site.Url + page,
                new System.Collections.Specialized.NameValueCollection { { "QueryParam", param } }), session));
        }

        /// <summary>The provider values with which the page defines its model of that name ($.m.define).</summary>
        private static JObject Defined(string page, string model)
        {
            string start = "$.m.define(\"" + model + "\",{provider:";
            int at = page.IndexOf(start, StringComparison.Ordinal);
            Assert.True(at >= 0, model + " is not defined on the page");
            using (var reader = new Newtonsoft.Json.JsonTextReader(new StringReader(page.Substring(at + start.Length))))
            {
                return JObject.Load(reader);
            }
        }

        /// <summary>A model's command as the page script posts it; the answer's JSON.</summary>
        private JObject Command(string path, string model, string command, JObject provider, string args = "", CookieContainer session = null)
        {
            return JObject.Parse(Encoding.UTF8.GetString(Call(client => client.UploadValues(_site.Url + path,
                new System.Collections.Specialized.NameValueCollection
                {
                    { "__MODEL", model }, { "__COMMAND", command }, { "__ARGS", args }, { "__PROVIDER", provider.ToString() }
                }), session)));
        }

        private string Get(string path, CookieContainer session = null)
        {
            return Call(client => client.DownloadString(_site.Url + path), session);
        }

        /// <summary>A client that keeps the session's cookies (a window's requests, and the windows it opens).</summary>
        private sealed class SessionClient : WebClient
        {
            public CookieContainer Cookies;

            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                if (Cookies != null && request is HttpWebRequest http) http.CookieContainer = Cookies;
                return request;
            }
        }

        /// <summary>A request signed in as the client's windows sign in; a server error fails with its page.</summary>
        private static T Call<T>(Func<WebClient, T> request, CookieContainer session = null)
        {
            using (var client = new SessionClient { Encoding = Encoding.UTF8, Cookies = session })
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
