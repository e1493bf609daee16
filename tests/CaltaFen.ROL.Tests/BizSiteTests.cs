using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.BM.BusinessWSImpl;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.UI.Model;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The business and common services' jobs through the client's own callers (023's business-service clients, 025's access
    /// factory and common-service access, 031's business config client) against the running site:
    /// BMBusinessService.asmx and CommonService.asmx over the server's business factory, check
    /// manager, parameter publisher and business config controller.
    /// </summary>
    [Collection("Site")]
    public class BizSiteTests
    {
        private readonly SiteFixture _site;

        public BizSiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// The client's access factory and common-service access in web-service mode at the site
        /// (as 045 FormulaBuilder switches it).
        /// </summary>
        internal void AtTheSite(Action<IParamAccessManager, CommonFunAccess> body)
        {
            BMVariable info = LocalFactory.GetInfoVariable();
            ParamAccessType typeBefore = info.CurParamType;
            string urlBefore = info.CurUrl;
            try
            {
                info.CurParamType = ParamAccessType.WebService;
                info.CurUrl = _site.Url;
                ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.WebService;
                var common = new CommonFunAccess();
                body(ParamAccessFactory.NewInstance(), common);
            }
            finally
            {
                info.CurParamType = typeBefore;
                info.CurUrl = urlBefore;
                ParamAccessFactory.NewInstance().Accesstype = typeBefore;
            }
        }

        /// <summary>
        /// A design-time table made through the business service's batch definition (023
        /// DefinitionsDesignCtrlWsImpl.BatchMakeDefinition): its id from GetDefintionsIds, its fields
        /// (code first, then title) with ids of their own.
        /// </summary>
        internal static TableDefine MakeTable(IDesignTimeDefinitionsController defs, string code, TableKind kind, string dictTreeStruct, params string[] fieldCodes)
        {
            int[] ids = defs.GetDefintionsIds(DefinitionTableType.dtt_Table, 1);
            int[] fieldIds = defs.GetDefintionsIds(DefinitionTableType.dtt_Field, fieldCodes.Length);
            var table = new TableDefine { ID = ids[0], Code = code, Title = code, TableName = code, Kind = kind, DictTreeStruct = dictTreeStruct, BizKeyFieldsStr = fieldIds[0].ToString() };
            var batch = new DefinitionOpratorList();
            batch.AddOprator(new DefinitionOprator { OptType = DefinitionOpratorType.OptInsert, Table = DefinitionTableType.dtt_Table, ObjectData = DefinitionTranstor<TableDefine>.GetData(table) });
            for (int i = 0; i < fieldCodes.Length; i++)
            {
                var field = new FieldDefine { ID = fieldIds[i], Code = fieldCodes[i], Title = fieldCodes[i], FieldName = fieldCodes[i], TableName = code, OwnerTableID = table.ID, Type = FieldType.String, Size = 20 };
                batch.AddOprator(new DefinitionOprator { OptType = DefinitionOpratorType.OptInsert, Table = DefinitionTableType.dtt_Field, ObjectData = DefinitionTranstor<FieldDefine>.GetData(field) });
            }
            Assert.True(defs.BatchMakeDefinition(DefinitionOpratorManager.GetData(batch)));
            return table;
        }

        [Fact]
        public void SystemState_ChangedWithItsMessage_AndTheLoginSetting_AreReadBack_WithTheDatabaseDate()
        {
            var state = new SystemStateCtrlWsImpl(_site.Url + "webservice/BMBusinessService.asmx");

            state.ChangeState(SystemStateDefine.Normal, "系统维护中");
            state.ChangeLoginSetting(false);

            Assert.Equal(SystemStateDefine.Normal, state.GetCurrentState());
            Assert.Equal("系统维护中", state.GetCurrentMessage());
            Assert.False(state.GetCurrentLoginSetting());
            state.ChangeLoginSetting(true);
            Assert.True(state.GetCurrentLoginSetting());
            Assert.InRange(state.GetDbDate(), DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
        }

        [Fact]
        public void BusinessConfig_InsertedUpdatedAndDeleted_IsReadBackByTask()
        {
            AtTheSite((access, common) =>
            {
                IBusinessConfigController configs = access.GetBusinessConfigController();

                int id = configs.InsertConfig(new BusinessConfigIOProxy { TaskID = 2401, ConfigKey = "config1", BusinessCategory = "test", ConfigString = "<a/>" });
                BusinessConfigIOProxy back = configs.QueryConfigsByTaskID(2401).Single();
                Assert.Equal(id, back.ID);
                Assert.Equal("<a/>", back.ConfigString);

                back.ConfigString = "<b/>";
                configs.UpdateConfig(back);
                Assert.Equal("<b/>", configs.QueryConfigsByTaskID(2401).Single().ConfigString);

                back.TaskID = 2402;
                configs.UpdateConfig(back);
                Assert.Empty(configs.QueryConfigsByTaskID(2401));
                Assert.Equal(id, configs.QueryConfigsByTaskID(2402).Single().ID);

                configs.DeleteConfig(id);
                Assert.Empty(configs.QueryConfigsByTaskID(2401));
            });
        }

        /// <summary>
        /// A dictionary table defined through the business service, its enum data read back as a tree
        /// (code structure 2,2); ids of a kind without a sequence, and enum data of a
        /// table that does not exist, are refused with the server's message.
        /// </summary>
        [Fact]
        public void BusinessDefinition_AndItsEnumData_ReadBackAsATree()
        {
            AtTheSite((access, common) =>
            {
                IDesignTimeDefinitionsController defs = access.GetDesignTimeDefinitionsController();
                IDesignTimeEnumDataController enums = access.GetEnumDataDesignController();
                TableDefine table = MakeTable(defs, "T24KM", TableKind.EnumTable, "2,2", "DM", "MC");
                _site.ExecuteSql("create table DES_T24KM (DM VARCHAR(20), MC VARCHAR(20));");

                _site.ExecuteSql("insert into DES_T24KM values ('01', '现金'); insert into DES_T24KM values ('0101', '库存现金'); insert into DES_T24KM values ('02', '银行');");

                EnumClass ec = enums.GetEnumDataByTable(table.ID);

                Assert.Equal(new[] { "01", "02" }, ec.Nodes.Select(n => n.Code).ToArray());
                EnumNode cash = ec.Nodes[0].ChildNodes.Single();
                Assert.Equal("0101", cash.Code);
                Assert.Equal(new[] { "01", "0101" }, cash.CodeFormation);
                Assert.Equal(table.BizKeyFieldsID, ec.EntityKeyFieldId);

                Exception noSequence = Assert.ThrowsAny<Exception>(() => defs.GetDefintionsIds(DefinitionTableType.dtt_FormGroupLink, 1));
                Assert.Contains("不支持的参数表类型", noSequence.Message);
                Exception noTable = Assert.ThrowsAny<Exception>(() => enums.SaveEnumData(new EnumClass { TableID = -24 }));
                Assert.Contains("ID为-24的存储表不存在", noTable.Message);
            });
        }

        /// <summary>
        /// A publish takes a new design-time table to runtime: its definition, its physical table
        /// and (a dictionary's) the data of its edit area; a dictionary that is not defined cannot
        /// be rebuilt.
        /// </summary>
        [Fact]
        public void Publish_TakesANewTableWithItsDataToRuntime()
        {
            AtTheSite((access, common) =>
            {
                TableDefine table = MakeTable(access.GetDesignTimeDefinitionsController(), "T24PUB", TableKind.EnumTable, null, "DM", "MC");
                _site.ExecuteSql("create table DES_T24PUB (DM VARCHAR(20), MC VARCHAR(20)); insert into DES_T24PUB values ('A', '甲');");
                string error;

                Guid job = common.ParameterPublishByTable(new[] { table }, null, false, out error);

                JobStateWapper state = common.GetJobState(job);
                Assert.True(state.IsFinished);
                Assert.True(state.ResultCode == 0, state.ResultMessage);
                Assert.Equal("T24PUB", _site.ExecuteSql("select TD_Code from SYS_TABLEDEFINE where TD_ID = " + table.ID + ";").Trim());
                Assert.Equal("A\t甲", _site.ExecuteSql("select DM, MC from T24PUB;").Trim());
                Assert.Equal(state.ResultMessage, common.GetPublishLogByState());

                Assert.False(new CaltaFen.ROL.Client.DefinitionWSImpl.CommonCtrlWsImpl(_site.Url + "webservice/CommonService.asmx").ReconstructDictionaryTable("T24NONE", false));
            });
        }

        /// <summary>
        /// A check of the tables finds the field code that breaks the code rule and the table whose
        /// name differs from its code; the job cannot be published while the critical problems stay,
        /// the automatic repair mends the name, and the job's log is deleted.
        /// </summary>
        [Fact]
        public void CheckRun_LogsTheProblemsFound_RepairsWhatItMay_AndItsLogIsDeleted()
        {
            AtTheSite((access, common) =>
            {
                TableDefine table = MakeTable(access.GetDesignTimeDefinitionsController(), "T24CHK", TableKind.EnumTable, null, "DM", "MC9");
                _site.ExecuteSql("update DES_SYS_FIELDDEFINE set FD_CODE = '9MC', FD_FIELD_NAME = '9MC' where FD_CODE = 'MC9';");
                _site.ExecuteSql("update DES_SYS_TABLEDEFINE set TD_TABLE_NAME = 'T24OLD', TD_BIZKEY_FDS = '" + table.BizKeyFieldsStr + ";-7' where TD_ID = " + table.ID + ";");

                Guid job = common.SendCheckAllRequest(ObjType.Field);
                JobStateWapper state = null;
                for (int i = 0; i < 600 && (state == null || !state.IsFinished); i++)
                {
                    Thread.Sleep(100);
                    state = common.GetJobState(job);
                }
                Assert.True(state.IsFinished);
                Assert.True(state.ResultCode == 0, state.ResultMessage);

                List<CheckLog> logs = common.GetCheckLogs(job).Where(l => l.ObjectCode == "T24CHK" || l.ObjectCode == "9MC").ToList();
                Assert.Equal(new[] { ParamCheckConst.Field_ContainSpKeyWord_Key, ParamCheckConst.Table_KeyFieldNotExists_Key, ParamCheckConst.Table_CodeNotEqualName_Key },
                    logs.Select(l => l.ExceptionNum).OrderBy(k => k).ToArray());
                Assert.False(common.GetJobCanPublish(job));

                List<CheckLog> repaired = common.AutoUpdateCheckResultByLog(logs, job);
                Assert.Equal(ParamCheckConst.Table_CodeNotEqualName_Key, repaired.Single().ExceptionNum);
                Assert.Equal("T24CHK", _site.ExecuteSql("select TD_TABLE_NAME from DES_SYS_TABLEDEFINE where TD_ID = " + table.ID + ";").Trim());

                Assert.True(common.DeleteCheckLogByJobID(job));
                Assert.Empty(common.GetCheckLogs(job));
                Assert.Null(common.GetJobState(Guid.NewGuid()));
            });
        }

        /// <summary>
        /// The user's business-modelling settings saved and read back (031 CommonCtrlWsImpl, 080's
        /// profiles); an unknown user is refused.
        /// </summary>
        [Fact]
        public void BMProfile_IsSavedAndReadBack_ForAKnownUserOnly()
        {
            var common = new CaltaFen.ROL.Client.DefinitionWSImpl.CommonCtrlWsImpl(_site.Url + "webservice/CommonService.asmx");
            string profile = UserProfile.ToString(new UserProfile { ClientMode = ClientMode.cm_Advance, DefaultTask = 2 });

            Assert.False(common.SaveBMProfile("admin", profile).HasErr);
            var back = new UserProfile();
            back.ParseString(common.GetBMProfile("admin"));
            Assert.Equal(ClientMode.cm_Advance, back.ClientMode);
            Assert.Equal(2, back.DefaultTask);

            var refused = common.SaveBMProfile("nobody24", profile);
            Assert.True(refused.HasErr);
            Assert.Equal("用户不存在：nobody24", refused.ErrMessage);
        }

        /// <summary>
        /// A database user is checked by connecting with it (025 CommonFunAccess); the server's
        /// settings and its variables: no other server address configured, field codes not global,
        /// the system variables of formulas.
        /// </summary>
        [Fact]
        public void DbUser_IsCheckedByConnecting_AndTheServersSettingsAreGiven()
        {
            AtTheSite((access, common) =>
            {
                string error;
                Assert.True(common.CheckDbUserValid("rol", "rol", out error), error);
                Assert.False(common.CheckDbUserValid("rol", "wrong24", out error));
                Assert.Contains("Access denied", error);

                Assert.False(common.GetGlobalFieldCode());
                Assert.Contains(CaltaFen.Framework.EnvironmentVariables.CurDw, common.GetAllSystemVariables());
                Assert.Empty(new CaltaFen.ROL.Client.Webservice.CommonService.CommonService { Url = _site.Url + "webservice/CommonService.asmx" }.GetServerList());
            });
        }

        /// <summary>
        /// The fields an expression refers to, found in the design-time definitions (025
        /// CommonFunAccess.GetRelatedFields), by table and field or in the default table; an expression
        /// that names no field gives none, one that names a table that is not defined is refused.
        /// </summary>
        [Fact]
        public void RelatedFields_OfAnExpression_AreItsDesignTimeFields()
        {
            AtTheSite((access, common) =>
            {
                MakeTable(access.GetDesignTimeDefinitionsController(), "T24REL", TableKind.EnumTable, null, "DM", "MC");

                FieldDefine[] fields = common.GetRelatedFields("T24REL.DM + MC", 0, "T24REL");

                Assert.Equal(new[] { "DM", "MC" }, fields.Select(f => f.Code).OrderBy(c => c).ToArray());
                Assert.Empty(common.GetRelatedFields("1 + 2", 0, null));
                Exception noTable = Assert.ThrowsAny<Exception>(() => common.GetRelatedFields("T24NONE.DM", 0, null));
                Assert.Contains("存储表T24NONE不存在", noTable.Message);
            });
        }

        /// <summary>
        /// The system's tables and sequences created where missing (025 CommonFunAccess.InitAllTable),
        /// past the given SQL's systimestamp; the generated form styles are dropped (FormHtmlGenerate).
        /// </summary>
        [Fact]
        public void InitAllTable_AndFormHtmlGenerate_Succeed()
        {
            AtTheSite((access, common) =>
            {
                string error;
                Assert.True(common.InitAllTable(out error), error);

                Assert.True(new CaltaFen.ROL.Client.DefinitionWSImpl.CommonCtrlWsImpl(_site.Url + "webservice/CommonService.asmx").FormHtmlGenerate());
            });
        }

        /// <summary>
        /// InitAllTable with the given tables missing (set aside as KEEP_…), then what it made is
        /// checked, dropped, and the tables are put back.
        /// </summary>
        private void InitAllTableWithout(string[] tables, Action made)
        {
            _site.ExecuteSql("rename table " + string.Join(", ", tables.Select(t => t + " to KEEP_" + t)));
            try
            {
                AtTheSite((access, common) =>
                {
                    string error;
                    Assert.True(common.InitAllTable(out error), error);
                });
                made();
            }
            finally
            {
                _site.ExecuteSql("drop table if exists " + string.Join(", ", tables) + ";\n"
                    + "rename table " + string.Join(", ", tables.Select(t => "KEEP_" + t + " to " + t)));
            }
        }

        [Fact]
        public void InitAllTable_MakesMissingFieldGroupTables()
        {
            InitAllTableWithout(new[] { "DES_SYS_FieldGroup", "DES_SYS_FieldGroupLink" }, () =>
                Assert.Equal("2", _site.ExecuteSql("select count(*) from information_schema.tables where table_schema = database()"
                    + " and table_name in ('des_sys_fieldgroup', 'des_sys_fieldgrouplink')").Trim()));
        }

        [Fact]
        public void InitAllTable_MakesAMissingTaskTableWithItsExtensionAndBigDataColumns()
        {
            InitAllTableWithout(new[] { "DES_SYS_Task" }, () =>
                Assert.Equal(new[] { "TSK_BIG_DATA_CHANGED", "TSK_EXTENSION_PROP" }, _site.ExecuteSql("select column_name from information_schema.columns"
                    + " where table_schema = database() and table_name = 'des_sys_task' and column_name in ('TSK_EXTENSION_PROP', 'TSK_BIG_DATA_CHANGED')"
                    + " order by column_name").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)));
        }
    }
}
