/*
 * Tests two data-transfer helpers. GatherHelper parses a gather template's XML into float-row
 * settings keyed by DataRegionId and then validates them. ImportExportManagerFactory picks an
 * export class from a ConfigInfo's ImportType.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.DataTransfer.DataImportExport;
using CaltaFen.ROL.DataTransfer.DataImportExport.Service;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.UI.Gather;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Server parts 061 and 054: the float-row settings a gather takes from its template, and the
    /// export helper the import/export factory hands out for the configured import type.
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
            // The settings parsed just above are validated. The second argument is null.
            List<string> errors = helper.CheckFloatSetting(settings.Values, null);

            Assert.Equal(new[] { 11, 12 }, settings.Keys.OrderBy(k => k).ToArray());
            Assert.True(settings[12].IsReadOnly);
            Assert.Equal("1;x", settings[12].GroupLevelList);
            // Region 11, whose lists are all empty, passes. Region 12's group level list "1;x" has
            // a part that is not a number, so exactly one message comes back.
            Assert.Equal(new[] { "[]：分组级次必须由数字组成" }, errors.ToArray());
            // A null template gives an empty dictionary, not an exception.
            Assert.Empty(helper.GetFloatSetting(null));
        }

        [Fact]
        public void ImportExportFactory_ExportsTheWayTheConfigurationImports()
        {
            var middle = new ConfigInfo { ImportType = ImportType.ImportTypeMiddleDb, UserName = "mid", Ip = "127.0.0.1", DataBase = "orcl", PassWord = "p" };
            var file = new ConfigInfo { ImportType = ImportType.ImportTypeFile };

            // A middle-database configuration gets DbDataExport and a file configuration gets
            // FileDataExport. The file configuration sets no connection fields.
            Assert.IsType<DbDataExport>(ImportExportManagerFactory.GetExport(middle));
            Assert.IsType<FileDataExport>(ImportExportManagerFactory.GetExport(file));
        }
    }
}
