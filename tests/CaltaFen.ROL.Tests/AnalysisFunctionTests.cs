/*
 * Checks the expression functions that AnalBaseParser registers by parsing and evaluating constant
 * formulas. A parser subclass answers every definition lookup with null or false, so only formulas
 * that need no task, table or field can be evaluated. Each formula is parsed and evaluated in one
 * call, and the test compares the result with a value worked out by hand.
 */
using CaltaFen.ROL.DataAccess.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Micro-analysis formulas (050): the functions AnalBaseParser registers for an analysis task,
    /// parsed and evaluated by its syntax. No definitions are needed for formulas of constants.
    /// </summary>
    public class AnalysisFunctionTests
    {
        /// <summary>
        /// Stands in for a parser with no definitions: every lookup gives null or false, and only
        /// the QueryAllocator is a real object, shared by everything this instance parses.
        /// </summary>
        private class NoDefinitionsAnalParser : AnalBaseParser
        {
            private readonly QueryAllocator _allocator = new QueryAllocator();

            public NoDefinitionsAnalParser() : base(1, 2, null) { }

            protected override LocalParser NbCompatibleParser { get { return null; } }
            protected override DynamicDataFinder AnalParserDataFinder { get { return null; } }
            protected override DynamicDataFinder DataFinder { get { return null; } }
            protected override IFormCacheGetter FormCacheGetter { get { return null; } }
            protected override QueryAllocator QueryAllocator { get { return _allocator; } }
            protected override DataLinkDefine ExtractDataLink(Node node) { return null; }
            protected override TableDefine GetTableByTableName(string tableName) { return null; }
            protected override FieldDefine FindField(int fieldId) { return null; }
            protected override TaskDefine GetTask(int taskId) { return null; }
            protected override TableDefine GetTableDefine(int tableId) { return null; }
            protected override bool DataLinkIsInTask(DataLinkDefine dataLink, int taskId) { return false; }
            protected override EntityViewDefine QueryEntityView(int entityViewId) { return null; }
        }

        /// <summary>
        /// Builds a new parser for each formula, so no state carries over between asserts, and
        /// evaluates with a null data context, which only works for formulas of constants.
        /// </summary>
        private static AbstractData Eval(string formula)
        {
            return new NoDefinitionsAnalParser().parseEvalExpression(formula).GetResult(null);
        }

        [Fact]
        public void BenchMarksAndRatesOfAGroup()
        {
            // The largest of 3, 9 and 6 is 9; the lower benchmark takes the smallest, 3, and
            // accepts both a lower-case name and a LIST argument.
            Assert.Equal(9, Eval("UPPERBENCHMARK(3, 9, 6)").AsInt);
            Assert.Equal(3, Eval("lowerbenchmark(LIST(6, 3, 9))").AsInt);
            // Each rate is the value over the benchmark: 6 over the average 6 is 1.0, 6 over the
            // lowest 3 is 2.0, and 3 over the highest 6 is 0.5.
            Assert.Equal(1.0, Eval("AVGRATE(6, LIST(3, 6, 9))").AsFloat, 9);
            Assert.Equal(2.0, Eval("LOWERBENCHMARKRATE(6, 3, 6, 9)").AsFloat, 9);
            Assert.Equal(0.5, Eval("UPPERBENCHMARKRATE(3, 3, 6)").AsFloat, 9);
            // a zero benchmark gives no ratio
            Assert.True(Eval("LOWERBENCHMARKRATE(6, 0, 6)").isNull);
        }
    }
}
