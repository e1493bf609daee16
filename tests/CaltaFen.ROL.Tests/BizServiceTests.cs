using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.Definitions;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The server's business logic behind BMBusinessService and CommonService (the business
    /// factory that BusinessFactoryProvider binds late, its enum data and definitions controllers).
    /// </summary>
    public class BizServiceTests
    {
        /// <summary>
        /// Dictionary table 40 (code structure 2,2) with a code and a caption field, its default
        /// view 41 captioned by the caption field; the stored rows are kept in the list given.
        /// </summary>
        private static IDataDefinitionsManager Dictionary(List<string> rows, List<string> calls)
        {
            var table = new TableDefine { ID = 40, Title = "科目", DictTreeStruct = "2,2", BizKeyFieldsStr = "42" };
            var fields = new List<FieldDefine> { new FieldDefine { ID = 42, FieldName = "DM" }, new FieldDefine { ID = 43, FieldName = "MC" } };
            var view = new EntityViewDefine { ID = 41, TableID = 40, IsDefault = true, CaptionFieldsStr = "43" };
            var data = FakeInterface.Of<IDataDefinitionsDesignController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryTableDefine": return (int)args[0] == 40 ? table : null;
                    case "GetAllFieldsInTable": return fields;
                    case "GetEnumData": return string.Concat(rows.Select(r => r + "\n"));
                    case "ClearTableDataForEnum": calls.Add("clear"); rows.Clear(); return null;
                    case "UpdateTableDataForEnum":
                        calls.Add("write");
                        rows.AddRange(((string)args[1]).TrimEnd('\n').Split('\n'));
                        return null;
                }
                return null;
            });
            var views = FakeInterface.Of<IEntityViewDesigntimeController>((name, args) =>
                name == "QueryEntityView" && (int)args[0] == 41 ? view : name == "GetEntityViewByTable" ? new List<EntityViewDefine> { view } : null);
            return FakeInterface.Of<IDataDefinitionsManager>((name, args) =>
                name == "GetDesignTimeController" ? data : name == "GetEntityViewDesignTimeController" ? views : null);
        }

        private static void WithDictionary(List<string> rows, List<string> calls, System.Action<IDesignTimeEnumDataController> body)
        {
            var before = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", Dictionary(rows, calls));
            try
            {
                body(BusinessFactoryProvider.NewInstance().GetBusinessController());
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", before);
            }
        }

        /// <summary>
        /// 022: the enum data of an entity view comes as a tree by the table's code structure, its
        /// titles from the view's caption field; saved back it replaces the rows with the same text.
        /// </summary>
        [Fact]
        public void EnumDataOfAViewIsATreeByTheCodeStructure_AndSavedBackAsTheSameRows()
        {
            var rows = new List<string> { "01`现金", "0101`库存现金", "02`银行", "0201`工行", "03`其他" };
            var calls = new List<string>();
            WithDictionary(rows, calls, ctrl =>
            {
                EnumClass ec = ctrl.GetEnumDataByEntityView(41);

                Assert.Equal(new[] { "01", "02", "03" }, ec.Nodes.Select(n => n.Code).ToArray());
                EnumNode cash = ec.Nodes[0].ChildNodes.Single();
                Assert.Equal("库存现金", cash.Title);
                Assert.Equal(1, cash.Level);
                Assert.Equal(new[] { "现金", "库存现金" }, cash.TitleFormation);
                Assert.Equal(40, ec.TableID);
                Assert.Equal(41, ec.EntityViewId);

                Assert.True(ctrl.SaveEnumData(ec));
                Assert.Equal(new[] { "clear", "write" }, calls.ToArray());
                Assert.Equal(new[] { "01`现金", "0101`库存现金", "02`银行", "0201`工行", "03`其他" }, rows.ToArray());
            });
        }

        /// <summary>
        /// 022: deleting a node drops its row; with cascade also the rows below it. Updating a node
        /// replaces only the row of its code; inserting one appends it.
        /// </summary>
        [Fact]
        public void EnumDataDeleteUpdateAndInsertChangeOnlyTheirRows()
        {
            var rows = new List<string> { "01`现金", "0101`库存现金", "02`银行", "0201`工行" };
            var calls = new List<string>();
            WithDictionary(rows, calls, ctrl =>
            {
                EnumClass one = ctrl.GetEnumDataByTable(40);
                one.Nodes = new List<EnumNode> { one.Nodes[0] };
                one.Nodes[0].ChildNodes = null;
                ctrl.DeleteEnumData(one, false);
                Assert.Equal(new[] { "0101`库存现金", "02`银行", "0201`工行" }, rows.ToArray());

                EnumClass bank = ctrl.GetEnumDataByTable(40);
                bank.Nodes = new List<EnumNode> { bank.Nodes.Single(n => n.Code == "02") };
                ctrl.DeleteEnumData(bank, true);
                Assert.Equal(new[] { "0101`库存现金" }, rows.ToArray());

                var renamed = new EnumNode { Code = "0101", FieldIds = new List<int> { 42, 43 }, Values = new List<string> { "0101", "现金日记" } };
                ctrl.UpdateEnumData(new EnumClass { TableID = 40, Nodes = new List<EnumNode> { renamed } });
                Assert.Equal(new[] { "0101`现金日记" }, rows.ToArray());

                var added = new EnumNode { Code = "05", FieldIds = new List<int> { 43, 42 }, Values = new List<string> { "存货", "05" } };
                calls.Clear();
                ctrl.InsertEnumData(new EnumClass { TableID = 40, Nodes = new List<EnumNode> { added } });
                Assert.Equal(new[] { "write" }, calls.ToArray());
                Assert.Equal(new[] { "0101`现金日记", "05`存货" }, rows.ToArray());
            });
        }
    }
}
