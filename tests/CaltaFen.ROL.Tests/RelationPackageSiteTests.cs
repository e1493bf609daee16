using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Relation;
using CaltaFen.ROL.ParamIO.TextManager;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The relationship search and parameter packages through 025's common-service access
    /// against the running site (CommonService.asmx over 067 RelationShip and 068's package managers).
    /// </summary>
    [Collection("Site")]
    public class RelationPackageSiteTests
    {
        private readonly SiteFixture _site;
        private readonly BizSiteTests _biz;

        public RelationPackageSiteTests(SiteFixture site)
        {
            _site = site;
            _biz = new BizSiteTests(site);
        }

        /// <summary>
        /// A table whose field another table's field refers to: the search from it finds its fields and
        /// the referring table and field. The search reads a cache: a table defined after it is not found
        /// (the missing master is logged) until the cache is reset.
        /// </summary>
        [Fact]
        public void RelationShip_FindsTheReferringTable_AndReadsNewDefinitionsAfterTheCacheIsReset()
        {
            _biz.AtTheSite((access, common) =>
            {
                IDesignTimeDefinitionsController defs = access.GetDesignTimeDefinitionsController();
                TableDefine master = BizSiteTests.MakeTable(defs, "T24RELA", TableKind.EnumTable, null, "DM", "MC");
                common.ResetRelationShipCache();
                var config = new SearchConfig { TableSearchStrategy = TableSearchStrategy.ts_Self | TableSearchStrategy.ts_OwnField | TableSearchStrategy.ts_UsedFieldInTable };

                TableDefine user = BizSiteTests.MakeTable(defs, "T24RELB", TableKind.EnumTable, null, "DMREF");
                _site.ExecuteSql("update DES_SYS_FIELDDEFINE set FD_REF_Field = " + master.BizKeyFieldsID[0] + " where FD_CODE = 'DMREF';");
                RelationShipData before = common.GetRelationShipJsonStringByMasterEntityID2Type(user.ID, MasterEntityType.me_Table, config);
                Assert.Empty(before.RelationTables);
                Assert.Contains("不存在", before.ErrMessage.Single().ErrorInfo);

                common.ResetRelationShipCache();
                RelationShipData found = common.GetRelationShipJsonStringByMasterEntityID2Type(master.ID, MasterEntityType.me_Table, config);

                Assert.Empty(found.ErrMessage);
                Assert.Equal(new[] { master.ID, user.ID }.OrderBy(i => i), found.RelationTables.Keys.OrderBy(i => i));
                Assert.Equal(new[] { "DM", "DMREF", "MC" }, found.RelationFields.Values.Select(f => f.Code).OrderBy(c => c));
            });
        }

        /// <summary>
        /// A search's snapshot with its search settings, a print template and a formula script goes
        /// through the binary formatter and comes back whole.
        /// </summary>
        [Fact]
        public void RelationShipData_WithItsConfigPrintsAndScripts_PassesThroughTheBinaryFormatter()
        {
            var data = new RelationShipData
            {
                Config = new ParamCheckSearchConfig(FieldSearchStrategy.fs_Self, TableSearchStrategy.ts_Self, FormSearchStrategy.fs_Self),
                RelationPrints = new Dictionary<int, PrintTemplet> { { 1, new PrintTemplet { ID = 1, PrintData = "<p/>" } } },
                RelationFormulaScript = new Dictionary<int, FormulaScriptDefine> { { 2, new FormulaScriptDefine { ID = 2, TaskId = 900 } } }
            };
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, data);
            stream.Position = 0;
            var copy = (RelationShipData)formatter.Deserialize(stream);

            Assert.Equal(TableSearchStrategy.ts_Self, copy.Config.TableSearchStrategy);
            Assert.Equal("<p/>", copy.RelationPrints[1].PrintData);
            Assert.Equal(900, copy.RelationFormulaScript[2].TaskId);
        }

        private static JobStateWapper WaitFor(CommonFunAccess common, Guid job)
        {
            JobStateWapper state = null;
            for (int i = 0; i < 600 && (state == null || !state.IsFinished); i++)
            {
                Thread.Sleep(100);
                state = common.GetJobStateForParamImport(job);
            }
            Assert.True(state.IsFinished);
            return state;
        }

        /// <summary>
        /// A package's text file keeps every character of its header and rows; a table without
        /// columns or rows is written as one empty line.
        /// </summary>
        [Fact]
        public void TextFileLoader_SavesTheHeaderAndRowsWhole()
        {
            string file = Path.Combine(Path.GetTempPath(), "text-" + Guid.NewGuid() + ".TXT");
            var loader = new TextFileLoader();

            loader.SaveTextToFile(file, new List<List<string>> { new List<string> { "1", "甲" } }, new List<string> { "ID", "TITLE" });
            Assert.Equal(new[] { "ID\tTITLE", "1\t甲" }, File.ReadAllLines(file, Encoding.Default));
            loader.SaveTextToFile(file, new List<List<string>>(), new List<string>());
            Assert.Equal(new[] { "" }, File.ReadAllLines(file, Encoding.Default));
            File.Delete(file);
        }

        /// <summary>
        /// A table exported by object as a package, changed, then uploaded back: without overwriting
        /// the change stays, with overwriting the package's definition comes back, and a table the
        /// package carries that is gone is added again with its fields; a package that is no zip ends
        /// the import job with the unzip error.
        /// </summary>
        [Fact]
        public void ParamPackage_ExportedByObject_IsImportedBack_SkippingOrOverwriting()
        {
            _biz.AtTheSite((access, common) =>
            {
                TableDefine table = BizSiteTests.MakeTable(access.GetDesignTimeDefinitionsController(), "T24PKG", TableKind.EnumTable, null, "DM", "MC");
                var info = new ParamCheckInfo { CheckTables = new List<TableDefine> { table } };
                byte[] package = common.DownloadSqlldrParamPackageByObject(info, false, true, new List<string>()).ExportData;
                _site.ExecuteSql("update DES_SYS_TABLEDEFINE set TD_TITLE = '改过' where TD_ID = " + table.ID + ";");
                _site.ExecuteSql("delete from DES_SYS_FIELDDEFINE where FD_OWN_TABLEID = " + table.ID + " and FD_CODE = 'MC';");

                JobStateWapper kept = WaitFor(common, common.UploadSqlldrParamPackage(package, false, false));
                Assert.True(kept.ResultCode == 0, kept.ResultMessage);
                Assert.Equal("改过", _site.ExecuteSql("select TD_TITLE from DES_SYS_TABLEDEFINE where TD_ID = " + table.ID + ";").Trim());
                Assert.Equal("新增1个，更新0个，跳过2个", kept.ResultMessage.Substring(kept.ResultMessage.IndexOf('：') + 1));

                JobStateWapper overwritten = WaitFor(common, common.UploadSqlldrParamPackage(package, true, false));
                Assert.True(overwritten.ResultCode == 0, overwritten.ResultMessage);
                Assert.Equal("T24PKG", _site.ExecuteSql("select TD_TITLE from DES_SYS_TABLEDEFINE where TD_ID = " + table.ID + ";").Trim());
                Assert.Equal("DM\nMC", _site.ExecuteSql("select FD_CODE from DES_SYS_FIELDDEFINE where FD_OWN_TABLEID = " + table.ID + " order by FD_CODE;").Trim());

                JobStateWapper broken = WaitFor(common, common.UploadSqlldrParamPackage(new byte[] { 1, 2, 3 }, true, false));
                Assert.Equal(-1, broken.ResultCode);
                Assert.StartsWith("导入出错：", broken.ResultMessage);
            });
        }

        /// <summary>
        /// A task exported as a package carries its form group, its form (the form's binary data and the
        /// task's extension in side files), the form's group link, region and data link; deleted, they
        /// are all added back from the package.
        /// </summary>
        [Fact]
        public void ParamPackage_ExportedByTask_BringsBackTheTasksForms()
        {
            _biz.AtTheSite((access, common) =>
            {
                _site.ExecuteSql("insert into DES_SYS_Task (TSK_ID, TSK_Title, TSK_FILEFIX, TSK_TaskSign, TSK_EXTENSION_PROP) values (2405, '任务2405', 'T25', 'T2405', '<ext/>');"
                    + "insert into DES_SYS_FormGroup (fmgp_id, FMGP_TaskId, fmgp_parentid, fmgp_title) values (2405, 2405, 0, '分组');"
                    + "insert into DES_SYS_FormDefine (fm_id, FM_TaskId, fm_code, fm_title, fm_binarydata, fm_formtype) values (2405, 2405, 'F2405', '表单', X'4142', 0);"
                    + "insert into DES_SYS_FormGroupLink (gl_groupId, gl_formId) values (2405, 2405);"
                    + "insert into DES_SYS_DataRegionDefine (dr_id, dr_formId, dr_title) values (2405, 2405, '区域');"
                    + "insert into DES_SYS_DataLinkDefine (dl_id, dl_dataRegionId, dl_linkExpression, dl_posX, dl_posY) values (2405, 2405, 'T2405.DM', 1, 1);");
                byte[] package = common.DownloadSqlldrParamPackageByTask(new List<TaskDefine> { new TaskDefine { ID = 2405 } }, false, new List<string>()).ExportData;
                string[] rows =
                {
                    "select TSK_Title, TSK_EXTENSION_PROP from DES_SYS_Task where TSK_ID = 2405;", "select fmgp_title from DES_SYS_FormGroup where fmgp_id = 2405;",
                    "select fm_code, hex(fm_binarydata) from DES_SYS_FormDefine where fm_id = 2405;", "select gl_groupId from DES_SYS_FormGroupLink where gl_formId = 2405;",
                    "select dr_title from DES_SYS_DataRegionDefine where dr_formId = 2405;", "select dl_linkExpression from DES_SYS_DataLinkDefine where dl_dataRegionId = 2405;"
                };
                string before = string.Join("|", rows.Select(sql => _site.ExecuteSql(sql).Trim()));
                _site.ExecuteSql("delete from DES_SYS_Task where TSK_ID = 2405; delete from DES_SYS_FormGroup where fmgp_id = 2405; delete from DES_SYS_FormDefine where fm_id = 2405;"
                    + "delete from DES_SYS_FormGroupLink where gl_formId = 2405; delete from DES_SYS_DataRegionDefine where dr_id = 2405; delete from DES_SYS_DataLinkDefine where dl_id = 2405;");

                JobStateWapper state = WaitFor(common, common.UploadSqlldrParamPackage(package, false, false));

                Assert.True(state.ResultCode == 0, state.ResultMessage);
                Assert.Equal("任务2405\t<ext/>|分组|F2405\t4142|2405|区域|T2405.DM", before);
                Assert.Equal(before, string.Join("|", rows.Select(sql => _site.ExecuteSql(sql).Trim())));
            });
        }

        /// <summary>
        /// A check record table exported with its task's business config (the config text in a side
        /// file of the package) and imported into another task: the table and the config move there.
        /// </summary>
        [Fact]
        public void CheckRecordTablePackage_CarriesItsTasksConfig_IntoTheTaskImportedTo()
        {
            _biz.AtTheSite((access, common) =>
            {
                TableDefine table = BizSiteTests.MakeTable(access.GetDesignTimeDefinitionsController(), "T24CRT", TableKind.EnumTable, null, "DM");
                _site.ExecuteSql("update DES_SYS_TABLEDEFINE set TD_TaskId = 2403 where TD_ID = " + table.ID + ";");
                table.TaskId = 2403;
                int config = access.GetBusinessConfigController().InsertConfig(new CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy
                    { TaskID = 2403, ConfigKey = "crt", BusinessCategory = "check", ConfigString = "<记录 a=\"1\"/>" });
                var info = new ParamCheckInfo { CheckTables = new List<TableDefine> { table } };
                byte[] package = common.ExportParamPackageByCheckRecordTable(info, false, false, new List<string>()).ExportData;

                JobStateWapper state = WaitFor(common, common.UploadSqlldrParamPackageForCheckRecordTable(package, true, false, 2404));

                Assert.True(state.ResultCode == 0, state.ResultMessage);
                Assert.Equal("2404", _site.ExecuteSql("select TD_TaskId from DES_SYS_TABLEDEFINE where TD_ID = " + table.ID + ";").Trim());
                Assert.Equal(config + "\t2404\t<记录 a=\"1\"/>", _site.ExecuteSql("select CFG_ID, CFG_TASKID, CFG_CONFIG from SYS_BUSINESS_CONFIG where CFG_CONFIGKEY = 'crt';").Trim());
            });
        }
    

        /// <summary>
        /// A table that an entity view reads, exported by object with its entity data (its DES_ rows) and
        /// uploaded back: without the entity data the changed rows stay; with it, rows the table already
        /// has are kept unless overwriting, and an emptied table gets the package's rows; with the DES_
        /// table gone, the export with entity data is refused and the import job ends with the error.
        /// </summary>
        [Fact]
        public void ParamPackage_WithEntityData_BringsBackTheTablesRows()
        {
            _biz.AtTheSite((access, common) =>
            {
                TableDefine table = BizSiteTests.MakeTable(access.GetDesignTimeDefinitionsController(), "T24ENT", TableKind.EnumTable, null, "DM", "MC");
                _site.ExecuteSql("create table DES_T24ENT (DM VARCHAR(20), MC VARCHAR(20)); insert into DES_T24ENT values ('01', '甲'); insert into DES_T24ENT values ('02', '乙');"
                    + "insert into DES_SYS_EntityView (EV_ID, EV_TITLE, EV_TABLEID, EV_ISDEF) values (2406, '视图', " + table.ID + ", 1);");
                var info = new ParamCheckInfo { CheckTables = new List<TableDefine> { table } };
                byte[] package = common.DownloadSqlldrParamPackageByObject(info, true, false, new List<string>()).ExportData;
                Func<string> rows = () => _site.ExecuteSql("select DM, MC from DES_T24ENT order by DM;").Trim();
                _site.ExecuteSql("update DES_T24ENT set MC = '改' where DM = '01'; delete from DES_T24ENT where DM = '02';");

                Assert.True(WaitFor(common, common.UploadSqlldrParamPackage(package, true, false)).ResultCode == 0);
                Assert.Equal("01\t改", rows());
                JobStateWapper kept = WaitFor(common, common.UploadSqlldrParamPackage(package, false, true));
                Assert.Equal("导入完成：新增0个，更新0个，跳过4个", kept.ResultMessage);
                Assert.Equal("01\t改", rows());
                Assert.True(WaitFor(common, common.UploadSqlldrParamPackage(package, true, true)).ResultCode == 0);
                Assert.Equal("01\t甲\n02\t乙", rows());
                _site.ExecuteSql("delete from DES_T24ENT;");
                JobStateWapper added = WaitFor(common, common.UploadSqlldrParamPackage(package, false, true));
                Assert.Equal("导入完成：新增1个，更新0个，跳过3个", added.ResultMessage);
                Assert.Equal("01\t甲\n02\t乙", rows());

                _site.ExecuteSql("drop table DES_T24ENT;");
                Assert.ThrowsAny<Exception>(() => common.DownloadSqlldrParamPackageByObject(info, true, false, new List<string>()));
                JobStateWapper broken = WaitFor(common, common.UploadSqlldrParamPackage(package, true, true));
                Assert.Equal(-1, broken.ResultCode);
                Assert.Contains("DES_T24ENT", broken.ResultMessage.ToUpper());
            });
        }

        /// <summary>
        /// A task exported with its entity data carries the rows of its master entity view's table.
        /// </summary>
        [Fact]
        public void ParamPackage_ExportedByTaskWithEntityData_BringsBackItsMasterEntitysRows()
        {
            _biz.AtTheSite((access, common) =>
            {
                TableDefine table = BizSiteTests.MakeTable(access.GetDesignTimeDefinitionsController(), "T24ENTT", TableKind.EnumTable, null, "DM", "MC");
                _site.ExecuteSql("create table DES_T24ENTT (DM VARCHAR(20), MC VARCHAR(20)); insert into DES_T24ENTT values ('01', '单位');"
                    + "insert into DES_SYS_EntityView (EV_ID, EV_TITLE, EV_TABLEID, EV_ISDEF) values (2407, '单位', " + table.ID + ", 1);"
                    + "insert into DES_SYS_Task (TSK_ID, TSK_Title, TSK_FILEFIX, TSK_TaskSign, TSK_MasterEntitiesID) values (2406, '任务2406', 'T26', 'T2406', '2407');");
                byte[] package = common.DownloadSqlldrParamPackageByTask(new List<TaskDefine> { new TaskDefine { ID = 2406 } }, true, new List<string>()).ExportData;
                _site.ExecuteSql("delete from DES_T24ENTT;");

                JobStateWapper state = WaitFor(common, common.UploadSqlldrParamPackage(package, false, true));

                Assert.True(state.ResultCode == 0, state.ResultMessage);
                Assert.Equal("01\t单位", _site.ExecuteSql("select DM, MC from DES_T24ENTT;").Trim());
            });
        }
    }
}
