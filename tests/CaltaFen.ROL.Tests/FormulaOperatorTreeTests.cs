/*
 * Checks three pieces of the formula builder. OperationDataSet's tree must offer only operators
 * the expression Parser accepts. PublicFormulaParam.VerifyFormula must send a balance formula to
 * the balance check alone. FieldGridDataSource must report a linked cell's region kind. The last
 * two are private or non-public, so they are reached by reflection, and their collaborators are
 * FakeInterface objects that answer by method name. Static defaults are replaced through
 * AttachmentUploadDownloadTests.Swap, and the value Swap hands back is swapped in again in a
 * finally block, so later tests see the original providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine;
using CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using com.miletra.expression.parsing;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The operator tree of the formula builder (060 OperationDataSet), its check of a formula, and
    /// the grid of a form's fields it shows.
    /// </summary>
    public class FormulaOperatorTreeTests
    {
        [Fact]
        public void OperatorTreeListsTheOperatorsTheParserAccepts()
        {
            var dataSet = new OperationDataSet("ops", Model.ScopeCode.Page) { Provider = new WebDataSetProvider { ParentId = "FOID" } };
            var items = dataSet.GetScriptObjects().OfType<WebTreeItem>().ToList();

            // Each tree item's Gid packs the sign, its title and the OPER marker, separated by
            // semicolons.
            Assert.Contains(items, i => i.Gid == "+;加上;OPER" && i.Title == "加上");
            Assert.Contains(items, i => i.Gid == "<>;不等于;OPER");
            // every sign listed is one the parser takes between two operands (or before one)
            foreach (var item in items)
            {
                // The first field of the Gid is the sign: "+;加上;OPER" gives "+".
                string sign = item.Gid.Split(';')[0];
                // "!" takes one operand, so it is tried as "!(1>2)"; any other sign sits between
                // two numbers, e.g. "<>" gives "3 <> 2".
                string text = sign == "!" ? "!(1>2)" : "3" + " " + sign + " " + "2";
                Assert.NotNull(new Parser().parseExpression(text));
            }
        }

        // A balance formula (the complex check verifies each saved formula by its flags) is checked as a balance.
        [Fact]
        public void FormulaCheckVerifiesABalanceFormulaAsABalance()
        {
            var calls = new List<string>();
            // The fake records the called method's name with its first two arguments, and it
            // returns true so the formula passes.
            IFormulaSyntaxChecker checker = FakeInterface.Of<IFormulaSyntaxChecker>((n, a) => { calls.Add(n + " " + a[0] + " " + a[1]); return true; });
            // The full parameter list selects this overload; the last parameter is an out
            // Exception, hence MakeByRefType.
            MethodInfo verify = typeof(PublicFormulaParam).GetMethod("VerifyFormula", BindingFlags.NonPublic | BindingFlags.Static, null,
                new[] { typeof(IFormulaSyntaxChecker), typeof(string), typeof(int), typeof(int), typeof(IContext), typeof(ExprType), typeof(string), typeof(Exception).MakeByRefType() }, null);

            // The context is null and the out slot starts as null; "A1" is passed alongside the
            // Balance type.
            object message = verify.Invoke(null, new object[] { checker, "[A1]=[B1]", 900, 1, null, ExprType.Balance, "A1", null });

            Assert.Equal("", message);
            // Exactly one call is recorded, so CheckBalanceSyntax ran with the formula and "A1",
            // and no other check method was called.
            Assert.Equal(new[] { "CheckBalanceSyntax [A1]=[B1] A1" }, calls);
        }

        // A cell with a data link gives the grid the kind of the link's region (a row list: 3), not the region's id (7).
        [Fact]
        public void FieldGridGivesTheRegionKindOfALinkedCell()
        {
            // The controller knows one row-list region with ID 7 and one link in that region at
            // PosX 3, PosY 5. Any other call gets null.
            IRunTimeViewController views = FakeInterface.Of<IRunTimeViewController>((n, a) =>
                n == "GetAllRegionsInForm" ? new List<DataRegionDefine> { new DataRegionDefine { ID = 7, RegionKind = DataRegionKind.dr_RowList } }
                : n == "GetAllLinksInForm" ? new List<DataLinkDefine> { new DataLinkDefine { ID = 1, DataRegionID = 7, PosX = 3, PosY = 5 } } : (object)null);
            var viewDefs = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((n, a) => n == "GetRuntimeViewController" ? views : null));
            // The data access provider hands out a view controller whose every call returns an
            // empty list of formula schemes.
            var access = AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", FakeInterface.Of<IDataAccessProvider>((n, a) =>
                n == "NewRunTimeViewCtlWithAuthority" ? FakeInterface.Of<IRunTimeViewCtlWithAuthority>((m, b) => new List<FormulaSchemeDefine>()) : null));
            try
            {
                // The type is looked up by its full name and built through its public instance
                // constructor with the arguments 1, null, "F1", 900 and a FormulaBuild domain.
                var grid = (com.miletra.grid.IGridDataSource)Activator.CreateInstance(typeof(PublicFormulaParam).Assembly.GetType("CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldGridDataSource"),
                    BindingFlags.Instance | BindingFlags.Public, null, new object[] { 1, null, "F1", 900, new ModelDomain("FormulaBuild") }, null);
                // The arguments 5 and 3 match the link's PosY and PosX, so the link's region 7 is
                // found and its kind is returned as "3".
                Assert.Equal("3", grid.GetRegionKind(null, 5, 3));
                // No link sits at 5 and 4, so there is no kind to return.
                Assert.Null(grid.GetRegionKind(null, 5, 4));
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", viewDefs);
                AttachmentUploadDownloadTests.Swap(typeof(DefaultDataAccessProvider), "DefaultProvider", access);
            }
        }
    }
}
