/*
 * Tests the row-numbering function GETROWNUM and its Chinese number text, plus DEFAULTPERIOD's
 * lookup of the parser's task. A parsed GETROWNUM expression keeps a running number: each
 * GetResult call returns the next one, starting at the first argument and stepping by the second,
 * in the style of the third. DEFAULTPERIOD runs against a swapped-in data access provider that
 * records which task it is asked about.
 */
using CaltaFen.ROL.DataAccess.Impl.Functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class LibDaTests
    {
        private static Expression ParseRowNum(string formula)
        {
            Parser parser = new Parser();
            // GetRowNum must be registered on the parser's syntax first, or the function name
            // would not parse.
            parser.Syntax.registerFunction(new GetRowNum(0));
            return parser.parseEvalExpression(formula);
        }

        [Fact]
        public void GetRowNumNumbersFloatingRowsInChineseAndLetters()
        {
            // The same parsed expression is evaluated twelve times, and the numbers rise from 一 to
            // 十二, so the counter lives in the parsed expression.
            Expression chinese = ParseRowNum("GETROWNUM(1, 1, \"一\")");
            string[] rows = new string[12];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = chinese.GetResult(null).AsString;
            Assert.Equal(new[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二" }, rows);

            // Start 101, step 10: the first call gives 101 and the second 111.
            Expression stepped = ParseRowNum("GETROWNUM(101, 10, \"一\")");
            Assert.Equal("一百零一", stepped.GetResult(null).AsString);
            Assert.Equal("一百一十一", stepped.GetResult(null).AsString);

            // In letter style, 26 is Z and the next value, 27, carries over to AA.
            Expression letters = ParseRowNum("GETROWNUM(26, 1, \"A\")");
            Assert.Equal("Z", letters.GetResult(null).AsString);
            Assert.Equal("AA", letters.GetResult(null).AsString);
        }

        [Fact]
        public void ChineseRowNumbersPlaceZerosAndUnitsAsRead()
        {
            // One 零 stands for any run of zeros inside the number, and trailing zeros are dropped.
            // 10010 keeps 一十 after the zero, while 100000 starts with a bare 十.
            Assert.Equal("一千零一", GetRowNumNode.IntToChineseStr(1001));
            Assert.Equal("一万零一十", GetRowNumNode.IntToChineseStr(10010));
            Assert.Equal("十万", GetRowNumNode.IntToChineseStr(100000));
            Assert.Equal("一亿零二万", GetRowNumNode.IntToChineseStr(100020000));
        }

        [Fact]
        public void DefaultPeriodLooksUpTheTaskTheFormulaIsParsedFor()
        {
            Parser parser = new Parser { DefaultTaskId = 7 };
            // DefaultPeriod is created by its type name, with non-public constructors allowed.
            parser.Syntax.registerFunction((com.miletra.expression.functions.Function)System.Activator.CreateInstance(
                typeof(GetRowNum).Assembly.GetType("CaltaFen.ROL.DataAccess.Impl.Functions.DefaultPeriod"), true));
            Node node = parser.parseExpression("DEFAULTPERIOD()").MainNode;
            object askedTask = null;
            // The fake view controller records the first argument of any call and returns null.
            var view = FakeInterface.Of<CaltaFen.ROL.DataAccess.IRunTimeViewCtlWithAuthority>((name, args) => { askedTask = args[0]; return null; });
            var access = AttachmentUploadDownloadTests.Swap(typeof(CaltaFen.ROL.DataAccess.DefaultDataAccessProvider), "DefaultProvider",
                FakeInterface.Of<CaltaFen.ROL.DataAccess.IDataAccessProvider>((name, args) => name == "NewRunTimeViewCtlWithAuthority" ? view : null));
            try
            {
                // With no period found through the fake, GetDefaultPeriod gives an empty string,
                // and the task asked for is the parser's DefaultTaskId, 7.
                Assert.Equal("", node.GetType().GetMethod("GetDefaultPeriod").Invoke(node, new object[] { null }));
                Assert.Equal(7, askedTask);
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(CaltaFen.ROL.DataAccess.DefaultDataAccessProvider), "DefaultProvider", access);
            }
        }
    }
}
