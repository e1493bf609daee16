/*
 * Tests the consolidation and maintenance services against an SQLite database in a session. Each
 * test first creates the tables from its section of Site/schema.sql, adapted for SQLite, then
 * calls the services. The tests copy results into outer variables and assert only after the
 * session work has ended. The start values of those variables are the opposite of what the tests
 * expect, so a result that was never set fails the asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Maintain;
using CaltaFen.ROL.Maintain.SMS;
using CaltaFen.ROL.Maintain.Tenant;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The server side of the consolidation (027) and maintenance (064) services, in a session over
    /// the tests' SQLite database with the tables of Site/schema.sql's section of those services.
    /// </summary>
    public class CfsServiceTests
    {
        /// <summary>The statements of the section of Site/schema.sql whose heading, after "-- ", matches the pattern (to the next blank line).</summary>
        internal static IEnumerable<string> SchemaSection(string heading)
        {
            // Walks up the directories from the test output folder until one of them holds
            // Site/schema.sql.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Site", "schema.sql")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            string text = File.ReadAllText(Path.Combine(dir, "Site", "schema.sql"));
            // With Multiline set, ^ matches at each line start, and Singleline lets .*? cross
            // lines. So the match runs from the heading comment to the first blank line or the end
            // of the file, whichever comes first. The heading is used as a regex pattern, so
            // callers have to escape characters such as parentheses.
            Match section = Regex.Match(text, "^-- " + heading + ".*?(?=^\\s*$|\\z)", RegexOptions.Multiline | RegexOptions.Singleline);
            // Removes every comment line, splits the rest on semicolons, and keeps only the
            // statements that are not empty after trimming.
            return Regex.Replace(section.Value, "^--.*$", string.Empty, RegexOptions.Multiline)
                .Split(';').Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        /// <summary>The work in a session whose database has the section's tables (tables made as InSqliteSession says).</summary>
        private static void InSession(Action<IContext> work)
        {
            // The application is started before the SQLite session is opened.
            RolContextTests.EnsureStarted();
            SendersProfilesPluginsAndParticipantTests.InSqliteSession(ctx =>
            {
                foreach (string statement in SchemaSection("the consolidation \\(027\\) and maintenance \\(064\\) services").Where(s => !s.StartsWith("CREATE SEQUENCE")))
                {
                    // (SQLite numbers a primary key itself, and knows no AUTO_INCREMENT nor sequences)
                    ctx.Dao.ExecuteNonQuery(Regex.Replace(statement, "^CREATE TABLE", "create\ntable").Replace(" AUTO_INCREMENT", string.Empty));
                }
                // The test's work runs only after every table of the section exists.
                work(ctx);
            });
        }

        /// <summary>
        /// 064: a maintenance console account logs in with its own password only; a second account of the
        /// same name is refused; a changed password is the one that logs in; a deleted account no longer does.
        /// </summary>
        [Fact]
        public void MaintainUser_ChecksTheLoginAgainstTheStoredAccount()
        {
            // Expected in order: first insert true; same-name insert false; correct password true;
            // wrong one false; update true; old password false; new one true; delete true; login
            // after delete false.
            var results = new List<bool>();
            List<MaintainUsers> listed = null;
            InSession(ctx =>
            {
                var users = new MaintainUser();
                results.Add(users.InsertUser(new MaintainUsers { UserName = "ops", Pwd = "secret" }));
                results.Add(users.InsertUser(new MaintainUsers { UserName = "ops", Pwd = "other" }));
                results.Add(users.CheckLogin("ops", "secret"));
                results.Add(users.CheckLogin("ops", "wrong"));
                results.Add(users.UpdateUser(new MaintainUsers { UserName = "ops", Pwd = "new" }));
                results.Add(users.CheckLogin("ops", "secret"));
                results.Add(users.CheckLogin("ops", "new"));
                listed = users.SelectUsers();
                results.Add(users.DeleteUser("ops"));
                results.Add(users.CheckLogin("ops", "new"));
            });
            Assert.Equal(new[] { true, false, true, false, true, false, true, true, false }, results.ToArray());
            // The listed account has its password read back as the plain value it was last given.
            Assert.Equal("new", listed.Single().Pwd);
        }

        /// <summary>
        /// 064: tenants (one per code), a group tree with a tenant linked into a child group, the
        /// tenant's administrators, and a deleted group taking its subgroups and links with it.
        /// </summary>
        [Fact]
        public void Tenants_AreGroupedInATree_AndDeletingAGroupDropsItsLinks()
        {
            bool second = true, admin = false, notAdmin = true;
            List<string> roots = null, children = null, inChild = null, linkedAfter = null;
            RoTenant back = null;
            // Starts not null, so Assert.Null proves that the lookup after the delete gave null.
            RoTenantGroup childAfter = new RoTenantGroup("x");
            InSession(ctx =>
            {
                var tenants = new RoTenantManager();
                var groups = new RoTenantGroupManager();
                var links = new RoTenantGroupLinkManager();
                // The tenant's Administrators are 7 and 9, so 9 is an administrator and 8 is not.
                Assert.True(tenants.InsertTenant(new RoTenant(null) { Code = "T01", Title = "华东", Administrators = new[] { 7, 9 } }));
                second = tenants.InsertTenant(new RoTenant(null) { Code = "T01", Title = "again" });
                back = tenants.FindByCode("T01");
                admin = tenants.IsTenantAdmin(back.Id, 9);
                notAdmin = tenants.IsTenantAdmin(back.Id, 8);
                RoTenantGroup root = groups.Insert(new RoTenantGroup(null) { Title = "全国" });
                RoTenantGroup child = groups.Insert(new RoTenantGroup(null) { Title = "华东区", ParentId = root.Id });
                // The same link is inserted twice, yet the child group is expected to list T01
                // only once.
                links.Insert(new RoTenantGroupLink(null) { GroupId = child.Id, TenantId = back.Id });
                links.Insert(new RoTenantGroupLink(null) { GroupId = child.Id, TenantId = back.Id });
                roots = groups.GetAllRootGroups().Select(g => g.Title).ToList();
                children = groups.GetChildrenGroups(root.Id).Select(g => g.Title).ToList();
                inChild = groups.GetChildrenTenants(child.Id).Select(t => t.Code).ToList();
                // Deleting the root is expected to remove its child group and every group-tenant
                // link, which leaves FindAllTid empty.
                Assert.True(groups.DeleteById(root.Id));
                childAfter = groups.QueryById(child.Id);
                linkedAfter = links.FindAllTid();
            });
            Assert.False(second);
            Assert.Equal("华东", back.Title);
            Assert.Equal(new[] { 7, 9 }, back.Administrators);
            Assert.True(admin);
            Assert.False(notAdmin);
            Assert.Equal(new[] { "全国" }, roots);
            Assert.Equal(new[] { "华东区" }, children);
            Assert.Equal(new[] { "T01" }, inChild);
            Assert.Null(childAfter);
            Assert.Empty(linkedAfter);
        }

        /// <summary>
        /// 064: the SMS gateway settings are one row, written the first time and rewritten after;
        /// the gateway account check compares with what is set; the log's statistics count per tenant.
        /// </summary>
        [Fact]
        public void SmsSettings_AreOneRow_AndTheLogIsCountedPerTenant()
        {
            // before starts as an object, so the Assert.Null later shows that there were no
            // settings before the first write.
            PostSMS before = new PostSMS(), after = null;
            object rows = null;
            bool right = false, wrong = true;
            List<User_MsgLog> perUser = null;
            List<Tenant_MsgLog> perTenant = null;
            InSession(ctx =>
            {
                var settings = new SetPostMsg();
                before = settings.GetPostMsg();
                // Two writes leave one row holding the second write's values: port 7891, password
                // p2.
                settings.Update(new PostSMS { NetWorkAd = "sms.local", PortNumber = "7890", UserName = "gw", PassWord = "p1" });
                settings.Update(new PostSMS { NetWorkAd = "sms.local", PortNumber = "7891", UserName = "gw", PassWord = "p2" });
                after = settings.GetPostMsg();
                rows = ctx.Dao.ExecuteScalar("select count(*) from MAINTAIN_POSTSMS");
                // Only the current password p2 passes; the old p1 is refused.
                right = settings.CheckUserInfo("gw", "p2");
                wrong = settings.CheckUserInfo("gw", "p1");

                // The tenant row supplies the title that the per-tenant statistics report next to
                // the code.
                new RoTenantManager().InsertTenant(new RoTenant("t1") { Code = "T01", Title = "华东" });
                var log = new SendingMsg();
                // li sends twice, on 1 and 3 December, and wang once, with status 0. The expected
                // counts li:2 and wang:1 show that status 0 rows are counted too, and li's last
                // send time is 3 December.
                log.Insert(new List<MsgLog>
                {
                    new MsgLog { Tenant = "T01", Receiver = "li", Cost = 0.1, Status = "1", SendingDate = new DateTime(2026, 12, 1) },
                    new MsgLog { Tenant = "T01", Receiver = "li", Cost = 0.1, Status = "1", SendingDate = new DateTime(2026, 12, 3) },
                    new MsgLog { Tenant = "T01", Receiver = "wang", Cost = 0.1, Status = "0", SendingDate = new DateTime(2026, 12, 2) }
                });
                perUser = log.GetUserInfoInTenant("T01", 0);
                perTenant = log.GetTenantInfoByRootGroup();
            });
            Assert.Null(before);
            Assert.Equal("7891", after.PortNumber);
            Assert.Equal(1L, Convert.ToInt64(rows));
            Assert.True(right);
            Assert.False(wrong);
            Assert.Equal(new[] { "li:2", "wang:1" }, perUser.Select(u => u.User + ":" + u.MsgNumber).ToArray());
            Assert.Equal(new DateTime(2026, 12, 3), perUser[0].LastSendTime);
            Assert.Equal("T01 华东 3", perTenant.Select(t => t.Code + " " + t.Title + " " + t.MsgNumber).Single());
        }

        /// <summary>
        /// 027: the consolidation system a task uses in a period (none outside its periods), its
        /// options, its subjects in force, its rules of one kind with their details, and its
        /// work-paper styles whose rows take their direction from the subjects.
        /// </summary>
        [Fact]
        public void ConsolidationSystem_SubjectsRulesAndWorkPaperStyles_AreReadForItsTaskAndPeriod()
        {
            // outOfRange starts not null so the later Assert.Null is meaningful.
            CldSystem inRange = null, outOfRange = new CldSystem();
            List<Subject> subjects = null;
            List<CFSRule> own = null;
            List<CFSRuleDetail> details = null;
            List<ManuscriptStyle> styles = null;
            List<SubjectItem> items = null, otherSystem = null;
            CFSRuleGroup[] groups = null;
            InSession(ctx =>
            {
                // System 3 serves task 12 from 202601 to 202612, and its options are passed as a
                // serialized parameter bound to :o.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldSysInfo (Ccsi_Id, Ccsi_Title, Ccsi_Order, Ccsi_Options, Td_Id, Tsk_Id, CCSI_FROMPERIOD, CCSI_TOPERIOD) values (3, '集团合并', '1', :o, 0, 12, '202601', '202612')",
                    DaoParam(ctx, "o", CldSystemManager.SerializeOptions(new Options { IsShowCorpCode = true })));
                // Each system's subjects are in a table whose name carries the system ID, here
                // CFS_SUB_3, and each row is versioned by Sys_Ver_Begin and Sys_Ver_End.
                ctx.Dao.ExecuteNonQuery("create\ntable CFS_SUB_3 (Cfs_T1_Code TEXT, Cfs_T1_Title TEXT, Cfs_T1_Level INTEGER, Cfs_T1_Method INTEGER, Cfs_T1_Parent TEXT, Cfs_T1_Enabled INTEGER, " +
                    "Cfs_T1_Direct INTEGER, Cfs_T1_Endprdfield TEXT, Cfs_T1_Fromprdfield TEXT, Cfs_T1_Subtype INTEGER, Cfs_T1_EnumType INTEGER, Sys_Ver_Begin INTEGER, Sys_Ver_End INTEGER)");
                ctx.Dao.ExecuteNonQuery("insert into CFS_SUB_3 values ('1122', '应收账款', 2, 0, '1', 1, 0, 'QM', 'QC', 0, 1, 1, null)");
                // Subject 2202 has an old row for versions 1 to 2 and a current row from version 2
                // with no end. The default version is expected to list only the current name, with
                // direction 1 read as Credit.
                ctx.Dao.ExecuteNonQuery("insert into CFS_SUB_3 values ('2202', '应付账款(旧)', 2, 0, '2', 1, 1, 'QM', 'QC', 0, 1, 1, 2)");
                ctx.Dao.ExecuteNonQuery("insert into CFS_SUB_3 values ('2202', '应付账款', 2, 0, '2', 1, 1, 'QM', 'QC', 0, 1, 2, null)");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldRuleGroup (CCRG_ID, CCSI_ID, CCRG_PARENT, CCRG_TITLE, CCRG_ORDER) values (5, 3, 0, '往来抵销', '1')");
                // Only rule 51 is of kind Own, so rule 52 with method 0 is left out of the Own
                // list; the margin 10.5 comes back as DeltaNum.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Maxcttmgn, Ccr_Isenable, Ccr_Order) values (51, 5, '内部往来', " + (int)RuleType.Own + ", 10.5, 1, '2')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CLDRules (Ccr_Id, Ccrg_Id, Ccr_Title, Ccr_Methed, Ccr_Isenable, Ccr_Order) values (52, 5, '其他', 0, 1, '1')");
                // The details are inserted out of order, and the expected result 1122 then 2202
                // follows Ccrd_Order.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldRuleDetail (Ccrd_Id, Ccr_Id, Ccrd_Subcode, Ccrd_Direct, Ccrd_Order) values (512, 51, '2202', 1, '2')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldRuleDetail (Ccrd_Id, Ccr_Id, Ccrd_Subcode, Ccrd_Direct, Ccrd_Order) values (511, 51, '1122', 0, '1')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_WorkPaperTable (Cwpt_Id, Ccsi_Id, Cwpt_Title, Cwpt_Order) values (8, 3, '往来底稿', '1')");
                // Row 81 points at subject 2202 and takes its Credit direction; row 82 is expected
                // to carry the formula.
                ctx.Dao.ExecuteNonQuery("insert into CFS_WptDetail (Cwptd_Id, Cwpt_Id, Cwptd_Subtype, Cwptd_Subcode, Cwptd_Subtitle, Fd_Id, Cwptd_Formula, Cwptd_Order) values (81, 8, 1, '2202', '应付', '0', null, '1')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_WptDetail (Cwptd_Id, Cwpt_Id, Cwptd_Subtype, Cwptd_Subcode, Cwptd_Subtitle, Fd_Id, Cwptd_Formula, Cwptd_Order) values (82, 8, 2, 'HJ', '合计', '0', '[1122]-[2202]', '2')");

                var calc = new ManualCalcOpProvider();
                // 202606 falls inside system 3's periods; 202701 falls outside every period and
                // gives null.
                inRange = calc.GetSysIdByTaskAndPeriod(12, "202606", "DA");
                outOfRange = calc.GetSysIdByTaskAndPeriod(12, "202701", "DA");
                groups = calc.GetRuleGroups(3);
                subjects = new SubjectManager().GetDefaultSubjectVersion(inRange.CldSysId);
                own = new RuleManager().GetAllOneKindRuleList(3, RuleType.Own);
                details = new RuleDetailManager().GetAllRuleDetailList(own[0].ID);
                var styleManager = new ManuscriptStyleManager();
                styles = styleManager.GetAllManuscriptStyles(3);
                items = styleManager.GetSubjectIItems(3, 8);
                // System 4 has no styles, so the same style ID 8 gives an empty list.
                otherSystem = styleManager.GetSubjectIItems(4, 8);
            });
            Assert.Equal("集团合并", inRange.CldSysName);
            Assert.True(inRange.Option.IsShowCorpCode);
            Assert.Null(outOfRange);
            Assert.Equal("往来抵销", groups.Single().Title);
            Assert.Equal(new[] { "1122 应收账款", "2202 应付账款" }, subjects.Select(s => s.SubjectCode + " " + s.SubjectName).ToArray());
            Assert.Equal(DebitCreditDirection.Credit, subjects[1].Direction);
            Assert.Equal(51, own.Single().ID);
            Assert.Equal(10.5m, own[0].DeltaNum);
            Assert.Equal(new[] { "1122", "2202" }, details.Select(d => d.SubCode).ToArray());
            Assert.Equal(new[] { "应付", "合计" }, styles.Single().ManuStyleDetails.Select(d => d.Title).ToArray());
            Assert.Equal(DebitCreditDirection.Credit, items[0].Direction);
            Assert.True(items[0].IsCalcType);
            Assert.False(items[1].IsCalcType);
            Assert.Equal("[1122]-[2202]", items[1].Formula);
            Assert.Empty(otherSystem);
        }

        /// <summary>
        /// 027: the company version a task uses in a period, the consolidating company's own and
        /// margin companies in that version (none for a company not in it), its children, and the
        /// last calculation status of a company in any version with the user who ran it.
        /// </summary>
        [Fact]
        public void CompanyVersionsCompaniesAndCalcStatus_AreReadForThePeriod()
        {
            CldProject[] versions = null;
            CfsCompanyInfo info = null, missing = null;
            List<CfsCompany> children = null;
            CompCldStatus status = null, none = new CompCldStatus();
            InSession(ctx =>
            {
                // Version 1 covers 2025, and version 2 starts in 202601 with a null end, so it is
                // expected to be the only version that covers 202606.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompSolution values (1, '2025版', 12, '202501', '202512')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompSolution values (2, '2026版', 12, '202601', null)");
                // G's own company is G00 in both versions, and only version 2 gives it the margin
                // company G01. A sits under G and A1 under A.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Selfcomp, Cccp_Margincomp, Cccp_Order) values (1, 1, 'G', null, 'G00', null, '1')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Selfcomp, Cccp_Margincomp, Cccp_Order) values (2, 2, 'G', null, 'G00', 'G01', '1')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Selfcomp, Cccp_Margincomp, Cccp_Order) values (3, 2, 'A', 'G', 'A00', 'A01', '2')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CldCompanies (Cccp_Id, Cccs_Id, Cccm_Compcode, Cccp_Parentcode, Cccp_Order) values (4, 2, 'A1', 'A', '3')");
                // The user table is created here so the status lookup can turn user key 4 into a
                // name.
                ctx.Dao.ExecuteNonQuery("create\ntable SYS_USERS (UKEY INTEGER, UTITLE TEXT)");
                ctx.Dao.ExecuteNonQuery("insert into SYS_USERS values (4, '张三')");
                // G has two status rows in 202606, both run by user 4 a day apart; A has none, so
                // A's lookup gives null.
                ctx.Dao.ExecuteNonQuery("insert into CFS_CompCldStatus values (1, 'G', '202606', 1, 0, 2, 4, '2026-06-30 10:00:00', '5')");
                ctx.Dao.ExecuteNonQuery("insert into CFS_CompCldStatus values (2, 'G', '202606', 1, 1, 1, 4, '2026-07-01 09:30:00', '5')");

                versions = new ManualCalcOpProvider().GetCompanyVersions(12, "202606");
                var companies = new CompanyQueryController();
                // The unknown company X still gives an info object, but its own and margin
                // companies are null.
                info = companies.GetCompanyInfoByCode(12, "202606", "DA", 0, 3, "G");
                missing = companies.GetCompanyInfoByCode(12, "202606", "DA", 0, 3, "X");
                // Children are expected at every depth, A and then A1, and A's MarginCode is
                // expected to stay null even though its row names A01.
                children = companies.GetAllChildrenCompanys(12, "202606", "DA", 2, 3, "G", false);
                status = new ManualCalcOpProvider().GetCompCldStatus("G", "202606", -1, 12, "DA");
                none = new ManualCalcOpProvider().GetCompCldStatus("A", "202606", -1, 12, "DA");
            });
            Assert.Equal("2026版", versions.Single().Name);
            Assert.Equal("G00", info.SeftCompany.Code);
            Assert.Equal("G01", info.MarginCompany.Code);
            Assert.Null(missing.SeftCompany);
            Assert.Null(missing.MarginCompany);
            Assert.Equal(new[] { "A<G", "A1<A" }, children.Select(c => c.Code + "<" + c.ParentCode).ToArray());
            Assert.Null(children[0].MarginCode);
            Assert.Equal(1, status.Ccct_Cctstatus);
            Assert.Equal("张三", status.UserName);
            Assert.Null(none);
        }

        /// <summary>
        /// Creates the parameter through the session's Dao. The name is given without the colon
        /// that the SQL text puts before it.
        /// </summary>
        private static CaltaFen.Nep.DA.IDaParameter DaoParam(IContext ctx, string name, object value)
        {
            var p = ctx.Dao.CreateParameter();
            p.ParameterName = name;
            p.Value = value;
            return p;
        }
    }
}
