/*
 * Tests separate data-access pieces by calling them directly. Many reach non-public constructors,
 * methods and fields through reflection and assert on what comes back. Tests that replace a static
 * factory instance keep the previous one and put it back in a finally block, so later tests see
 * the original. Fakes answer only the member names a test needs and return null for anything else.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Formula;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Data access (part 050): the FTP attachment store reads a server's directory listing (Unix
    /// or Windows lines) to tell whether a file is there and to pick files and folders; the row
    /// count query of a grouped query, the field search of a table, a group condition on an empty
    /// table, the child order of entity rows, the entity group cache's update flags, the cached
    /// real table names, the variables a formula runner lists after its Prepare, and which tables
    /// a query full-joins. Part 049: an analysis run's parameters read back from their JSON.
    /// </summary>
    public class DataAccessTests
    {
        [Fact]
        public void FtpListingTellsFilesFromFoldersAndFiltersByExtension()
        {
            // The listing mixes Unix-style lines and Windows-style lines (with <DIR> marking a
            // folder), so the parser has to read both formats from one string.
            string listing = "-rw-r--r--   1 ftp ftp     1024 Dec 13 10:00 report.xls\r\n"
                + "drwxr-xr-x   2 ftp ftp     4096 Dec 13 10:01 2026\r\n"
                + "12-13-26  10:02AM                 2048 photo.jpg\r\n"
                + "12-13-26  10:03AM       <DIR>          old\r\n";
            FTPdirectory directory = new FTPdirectory(listing, "/attachments");

            Assert.True(directory.FileExists("photo.jpg"));
            // Differs from the previous assertion only by letter case, so file-name lookup is
            // case-sensitive.
            Assert.False(directory.FileExists("Photo.jpg"));
            // Folders come back in listing order, one from each line format, and files are left
            // out.
            Assert.Equal(new[] { "2026", "old" }, directory.GetDirectories().Select(d => d.Filename));
            // The extension is given without a dot, and only report.xls matches it.
            Assert.Equal(new[] { "report.xls" }, directory.GetFiles("xls").Select(f => f.Filename));
            // An empty extension filter returns both files, report.xls and photo.jpg, and neither
            // folder.
            Assert.Equal(2, directory.GetFiles("").Count);
        }

        [Fact]
        public void InnerGroupConditionIsAcceptedOnATableWithNoRows()
        {
            // One column and no rows, so a group condition has no values to work on.
            DataTable table = new DataTable();
            table.Columns.Add("DWDM", typeof(string));
            DataTableWrapper wrapper = new DataTableWrapper(null);
            // The wrapper is built with null and gets its table only through ReplaceDataTable.
            wrapper.ReplaceDataTable(table);

            DataSheetProcessor processor = new DataSheetProcessor(wrapper);
            processor.AddInnerFieldGroupCondition("DWDM", "22", GroupType.gt_Group);

            // Adding the condition must not throw on the empty table and must leave the column set
            // as just DWDM.
            Assert.Equal(new[] { "DWDM" }, wrapper.DataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public void GroupedRowCountQueryNestsNoAggregate()
        {
            var wrapper = new EntityTableWrapper();
            // The six-parameter non-public overload is picked by signature; the arguments are
            // false, a select list, a from clause, two empty strings and a group-by clause.
            typeof(EntityTableWrapper).GetMethod("SetSql", BindingFlags.Instance | BindingFlags.NonPublic,
                    null, new[] { typeof(bool), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) }, null)
                .Invoke(wrapper, new object[] { false, "a.DW", "T1 a", "", "", "group by a.DW" });
            // The count query is kept in a private field declared on the base class
            // DataTableWrapper, not on EntityTableWrapper.
            string countSql = (string)typeof(DataTableWrapper).GetField("_sqlCountString", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wrapper);

            Assert.DoesNotContain("count(count", countSql);
            // With a group-by, the count wraps the grouped select as a subquery (select 1 …), so
            // each group is counted once instead of putting count inside count.
            Assert.StartsWith("select count(*) from (select 1 from T1 a", countSql);
        }

        [Fact]
        public void TableFieldSearchIgnoresCase()
        {
            // Title "Amount" and lower-case Code "zb01" are searched as "amount" and "zb01", so
            // the search ignores case on both.
            var field = new FieldDefine { ID = 1, Code = "zb01", Title = "Amount", FieldName = "ZB01" };
            var table = new TableRunInfo(new TableDefine { ID = 1, Code = "T1", TableName = "T1" }, new List<FieldDefine> { field });

            FieldDefine found;
            Assert.True(table.ParseSearchField("amount", out found));
            Assert.Same(field, found);
            Assert.True(table.ParseSearchField("zb01", out found));
            Assert.Same(field, found);
        }

        [Fact]
        public void PriorYearRowBeforeNextRowEndsSecondInChildOrder()
        {
            // Each fake row answers only the EntityKey getter.
            IList<IDataRow> rows = new[] { "1100", "1000", "1001" }
                .Select(key => FakeInterface.Of<IDataRow>((name, args) => name == "get_EntityKey" ? key : null)).ToList();

            typeof(EntityTableBase).GetMethod("AdjustDifferNodePos", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { "1002", rows, 0 });

            // Traced: the input order 1100, 1000, 1001 with key 1002 and start index 0 ends as
            // 1001, 1000, 1100.
            Assert.Equal(new object[] { "1001", "1000", "1100" }, rows.Select(row => row.EntityKey));
        }

        [Fact]
        public void GroupFlagsAreSetOnlyForTheGivenGroupId()
        {
            // The cache type is looked up by name and built through its non-public constructor
            // (CreateInstance with true).
            System.Type cacheType = typeof(EntityTableBase).Assembly.GetType("CaltaFen.ROL.DataAccess.Impl.EntityGroup.EntityGroupCache");
            object cache = System.Activator.CreateInstance(cacheType, true);
            foreach (string key in new[] { "1_5_A", "11_5_A", "3_1_A" })
            {
                cacheType.GetMethod("UpdateGroupEntityTag").Invoke(cache, new object[] { key, false });
            }

            // Sub-key "1" must match only keys whose first segment is exactly "1", so "11_5_A"
            // stays false even though it starts with "1".
            cacheType.GetMethod("UpdateGroupEntityTagBySubKey").Invoke(cache, new object[] { "1", true });

            Assert.Equal(new[] { true, false, false }, new[] { "1_5_A", "11_5_A", "3_1_A" }
                .Select(key => (bool)cacheType.GetMethod("GetGroupEntityTag").Invoke(cache, new object[] { key })));
        }

        [Fact]
        public void TableNameWithAndWithoutDataAreaAreCachedApart()
        {
            Assembly impl = typeof(EntityTableBase).Assembly;
            System.Type infoType = impl.GetType("CaltaFen.ROL.DataAccess.Impl.TableNameInfo");
            object names = System.Activator.CreateInstance(impl.GetType("CaltaFen.ROL.DataAccess.Impl.TableNameCache"), true);
            MethodInfo realName = names.GetType().GetMethod("GetRealTableName");
            // The fake GetFullName joins its first two arguments with a dot.
            IAreaManager before = AttachmentUploadDownloadTests.Swap(typeof(AreaManagerFactory), "DefaultInstance",
                FakeInterface.Of<IAreaManager>((name, args) => name == "GetFullName" ? args[0] + "." + args[1] : null));
            try
            {
                object inArea = realName.Invoke(names, new[] { System.Activator.CreateInstance(infoType, "T1", "a1", false, TableKind.tk_Entity, true) });
                object plain = realName.Invoke(names, new[] { System.Activator.CreateInstance(infoType, "T1", "a1", false, TableKind.tk_Entity, false) });

                // "A1.T1" shows the area code reached GetFullName as "A1" although "a1" was
                // passed. The two calls for the same table return different names, so the area
                // flag is part of the cache key.
                Assert.Equal(new[] { "A1.T1", "T1" }, new[] { inArea, plain });
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(AreaManagerFactory), "DefaultInstance", before);
            }
        }

        /// <summary>
        /// The base is built with nulls, and Prepare only adds the variables of a void expression.
        /// </summary>
        private class OneFormulaRunner : FormulaRunnerBase
        {
            public OneFormulaRunner() : base(null, null) { }

            public override void Prepare(string dataAreaCode, FormulaSelector formulaSelector, string currentPeriod)
            {
                AddVariables(Expression.VoidExpression);
            }
        }

        [Fact]
        public void NeedSetVariablesAreListedAfterPrepareArrangedAFormula()
        {
            var runner = new OneFormulaRunner();
            runner.Prepare("", null, null);

            // A void expression has no variables, so the list is empty but must be readable after
            // Prepare.
            Assert.Empty(runner.GetAllNeedSetVar());
        }

        [Fact]
        public void AnalyzeParamsConvertBackFromTheirJson()
        {
            var analyzeParams = new AnalyzeParams(7, 3) { AnalDataArea = "A1", EntityGroupId = 5 };
            analyzeParams.BasePeriods.Add("2026");

            // The string from ToString is assigned back to AnalyzeParams through a conversion, and
            // the assertion checks that the values survive the round trip.
            AnalyzeParams back = analyzeParams.ToString();

            Assert.Equal(new object[] { 3, "A1", 5, "2026" },
                new object[] { back.BaseTaskId, back.AnalDataArea, back.EntityGroupId, back.BasePeriods.Single() });
        }

        [Fact]
        public void FullJoinTablesAreThoseNotPinnedOnALoopOrMasterDimension()
        {
            DimensionSet loop = DimensionSet.ValueOf("单位"), master = DimensionSet.ValueOf("时期");
            QueryTable plain = new QueryAllocator().AllocField("T1", "F1", 0, DimensionSet.ValueOf("单位", "时期")).Table;
            var pinned = new QueryFieldBuilder("T1", "F1", 0, DimensionSet.ValueOf("单位", "时期"));
            var restriction = new NameValueSet();
            restriction["时期"] = "2025";
            // Restricting 时期 (the master dimension here) to 2025 pins the table on that dimension.
            pinned.CombineRestriction(restriction);
            QueryTable lastYear = new QueryAllocator().AllocField(pinned).Table;

            // Both builders must agree: the unrestricted table is full-joined and the pinned one
            // is not.
            Assert.Equal(new[] { true, true, false, false }, new[] {
                QuerySqlBuilder.IsFullJoinTable(plain, master, loop), ExistDataBuilder.IsFullJoinTable(plain, master, loop),
                QuerySqlBuilder.IsFullJoinTable(lastYear, master, loop), ExistDataBuilder.IsFullJoinTable(lastYear, master, loop) });
        }
    }
}
