/*
 * Checks three data-transfer pieces against prepared input: ClientParseLoadXml reading a temporary
 * XML upload package, EscapeStrConfigBase reloading its escape rules from strReplace.Ini, and
 * XmlDataTransform.GetPeriodBeginDay reading a period through a swapped view definitions manager.
 * The parser test checks the root attributes, the forms with their field relations, and the entity
 * units. Each test undoes what it changes in a finally block, by deleting the file it wrote or by
 * putting back the factory's previous default instance.
 */
using System;
using System.IO;
using System.Linq;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Data transfer (part 054): reading a client upload package the way TransferFactory opens it,
    /// the escape rules of strReplace.Ini, and the dates of a task's period.
    /// </summary>
    public class ClientUploadPackageTests
    {
        [Fact]
        public void ClientPackageGivesRootFormsFieldsAndUnits()
        {
            // The GUID in the name keeps concurrent runs from sharing one file.
            string path = Path.Combine(Path.GetTempPath(), "datastate-client-" + System.Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path,
                "<root taskSign=\"RW01\" period=\"2026\" IsErrorCheck=\"1\" dataAreaCode=\"11\">" +
                "<forms><T01><fd v=\"B01\" r=\"B02\"/><fd v=\"B03\"/></T01><T02/></forms>" +
                "<entitys GC=\"DWDM\" isEnforceReport=\"1\"><E v=\"1001\"/><E v=\"1002\"/></entitys></root>");
            try
            {
                var parser = new ClientParseLoadXml(path, true);

                var root = parser.GetLoadRootInfo();
                Assert.Equal("RW01", root.TaskSign);
                Assert.Equal("2026", root.Period);
                Assert.True(root.IsErrorCheck);
                Assert.Equal("11", root.DataAreaCode);

                Assert.Equal(new[] { "T01", "T02" }, parser.GetAllTables().Select(t => t.Code).ToArray());
                var field = parser.GetFieldInfo(0, "T01");
                Assert.Equal("B01", field.FieldCode);
                // The relation name joins the table code with the bracketed r attribute, so T01
                // with r="B02" gives "T01[B02]".
                Assert.Equal("T01[B02]", field.RelationFieldFullName);
                // T01 holds two fd elements, at indexes 0 and 1, so index 2 is past the end and
                // gives null rather than an exception.
                Assert.Null(parser.GetFieldInfo(2, "T01"));

                Assert.True(parser.HasEntityInfo());
                // Index 1 is the second E element, whose v is "1002".
                Assert.Equal("1002", parser.GetEntityInfo(1).DWZDM);
                Assert.True(parser.GetEntityConstraint().IsEnforceReport);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EscapeRulesEmptiedInTheFileLeaveTheTextAsItIs()
        {
            // The config reads strReplace.Ini from this fixed folder under the base directory, so
            // the test writes the file there.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "TmpFile", "TaltalixDownLoad", "NbExe");
            string ini = Path.Combine(dir, "strReplace.Ini");
            Directory.CreateDirectory(dir);
            try
            {
                // The assertions show that code 9 maps to the tab and 124 maps to '|'.
                File.WriteAllText(ini, "[stringreplacesec]\ncount=2\noldstr0=9\nreplacestr0=<TAB>\noldstr1=124\nreplacestr1=<BAR>\n");
                var config = new EscapeStrConfigBase();
                config.ReOpenIniFile();
                Assert.Equal("a\tb|c", config.ReturnEscapeStr("a<TAB>b<BAR>c"));
                Assert.Equal("a<TAB>b<BAR>c", config.ReturnReEscapeStrWithTab("a\tb|c"));
                // The WithoutTab variant keeps the tab as it is and re-escapes only the bar.
                Assert.Equal("a\tb<BAR>c", config.ReturnReEscapeStrWithoutTab("a\tb|c"));

                File.WriteAllText(ini, "[stringreplacesec]\ncount=0\n");
                // Pushing the write time a minute ahead keeps the rewritten file's time distinct
                // from the first write before the reload.
                File.SetLastWriteTime(ini, DateTime.Now.AddMinutes(1));
                config.ReOpenIniFile();
                // With count=0 no rules remain, so each conversion returns its input unchanged.
                Assert.Equal("a<TAB>b<BAR>c", config.ReturnEscapeStr("a<TAB>b<BAR>c"));
                Assert.Equal("a\tb|c", config.ReturnReEscapeStrWithTab("a\tb|c"));
                Assert.Equal("a\tb|c", config.ReturnReEscapeStrWithoutTab("a\tb|c"));
            }
            finally
            {
                File.Delete(ini);
            }
        }

        [Fact]
        public void PeriodBeginDayIsTheStartDateOfTheTasksPeriod()
        {
            var period = new TaskPeriodDurDefine { TaskId = 900, PeriodCode = "2026Y", StartDate = new DateTime(2026, 1, 1), EndDate = new DateTime(2026, 12, 31) };
            // The fake controller answers only GetTaskPeriodDurDefine, with the 2026Y definition,
            // and returns null for any other call.
            var controller = FakeInterface.Of<IRunTimeViewController>((name, args) => name == "GetTaskPeriodDurDefine" ? period : null);
            // Swap returns the previous DefaultInstance, which is kept so that it can be restored
            // afterwards.
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((name, args) => name == "GetRuntimeViewController" ? controller : null));
            try
            {
                // The expected value is the StartDate, 1 Jan 2026, not the EndDate.
                Assert.Equal(new DateTime(2026, 1, 1), XmlDataTransform.GetPeriodBeginDay("2026Y", 900));
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
            }
        }
    }
}
