using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.Security;
using System.Web.Services.Protocols;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.CFS.Task.Web_References;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.Maintain;
using CaltaFen.ROL.Maintain.SMS;
using CaltaFen.ROL.Maintain.Tenant;
using Xunit;
using MessageType = CaltaFen.ROL.CFS.ProBar.MessageType;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The consolidation and maintenance services against the running site: the consolidation client's
    /// callers (029) and the maintenance client (064) reach webservice/*.asmx over SOAP, and the multi-stage reject
    /// reaches MultiStageWebService/MSDReject.asmx through 053's own proxy.
    /// </summary>
    [Collection("Site")]
    public class SiteCfsTests
    {
        private static readonly string AdminPassword = FormsAuthentication.HashPasswordForStoringInConfigFile("rol123456", "MD5");
        private readonly SiteFixture _site;

        public SiteCfsTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// 029: the calculation window's calls (ManualCalcServiceNew) and the work-paper task
        /// (WorkPaperTask) against a consolidation system of task 12 in the site's
        /// database: the system of a period (none outside its periods: the data-entry plug-in's
        /// "没有关联体系"), its rule groups and the last calculation status of a company; the
        /// work-paper settings: subjects in force, rules of the investment kind with their details,
        /// work-paper styles and their rows; the system's options (none for a system that does not exist).
        /// </summary>
        [Fact]
        public void ConsolidationClient_ReadsTheSystemItsRulesAndWorkPaperSettingsFromTheSite()
        {
            _site.ExecuteSql(
                "DELETE FROM CFS_CldSysInfo; DELETE FROM CFS_CldRuleGroup; DELETE FROM CFS_CLDRules; DELETE FROM CFS_CldRuleDetail; DELETE FROM CFS_WorkPaperTable; DELETE FROM CFS_WptDetail; DELETE FROM CFS_CompCldStatus;\n" +
                "INSERT INTO CFS_CldSysInfo (Ccsi_Id, Ccsi_Title, Ccsi_Order, Ccsi_Options, Td_Id, Tsk_Id, CCSI_FROMPERIOD, CCSI_TOPERIOD) VALUES (3, '集团合并', '1', '" +
                    CldSystemManager.SerializeOptions(new Options { IsShowCorpCode = true }).Replace("'", "''") + "', 0, 12, '202601', '202612');\n" +
                "DROP TABLE IF EXISTS CFS_SUB_3;\n" +
                "CREATE TABLE CFS_SUB_3 (Cfs_T1_Code VARCHAR2(50), Cfs_T1_Title VARCHAR2(200), Cfs_T1_Level NUMBER(10), Cfs_T1_Method NUMBER(10), Cfs_T1_Parent VARCHAR2(50), Cfs_T1_Enabled NUMBER(1), " +
                    "Cfs_T1_Direct NUMBER(10), Cfs_T1_Endprdfield VARCHAR2(50), Cfs_T1_Fromprdfield VARCHAR2(50), Cfs_T1_Subtype NUMBER(10), Cfs_T1_EnumType NUMBER(10), Sys_Ver_Begin NUMBER(10), Sys_Ver_End NUMBER(10));\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('1122', '应收账款', 2, 0, '1', 1, 0, 'QM', 'QC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('2202', '应付账款', 2, 0, '2', 1, 1, 'QM', 'QC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_CldRuleGroup (CCRG_ID, CCSI_ID, CCRG_PARENT, CCRG_TITLE, CCRG_ORDER) VALUES (5, 3, 0, '投资抵销', '1');\n" +
                "INSERT INTO CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) VALUES (51, 5, '长期股权投资', " + (int)RuleType.Own + ", 1, '1');\n" +
                "INSERT INTO CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) VALUES (52, 5, '内部往来', 0, 1, '2');\n" +
                "INSERT INTO CFS_CldRuleDetail (Ccrd_Id, Ccr_Id, Ccrd_Subcode, Ccrd_Direct, Ccrd_Order) VALUES (511, 51, '1122', 0, '1');\n" +
                "INSERT INTO CFS_WorkPaperTable (Cwpt_Id, Ccsi_Id, Cwpt_Title, Cwpt_Order) VALUES (8, 3, '往来底稿', '1');\n" +
                "INSERT INTO CFS_WptDetail (Cwptd_Id, Cwpt_Id, Cwptd_Subtype, Cwptd_Subcode, Cwptd_Subtitle, Fd_Id, Cwptd_Order) VALUES (81, 8, 1, '2202', '应付', '0', '1');\n" +
                "INSERT INTO CFS_CompCldStatus VALUES (1, 'G', '202606', 1, 1, 2, 1, TIMESTAMP'2026-07-01 09:30:00', '5');");
            // the calculation service's proxy is kept once made: this test's is made against the site, and dropped after
            FieldInfo calcProxy = typeof(ManualCalcServiceNew).GetField("_provider", BindingFlags.Static | BindingFlags.NonPublic);
            calcProxy.SetValue(null, null);
            try
            {
                Assert.True(ManualCalcServiceNew.Login("admin", AdminPassword, _site.Url));

                CldSystem system = ManualCalcServiceNew.GetSysIdByTaskAndPeriod(12, "202606", "DA");
                Assert.Equal(3, system.CldSysId);
                Assert.Null(ManualCalcServiceNew.GetSysIdByTaskAndPeriod(12, "202701", "DA"));
                Assert.Equal(new[] { "投资抵销" }, ManualCalcServiceNew.GetRuleList(3).Select(g => g.Title).ToArray());
                CompCldStatus status = ManualCalcServiceNew.GetCalcStatus(-1, "202606", "G", 12, "DA");
                Assert.Equal(2, status.Ccct_Cctstatus);
                Assert.Equal(new DateTime(2026, 7, 1, 9, 30, 0), status.Cccs_Time);
                Assert.Null(ManualCalcServiceNew.GetCalcStatus(-1, "202606", "A", 12, "DA"));

                var task = new WorkPaperTask();
                Assert.Equal("集团合并", task.GetCldSystemByID(3).CldSysName);
                Assert.Equal(new[] { "1122", "2202" }, task.GetDefaultSubjectVersion(3).Select(s => s.SubjectCode).ToArray());
                Dictionary<CFSRule, List<CFSRuleDetail>> invest = task.GetInvestRuleList(3);
                Assert.Equal("长期股权投资", invest.Keys.Single().Title);
                Assert.Equal("1122", invest.Values.Single().Single().SubCode);
                Assert.Equal("往来底稿", task.GetAllManuscriptStyles(3).Single().Title);
                SubjectItem row = task.GetSubjectIItems(3, 8).Single();
                Assert.Equal("应付", row.name);
                Assert.Equal(DebitCreditDirection.Credit, row.Direction);

                Assert.True(task.GetCldSystemByID(3).Option.IsShowCorpCode);
                Assert.Null(task.GetCldSystemByID(4));
            }
            finally
            {
                calcProxy.SetValue(null, null);
                Proxy.Logout();
            }
        }

        /// <summary>
        /// 029: a manual calculation and an opening-balance calculation started from the calculation
        /// window's callers run on the site in the background, and their progress is read back in the
        /// caller's session until the end mark (progress below 0): without chosen rules the run says so;
        /// with them it reaches the companies' report data, which answers with 050's licence refusal,
        /// as do the window's gate (CanOperaor) and the company tree of a version that has companies
        /// (a version without companies has an empty tree: "no consolidation" for the plug-in).
        /// The work paper's trial balance (WorkPaperTask.GetData) travels through the proxy with its
        /// key/value members: a period without a consolidation system is refused by the site, one
        /// with a system reaches the report data and its licence refusal, as do a subject's or a rule's
        /// offset entries and the investment work paper.
        /// </summary>
        [Fact]
        public void ConsolidationClient_RunsACalculationAndReadsAWorkPaperOnTheSite()
        {
            _site.ExecuteSql(
                "DELETE FROM CFS_CldSysInfo; DELETE FROM CFS_CldRuleGroup; DELETE FROM CFS_CLDRules; DELETE FROM CFS_CldCompanies; DELETE FROM CFS_CldCompSolution; DELETE FROM CFS_CompCldStatus;\n" +
                "INSERT INTO CFS_CldSysInfo (Ccsi_Id, Ccsi_Title, Ccsi_Order, Tsk_Id, CCSI_FROMPERIOD, CCSI_TOPERIOD) VALUES (3, '集团合并', '1', 12, '202601', '202612');\n" +
                "INSERT INTO CFS_CldRuleGroup (CCRG_ID, CCSI_ID, CCRG_PARENT, CCRG_TITLE, CCRG_ORDER) VALUES (5, 3, 0, '投资抵销', '1');\n" +
                "INSERT INTO CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) VALUES (51, 5, '长期股权投资', 0, 1, '1');\n" +
                "INSERT INTO CFS_CldCompSolution (Cccs_Id, Cccs_Title, Tsk_Id, Cccs_Fromperiod, Cccs_Toperiod) VALUES (1, '2026版', 12, '202601', '202612');\n" +
                "INSERT INTO CFS_CldCompSolution (Cccs_Id, Cccs_Title, Tsk_Id, Cccs_Fromperiod, Cccs_Toperiod) VALUES (2, '空版本', 12, '202601', '202612');\n" +
                "INSERT INTO CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Order) VALUES (1, 1, 'G', NULL, '1');\n" +
                "INSERT INTO CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Order) VALUES (2, 1, 'A', 'G', '2');");
            FieldInfo calcProxy = typeof(ManualCalcServiceNew).GetField("_provider", BindingFlags.Static | BindingFlags.NonPublic);
            calcProxy.SetValue(null, null);
            try
            {
                Assert.True(ManualCalcServiceNew.Login("admin", AdminPassword, _site.Url));

                ManualCalcServiceNew.RunCalculate("G", new List<string>(), 3, "202606", "DA", new List<int>(), 12, 1, false);
                CalcRtInfo[] noRules = Progress(ManualCalcServiceNew.GetCalcuInfos);
                Assert.Equal("没有选择合并规则", noRules.Single(i => i.MsgType == MessageType.Error).Msg);

                ManualCalcServiceNew.RunCalculate("G", new List<string>(), 3, "202606", "DA", new List<int> { 5 }, 12, 1, false);
                CalcRtInfo[] refused = Progress(ManualCalcServiceNew.GetCalcuInfos);
                Assert.StartsWith("开始合并计算：单位 G", refused.First().Msg);
                Assert.Equal("找不到授权信息，实例初始化失败", refused.Single(i => i.MsgType == MessageType.Error).Msg);
                Assert.Equal("0", _site.ExecuteSql("SELECT COUNT(*) FROM CFS_CompCldStatus;").Trim());
                _site.ExecuteSql("INSERT INTO CFS_CompCldStatus VALUES (1, 'G', '202606', 1, 1, 0, 1, TIMESTAMP'2026-07-01 09:30:00', '5');");
                Assert.Equal(new[] { "G" }, ManualCalcServiceNew.GetCompanyCldStatus("202606", 1, new List<string> { "G", "A" }, 12, "DA").Select(c => c.DWZDM).ToArray());
                Assert.Equal("G", ManualCalcServiceNew.GetCompanyByEntityCode(12, "202606", "DA", 1, "A").ParentCode);

                ManualCalcServiceNew.RunCompletedCalc(12, "202606", "DA", 1, new CldCompanyModel { DWZDM = "G" }, new List<string> { "A" }, false, false, false, new List<string>(), new List<int>());
                CalcRtInfo[] opening = Progress(ManualCalcServiceNew.GetCalcCompletedInfos);
                Assert.Equal("找不到授权信息，实例初始化失败", opening.Single(i => i.MsgType == MessageType.Error).Msg);

                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => ManualCalcServiceNew.CanOperaor()).Message);
                Assert.Empty(ManualCalcServiceNew.GetDefaultCompanyTree("G", 12, "202606", "DA", 2));
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => ManualCalcServiceNew.GetCompanys(12, "202606", "DA", 1, "")).Message);

                var args = new CttQueryArgs { TaskID = 12, CurrentPeriod = "202701", DataAreaCode = "DA", CompVersionId = 1, CldCompInfo = new CldCompanyModel { DWZDM = "G" }, JoinCldCompList = new List<CldCompanyModel> { new CldCompanyModel { DWZDM = "A" } } };
                Assert.Contains("没有关联的合并体系", Assert.Throws<SoapException>(() => new WorkPaperTask().GetData(args)).Message);
                args.CurrentPeriod = "202606";
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => new WorkPaperTask().GetData(args)).Message);
                args.CldSystemID = "3";
                args.MainCompInfo = args.CldCompInfo;
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => new WorkPaperTask().GetSubjectWorkPaper("1122", "G", new List<string> { "A" }, args)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => new WorkPaperTask().GetSubjectWorkPaperByRuleId(51, "G", new List<string> { "A" }, args)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => new WorkPaperTask().GetInvestWorkPaperItems(args)).Message);
            }
            finally
            {
                calcProxy.SetValue(null, null);
                Proxy.Logout();
            }
        }

        /// <summary>
        /// 029's offset-entry window (the client CttSIHandler) against the site: the system's rule
        /// groups, their rules (none asked for an empty choice) and the rules' subject directions in
        /// the column order the window reads (none for no rules); the subjects of the task's system in
        /// the period (none outside it); a common entry saved, refused again under the same title, read
        /// back with its lines and deleted (a second delete finds nothing); an offset entry forbidden
        /// (one that does not exist is not); a record's table that is not defined; the batches of a
        /// session that loaded nothing are empty. Loading the offset records, the companies, the
        /// base-data states, the unit view and the other companies' data need the report data: 050's
        /// refusal, carried back through the dictionary results as well. The data-entry plug-in's
        /// question whether a unit's data is uploaded is answered from the data states.
        /// </summary>
        [Fact]
        public void OffsetEntryWindow_KeepsCommonEntriesAndReadsRulesOnTheSite()
        {
            _site.ExecuteSql(
                "DELETE FROM CFS_CldSysInfo; DELETE FROM CFS_CldRuleGroup; DELETE FROM CFS_CLDRules; DELETE FROM CFS_CldRuleDetail; DELETE FROM CFS_CommonSubItem; DELETE FROM CFS_CommonSiDetail; DELETE FROM CFS_CttSubItems;\n" +
                "INSERT INTO CFS_CldSysInfo (Ccsi_Id, Ccsi_Title, Ccsi_Order, Tsk_Id, CCSI_FROMPERIOD, CCSI_TOPERIOD) VALUES (3, '集团合并', '1', 12, '202601', '202612');\n" +
                "DROP TABLE IF EXISTS CFS_SUB_3;\n" +
                "CREATE TABLE CFS_SUB_3 (Cfs_T1_Code VARCHAR2(50), Cfs_T1_Title VARCHAR2(200), Cfs_T1_Level NUMBER(10), Cfs_T1_Method NUMBER(10), Cfs_T1_Parent VARCHAR2(50), Cfs_T1_Enabled NUMBER(1), " +
                    "Cfs_T1_Direct NUMBER(10), Cfs_T1_Endprdfield VARCHAR2(50), Cfs_T1_Fromprdfield VARCHAR2(50), Cfs_T1_Subtype NUMBER(10), Cfs_T1_EnumType NUMBER(10), Sys_Ver_Begin NUMBER(10), Sys_Ver_End NUMBER(10));\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('1122', '应收账款', 2, 0, '1', 1, 0, 'QM', 'QC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('2202', '应付账款', 2, 0, '2', 1, 1, 'QM', 'QC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_CldRuleGroup (CCRG_ID, CCSI_ID, CCRG_PARENT, CCRG_TITLE, CCRG_ORDER) VALUES (5, 3, 0, '往来抵销', '1');\n" +
                "INSERT INTO CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) VALUES (51, 5, '应收应付', 0, 1, '1');\n" +
                "INSERT INTO CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) VALUES (52, 5, '其他往来', 0, 1, '2');\n" +
                "INSERT INTO CFS_CldRuleDetail (Ccrd_Id, Ccr_Id, Ccrd_Subcode, Ccrd_Direct, Ccrd_Order) VALUES (511, 51, '1122', 0, '1');\n" +
                "INSERT INTO CFS_CldRuleDetail (Ccrd_Id, Ccr_Id, Ccrd_Subcode, Ccrd_Direct, Ccrd_Order) VALUES (512, 51, '2202', 1, '2');\n" +
                "INSERT INTO CFS_CttSubItems (Ccss_Id, Ccsi_Id, Ccr_Id, Ccss_Curperiod, Ccss_Status) VALUES (7, 3, 51, '202606', 1);");
            FieldInfo handlerProxy = typeof(CttSIHandler).GetField("provider", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo calcProxy = typeof(ManualCalcServiceNew).GetField("_provider", BindingFlags.Static | BindingFlags.NonPublic);
            calcProxy.SetValue(null, null);
            try
            {
                Assert.True(ManualCalcServiceNew.Login("admin", AdminPassword, _site.Url));
                // the handler keeps the proxy its first use made: this test's is made against the site
                handlerProxy.SetValue(null, Proxy.GetInstance<CaltaFen.ROL.CFS.Service.Interfaces.ICttSIHandler>());

                Assert.Equal(new[] { "往来抵销" }, CttSIHandler.GetAllRuleGroups("3").Select(g => g.Title).ToArray());
                Assert.Equal(new[] { 51, 52 }, CttSIHandler.GetRules(new List<int> { 5 }).Select(r => r.ID).ToArray());
                DataTable directions = CttSIHandler.GetSujectRuleDirec(new List<int> { 51, 52 });
                Assert.Equal(new[] { "1122|0|51|5", "2202|1|51|5" }, directions.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray());
                Assert.Null(CttSIHandler.GetSujectRuleDirec(new List<int>()));
                CttSIHandler.GetSubjects(12, "202606");
                Assert.Equal("应付账款", CttSIHandler.SubjectInfo["2202"].SubjectName);
                CttSIHandler.GetSubjects(12, "202701");
                Assert.Empty(CttSIHandler.SubjectInfo);

                List<CommonCldModel> lines = new List<CommonCldModel>
                {
                    new CommonCldModel { Cfs_T1Code = "1122", Ccct_Srccomp = "A", Ccct_Direct = DebitCreditDirection.Debit, Ccct_Cttmoney = 120.5m, Ccct_Desc = "货款" },
                    new CommonCldModel { Cfs_T1Code = "2202", Ccct_Srccomp = "B", Ccct_Direct = DebitCreditDirection.Credit, Ccct_Cttmoney = 120.5m }
                };
                Assert.Equal(0, CttSIHandler.AddCommonSI(lines, "内部货款", "G", 12, "202606", "3"));
                Assert.Equal(1, CttSIHandler.AddCommonSI(lines, "内部货款", "G", 12, "202606", "3"));
                CommonSubItem common = CttSIHandler.GetCommonSI("G", 12, "202606").Single();
                Assert.Equal(new[] { "A 1122 应收账款 120.5 货款", "B 2202 应付账款 120.5 " },
                    common.commonSiDetails.Select(d => d.DWZDM + " " + d.Ccsid_Sujectcode + " " + d.Ccsid_SujectName + " " + d.Ccsid_Money.ToString("0.##") + " " + d.Ccsid_Desc).ToArray());
                Assert.Empty(CttSIHandler.GetCommonSI("A", 12, "202606"));
                Assert.True(CttSIHandler.DeleteCommonSI(new List<int> { common.Ccsi_Id }, "G", "202606"));
                Assert.False(CttSIHandler.DeleteCommonSI(new List<int> { common.Ccsi_Id }, "G", "202606"));
                Assert.Empty(CttSIHandler.GetCommonSI("G", 12, "202606"));
                Assert.Equal("0", _site.ExecuteSql("SELECT COUNT(*) FROM CFS_CommonSiDetail;").Trim());

                Assert.True(CttSIHandler.AllowCtt(new List<int> { 7 }, 0));
                Assert.Equal("0", _site.ExecuteSql("SELECT Ccss_Status FROM CFS_CttSubItems WHERE Ccss_Id = 7;").Trim());
                Assert.False(CttSIHandler.AllowCtt(new List<int> { 99 }, 1));

                Assert.Contains("没有编号为 999 的表", Assert.Throws<SoapException>(() => CttSIHandler.GetBaseInfoFilter(new CommonCldModel { TableID = 999 }, 12)).Message);
                Assert.Null(CttSIHandler.GetCttInfo());
                CttSIHandler.ClearSession();

                List<string> joined = new List<string> { "A", "B" };
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => CttSIHandler.QueryCttSiInfo(12, "202606", "DA", joined, "G01", 1)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => CttSIHandler.QueryNonCttInfo(12, "202606", "DA", joined, 1)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => CttSIHandler.GetCompaniesDict(12, "202606", "DA", joined, 1)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => CttSIHandler.CanModifyBaseData(12, "202606", "DA", joined)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => CttSIHandler.GetEntityInfo(new[] { "A" }, 12)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => ManualCalcServiceNew.GetOtherCompanyData(4, "A", 12, "202606", "DA")).Message);
                _site.ExecuteSql("DELETE FROM SYS_DATASTATE; INSERT INTO SYS_DATASTATE VALUES (12, '202606', '0', 'B', 0, 2);");
                Assert.False(ManualCalcServiceNew.GetEntityDataState(12, "202606", "A"));
                Assert.True(ManualCalcServiceNew.GetEntityDataState(12, "202606", "B"));
            }
            finally
            {
                calcProxy.SetValue(null, null);
                Proxy.Logout();
            }
        }

        /// <summary>
        /// 029's segment report window (the client SegmentReportHandler) against the site: the
        /// system's segment reports with their calibers, items and version; the definition's grid
        /// (the Base64 GridData the window's SetWebGrid reads: items across, rows down), refused for a
        /// report that does not exist; a report saved for a unit, its current version read back, saved
        /// again so that the first becomes the history version (an empty grid is not saved); the units
        /// a caliber item shows within the unit's version, none for an unknown item; the subject fields
        /// of the query window. Calculating a report, its offset details and the company ranges need
        /// the report data: 050's refusal.
        /// </summary>
        [Fact]
        public void SegmentReportWindow_SavesVersionsAndReadsDefinitionsOnTheSite()
        {
            _site.ExecuteSql(
                "DELETE FROM CFS_CldSysInfo; DELETE FROM CFS_SegmentRpt; DELETE FROM CFS_SRDetail; DELETE FROM CFS_QUERYCALIBER; DELETE FROM CFS_QUERYCALIBERITEM; DELETE FROM cfs_srdata; DELETE FROM CFS_CldCompanies; DELETE FROM CFS_CldCompSolution;\n" +
                "INSERT INTO CFS_CldSysInfo (Ccsi_Id, Ccsi_Title, Ccsi_Order, Tsk_Id, CCSI_FROMPERIOD, CCSI_TOPERIOD) VALUES (3, '集团合并', '1', 12, '202601', '202612');\n" +
                "DROP TABLE IF EXISTS CFS_SUB_3;\n" +
                "CREATE TABLE CFS_SUB_3 (Cfs_T1_Code VARCHAR2(50), Cfs_T1_Title VARCHAR2(200), Cfs_T1_Level NUMBER(10), Cfs_T1_Method NUMBER(10), Cfs_T1_Parent VARCHAR2(50), Cfs_T1_Enabled NUMBER(1), " +
                    "Cfs_T1_Direct NUMBER(10), Cfs_T1_Endprdfield VARCHAR2(50), Cfs_T1_Fromprdfield VARCHAR2(50), Cfs_T1_Subtype NUMBER(10), Cfs_T1_EnumType NUMBER(10), Sys_Ver_Begin NUMBER(10), Sys_Ver_End NUMBER(10));\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('1122', '应收账款', 2, 0, '1', 1, 0, 'YSQM', 'YSQC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_SUB_3 VALUES ('2202', '应付账款', 2, 0, '2', 1, 1, 'YFQM', 'YFQC', 0, 1, 1, NULL);\n" +
                "INSERT INTO CFS_SegmentRpt VALUES (9, 3, '地区分部', NULL, 1, 1, '1');\n" +
                "INSERT INTO CFS_SRDetail (CSRD_ID, CSR_ID, CSRD_SUBCODE, CSRD_TITLE, CSRD_SUBTYPE, CSRD_ORDER, CSRD_VERGUID) VALUES (91, 9, '1122', '应收账款', 0, '1', 'v1');\n" +
                "INSERT INTO CFS_SRDetail (CSRD_ID, CSR_ID, CSRD_SUBCODE, CSRD_TITLE, CSRD_SUBTYPE, CSRD_ORDER, CSRD_VERGUID) VALUES (92, 9, '2202', '应付账款', 0, '2', 'v1');\n" +
                "INSERT INTO CFS_QUERYCALIBER VALUES (6, 9, '地区', '1', 0);\n" +
                "INSERT INTO CFS_QUERYCALIBERITEM VALUES (61, 6, '华东', '1', 'A,B');\n" +
                "INSERT INTO CFS_QUERYCALIBERITEM VALUES (62, 6, '华北', '2', 'C');\n" +
                "INSERT INTO CFS_CldCompSolution (Cccs_Id, Cccs_Title, Tsk_Id, Cccs_Fromperiod, Cccs_Toperiod) VALUES (1, '2026版', 12, '202601', '202612');\n" +
                "INSERT INTO CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Order) VALUES (1, 1, 'G', NULL, '1');\n" +
                "INSERT INTO CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Order) VALUES (2, 1, 'A', 'G', '2');");
            FieldInfo handlerProxy = typeof(SegmentReportHandler).GetField("provider", BindingFlags.Static | BindingFlags.NonPublic);
            handlerProxy.SetValue(null, null);
            try
            {
                Assert.True(ManualCalcServiceNew.Login("admin", AdminPassword, _site.Url));

                SegmentRpt report = SegmentReportHandler.GetSegmentReportList(3).Single();
                Assert.Equal("地区分部", report.Title);
                Assert.Equal("v1", report.VersionGuid);
                Assert.Equal(new[] { "华东", "华北" }, report.SegmentRptQCs.Single().SegmentRptQCItems.Select(i => i.Title).ToArray());
                Assert.Empty(SegmentReportHandler.GetSegmentReportList(4));
                com.miletra.grid.GridData style = com.miletra.grid.GridData.base64ToGrid(SegmentReportHandler.GetGridStyle(9));
                Assert.Equal(new[] { "华东", "华北", "应收账款", "应付账款" }, new[] { style.getCellData(1, 0), style.getCellData(2, 0), style.getCellData(0, 1), style.getCellData(0, 2) });
                Assert.Contains("没有编号为 10 的分部报告", Assert.Throws<SoapException>(() => SegmentReportHandler.GetGridStyle(10)).Message);

                Assert.False(SegmentReportHandler.IsExistSegmentReport(12, "202606", "DA", "G", 1, 9));
                Assert.Null(SegmentReportHandler.GetCurrentSegmentReport(12, "202606", "DA", "G", 1, 9));
                Assert.True(SegmentReportHandler.SaveSegmentReport(12, "202606", "DA", "G", 1, 9, "grid-1", 1, "v1"));
                Assert.True(SegmentReportHandler.IsExistSegmentReport(12, "202606", "DA", "G", 1, 9));
                Assert.False(SegmentReportHandler.IsExistSegmentReport(12, "202606", "DA", "A", 1, 9));
                Assert.Equal(new[] { "grid-1", "v1" }, SegmentReportHandler.GetCurrentSegmentReport(12, "202606", "DA", "G", 1, 9));
                Assert.Null(SegmentReportHandler.GetHistorySegmentReport(12, "202606", "DA", "G", 1, 9));
                Assert.True(SegmentReportHandler.SaveSegmentReport(12, "202606", "DA", "G", 1, 9, "grid-2", 2, "v1"));
                Assert.False(SegmentReportHandler.SaveSegmentReport(12, "202606", "DA", "G", 1, 9, "", 2, "v1"));
                Assert.Equal("grid-2", SegmentReportHandler.GetCurrentSegmentReport(12, "202606", "DA", "G", 1, 9)[0]);
                Assert.Equal("grid-1", SegmentReportHandler.GetHistorySegmentReport(12, "202606", "DA", "G", 1, 9)[0]);

                Assert.Equal(new[] { "A" }, SegmentReportHandler.GetShowCompaniesCode(12, "202606", "DA", 9, "G", 1, "6", "61", "0"));
                Assert.Empty(SegmentReportHandler.GetShowCompaniesCode(12, "202606", "DA", 9, "G", 1, "6", "63", "0"));
                Assert.Equal(new[] { "YSQM 应收账款" }, SegmentReportHandler.GetFieldInfo(12, "202606", false, "1122").Select(f => f.Code + " " + f.Title).ToArray());
                SegmentReportHandler.ClearSession(9);

                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => SegmentReportHandler.GetNewSegmentReport(12, "202606", "DA", "G", 1, 9)).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => SegmentReportHandler.GetSegmentReportDetail(12, "202606", "DA", "G", 1, 9, new List<int> { 7 })).Message);
                Assert.Contains("找不到授权信息", Assert.Throws<SoapException>(() => SegmentReportHandler.GetSegmentCompany(12, "202606", "DA", 9, "G", 1)).Message);
            }
            finally
            {
                handlerProxy.SetValue(null, null);
                Proxy.Logout();
            }
        }

        /// <summary>The progress messages of the session's run, read as the window's timer reads them, up to the end mark.</summary>
        private static CalcRtInfo[] Progress(Func<CalcRtInfo[]> read)
        {
            List<CalcRtInfo> infos = new List<CalcRtInfo>();
            for (int i = 0; i < 100 && !infos.Any(info => info.Prog < 0); i++)
            {
                System.Threading.Thread.Sleep(100);
                infos.AddRange(read());
            }
            Assert.True(infos.Any(info => info.Prog < 0), "the run did not end");
            return infos.ToArray();
        }

        /// <summary>
        /// 064: the maintenance client logs in to the central service (the site) with its
        /// configured account, then keeps its console accounts, tenants in groups and the SMS
        /// gateway settings there; a login the site refuses reaches the caller as the site's reason.
        /// </summary>
        [Fact]
        public void MaintenanceClient_KeepsAccountsTenantsAndSmsSettingsOnTheSite()
        {
            _site.ExecuteSql("DELETE FROM MAINTAIN_USERS; DELETE FROM MAINTAIN_POSTSMS; DELETE FROM RO_TENANT; DELETE FROM RO_TENANTGROUP; DELETE FROM RO_TENANTGROUPLINK;");
            try
            {
                ClientSelectorsAndMaintainProxyTests.CenterService(_site.Url, "admin", "wrong");
                Exception refused = Assert.Throws<Exception>(() => MaintainProxy.CreateMaintainUser());
                Assert.Equal("账号或密码错误！", refused.Message);

                ClientSelectorsAndMaintainProxyTests.CenterService(_site.Url, "admin", AdminPassword);
                IMaintainUser users = MaintainProxy.CreateMaintainUser();
                Assert.True(users.InsertUser(new MaintainUsers { UserName = "ops", Pwd = "secret" }));
                Assert.False(users.InsertUser(new MaintainUsers { UserName = "ops", Pwd = "again" }));
                Assert.True(users.CheckLogin("ops", "secret"));
                Assert.False(users.CheckLogin("ops", "wrong"));

                IRoTenantManager tenants = MaintainProxy.CreateRoTenantManager();
                Assert.True(tenants.InsertTenant(new RoTenant(null) { Code = "T01", Title = "华东", Administrators = new[] { 7 } }));
                Assert.False(tenants.InsertTenant(new RoTenant(null) { Code = "T01", Title = "again" }));
                RoTenant tenant = tenants.FindByCode("T01");
                Assert.Equal(new[] { 7 }, tenant.Administrators);
                Assert.True(tenants.IsTenantAdmin(tenant.Id, 7));
                IRoTenantGroupManager groups = MaintainProxy.CreateRoTenantGroupManager();
                RoTenantGroup group = groups.Insert(new RoTenantGroup(null) { Title = "华东区" });
                MaintainProxy.CreateRoTenantGroupLinkManager().Insert(new RoTenantGroupLink(null) { GroupId = group.Id, TenantId = tenant.Id });
                Assert.Equal("T01", groups.GetChildrenTenants(group.Id).Single().Code);

                ISetPostMsg sms = MaintainProxy.CreatePostMsg();
                Assert.Null(sms.GetPostMsg());
                Assert.True(sms.Update(new PostSMS { NetWorkAd = "sms.local", PortNumber = "7890", UserName = "gw", PassWord = "p1" }));
                Assert.Equal("7890", sms.GetPostMsg().PortNumber);
                Assert.True(sms.CheckUserInfo("gw", "p1"));
                Assert.False(sms.CheckUserInfo("gw", "p2"));
            }
            finally
            {
                Proxy.Logout();
            }
        }

        /// <summary>
        /// 053: a higher server's reject reaches this server's MultiStageWebService/MSDReject.asmx
        /// through 053's own proxy: Test answers; a reject without a group tag is refused by the
        /// data-state records' own check; a reject of a unit is written and then logged, and the log
        /// needs the task's definition and the units of the task (the report data access), which this
        /// site does not give: the call fails and nothing of the reject stays.
        /// </summary>
        [Fact]
        public void MultiStageReject_ReachesTheSite_AndKeepsNothingWhenItCannotBeLogged()
        {
            _site.ExecuteSql("DELETE FROM SYS_DATASTATERECORD;");
            var reject = new MSDReject { Url = _site.Url + "MultiStageWebService/MSDReject.asmx" };
            Assert.True(reject.Test());

            SoapException noGroup = Assert.Throws<SoapException>(() => reject.Reject(Rejected("")));
            Assert.Contains("分组标识不能插入空值", noGroup.Message);

            Assert.Throws<SoapException>(() => reject.Reject(Rejected("g1")));
            Assert.Equal("0", _site.ExecuteSql("SELECT COUNT(*) FROM SYS_DATASTATERECORD;").Trim());
        }

        /// <summary>The table 053's DaoUtil.MsdReject sends: unit E01's form 7 of task 12 rejected.</summary>
        private static DataSet Rejected(string groupTag)
        {
            DataTable rows = new DataTable();
            foreach (string column in new[] { "ID", "USERID", "TASKID", "FORMID", "PERIOD", "ENTITYKEY", "COMMENT", "TIME", "CHECKSTATE", "DATAAREA", "GROUP" })
            {
                rows.Columns.Add(column);
            }
            rows.Rows.Add(0, "admin", 12, 7, "202606", "E01", "数据有误", 0, 0, "", groupTag);
            DataSet set = new DataSet();
            set.Tables.Add(rows);
            return set;
        }
    }
}
