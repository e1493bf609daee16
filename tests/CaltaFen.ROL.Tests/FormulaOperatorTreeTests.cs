using System.Linq;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.expression.parsing;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The operator tree of the formula builder (060 OperationDataSet).
    /// </summary>
    public class FormulaOperatorTreeTests
    {
        [Fact]
        public void OperatorTreeListsTheOperatorsTheParserAccepts()
        {
            var dataSet = new OperationDataSet("ops", Model.ScopeCode.Page) { Provider = new WebDataSetProvider { ParentId = "FOID" } };
            var items = dataSet.GetScriptObjects().OfType<WebTreeItem>().ToList();

            Assert.Contains(items, i => i.Gid == "+;加上;OPER" && i.Title == "加上");
            Assert.Contains(items, i => i.Gid == "<>;不等于;OPER");
            // every sign listed is one the parser takes between two operands (or before one)
            foreach (var item in items)
            {
                string sign = item.Gid.Split(';')[0];
                string text = sign == "!" ? "!(1>2)" : "3" + " " + sign + " " + "2";
                Assert.NotNull(new Parser().parseExpression(text));
            }
        }
    }
}
