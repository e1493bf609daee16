using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using CaltaFen.ROL.DataTransfer.DataImportExport;
using CaltaFen.ROL.DataTransfer.DataImportExport.Service;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.Gather;
using TempTableCacheManager = CaltaFen.ROL.ImportAndExport.Common.TempTableCacheManager;
using CaltaFen.ROL.UI.Gather;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Server parts 061, 054 and 062: the float-row settings a gather takes from its template, the
    /// export helper the import/export factory hands out for the configured import type, and the
    /// imports' shared list of temp table names.
    /// </summary>
    public class GatherTemplateAndImportExportFactoryTests
    {
        [Fact]
        public void GatherHelper_ReadsTheTemplatesFloatSettings_AndReportsTheFaultyOnes()
        {
            // a stored template as GatherTempletXmlDefine.GenerateXmlString writes it: two float regions
            string xml = "<GatherTempletRoot><TempletName>T</TempletName><TempletType>0</TempletType><FloatSetting>" +
                "<SettingItem DataRegionId=\"11\" ClassifyFieldList=\"\" SortFieldList=\"\" IsGather=\"0\" GatherGroupLevel=\"\" GatherGroupCode=\"\" IsReadOnly=\"0\" />" +
                "<SettingItem DataRegionId=\"12\" ClassifyFieldList=\"[T].[A];[T].[B]\" SortFieldList=\"\" IsGather=\"0\" GatherGroupLevel=\"1;x\" GatherGroupCode=\"[T].[A];[T].[B]\" IsReadOnly=\"1\" />" +
                "</FloatSetting></GatherTempletRoot>";

            var helper = new GatherHelper(null) { TaskId = 7 };
            Dictionary<int, FloatSetting> settings = helper.GetFloatSetting(xml);
            List<string> errors = helper.CheckFloatSetting(settings.Values, null);

            Assert.Equal(new[] { 11, 12 }, settings.Keys.OrderBy(k => k).ToArray());
            Assert.True(settings[12].IsReadOnly);
            Assert.Equal("1;x", settings[12].GroupLevelList);
            Assert.Equal(new[] { "[]：分组级次必须由数字组成" }, errors.ToArray());
            Assert.Empty(helper.GetFloatSetting(null));
        }

        [Fact]
        public void ImportExportFactory_ExportsTheWayTheConfigurationImports()
        {
            var middle = new ConfigInfo { ImportType = ImportType.ImportTypeMiddleDb, UserName = "mid", Ip = "127.0.0.1", DataBase = "orcl", PassWord = "p" };
            var file = new ConfigInfo { ImportType = ImportType.ImportTypeFile };

            Assert.IsType<DbDataExport>(ImportExportManagerFactory.GetExport(middle));
            Assert.IsType<FileDataExport>(ImportExportManagerFactory.GetExport(file));
        }

        /// <summary>
        /// 062: an import asks whether its temp table name is new while another import, holding the
        /// list, registers that name: it then sees the name as known, and the name is listed once.
        /// </summary>
        [Fact]
        public void TempTableCache_ANameRegisteredWhileAnotherImportWaits_IsKnownToIt_AndListedOnce()
        {
            var names = (List<string>)typeof(TempTableCacheManager).GetField("_temtablelist", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            TempTableCacheManager.ResetCach();
            bool known = false;
            var waiting = new Thread(() => known = TempTableCacheManager.Contains("TMP_IMP_1"));
            lock (names)
            {
                waiting.Start();
                while ((waiting.ThreadState & ThreadState.WaitSleepJoin) == 0)
                    Thread.Sleep(10);
                Assert.False(TempTableCacheManager.Contains("TMP_IMP_1"));
            }
            waiting.Join();

            Assert.True(known);
            Assert.Equal(new[] { "TMP_IMP_1" }, TempTableCacheManager.GetTempList().ToArray());
            TempTableCacheManager.ResetCach();
        }
    }
}
