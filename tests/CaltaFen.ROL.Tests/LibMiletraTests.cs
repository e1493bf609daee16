/*
 * Exercises the expression library and its authority pieces. The Parser resolves names through a
 * registered VariableManager, evaluates IF by its chosen branch only, runs calc statements in
 * order and rejects bad formulas with ParseException. A resource category backed by an in-memory
 * control-string store shows rights coming first from the admin policy, then from the resource's
 * own string, then from its groups up the parent chain. Binding expressions must encode period
 * shifts and dimension values, and decode them again. ClientUpdatePathOper's temp folders must
 * differ per instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.DataAccess.EntityGroup.Resource;
using CaltaFen.ROL.MultiStageDeploy.Resource;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.period;
using com.miletra.authority.control;
using com.miletra.authority.resources;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.Portal.Modules.CSWinMain.Updata;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.parsing;
using com.miletra.expression.var;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class LibMiletraTests
    {
        private static Parser NewParser(VariableManager vars)
        {
            Parser parser = new Parser();
            // Registering the VariableManager as the data finder is what lets formula names such
            // as A and B resolve to variables.
            parser.registerDataFinder(vars);
            return parser;
        }

        private static VariableManager Vars(int a, string b)
        {
            VariableManager vars = new VariableManager();
            // A is an integer variable and B a string variable, each holding the value passed in.
            vars.add(new Variable("A", DataType.INTEGER, "甲", false) { Value = a });
            vars.add(new Variable("B", DataType.STRING, "乙", false) { Value = b });
            return vars;
        }

        [Fact]
        public void NewStringOrderFunctionRunsThroughTheParser()
        {
            Parser parser = new Parser();
            parser.Syntax.registerFunction(new NewStringOrder());

            string first = parser.parseEvalExpression("NEWSTRINGORDER()").GetResult(null).AsString;
            // The lower-case name still finds the function, so function names ignore case.
            string second = parser.parseEvalExpression("newstringorder()").GetResult(null).AsString;

            Assert.Equal(10, first.Length);
            // A later call sorts after the earlier one by ordinal comparison.
            Assert.True(string.CompareOrdinal(first, second) < 0);
        }

        [Fact]
        public void EvaluatesAFormulaWithPrecedenceVariablesAndIf()
        {
            Parser parser = NewParser(Vars(3, "x"));

            // The lower-case a still finds A. With A = 3 and B = 'x' the condition holds, giving 3
            // * 2 + 1 = 7. Single quotes delimit a string here.
            Assert.Equal(7, parser.parseEvalExpression("IF(a > 2 AND B = 'x', A * 2 + 1, -1)").GetResult(null).AsInt);
            // Double quotes also delimit a string. B <> "x" is false, so the else branch gives -1.
            Assert.Equal(-1, parser.parseEvalExpression("IF(A > 2 AND B <> \"x\", A * 2 + 1, -1)").GetResult(null).AsInt);
            // (3 - 1.5) * 2 / 2 = 1.5.
            Assert.Equal(1.5, parser.parseEvalExpression("(A - 1.5) * 2 / 2").GetResult(null).AsFloat);
            // & joins as text, with the integer turned into its digits: "x" and 3 give "x3".
            Assert.Equal("x3", parser.parseEvalExpression("B & A").GetResult(null).AsString);
        }

        [Fact]
        public void IfEvaluatesOnlyTheChosenBranch()
        {
            Parser parser = NewParser(Vars(0, "y"));

            // With A = 0 only the 0 branch is evaluated, so the division that fails on the next
            // line never runs.
            Assert.Equal(0, parser.parseEvalExpression("IF(A = 0, 0, 10 / A)").GetResult(null).AsInt);
            Assert.Throws<ExpressionException>(() => parser.parseEvalExpression("10 / A").GetResult(null));
        }

        [Fact]
        public void CalcFormulaAssignsInOrder()
        {
            VariableManager vars = Vars(4, "ab");
            Parser parser = NewParser(vars);

            // Statements are separated by ";" and run in order. The second one sees A already
            // raised to 5: UPPER("ab") & 5 gives "AB5".
            foreach (var item in parser.parseCalcExpression("A = A + 1; B = UPPER(B) & A"))
                item.GetResult(null);

            // find also ignores case, so "a" finds A.
            Assert.Equal(5, vars.find("a").VarValue.AsInt);
            Assert.Equal("AB5", vars.find("B").VarValue.AsString);
        }

        [Fact]
        public void ParseErrorsAreReported()
        {
            Parser parser = NewParser(Vars(1, "z"));

            // C is not a known variable, so the formula fails to parse.
            Assert.Throws<ParseException>(() => parser.parseEvalExpression("A + C"));
            // SUBSTR given only B is rejected at parse time.
            Assert.Throws<ParseException>(() => parser.parseEvalExpression("SUBSTR(B)"));
            Assert.Throws<ParseException>(() => parser.parseEvalExpression("(A + 1"));
            // A condition expression must be a condition, so an arithmetic formula is rejected.
            Assert.Throws<ParseException>(() => parser.parseCondExpression("A + 1"));
            // The left side of an assignment must be a variable, not a number.
            Assert.Throws<ParseException>(() => parser.parseCalcExpression("1 = A"));
        }

        [Fact]
        public void ClientUpdateTempFoldersAreDistinct()
        {
            string first = new ClientUpdatePathOper().TempFolder;
            string second = new ClientUpdatePathOper().TempFolder;
            try
            {
                Assert.NotEqual(first, second);
                Assert.True(Directory.Exists(first));
                // Each folder lives under a parent folder named CSUpdate. Both are removed with
                // their contents afterwards.
                Assert.Equal("CSUpdate", Path.GetFileName(Path.GetDirectoryName(first)));
            }
            finally
            {
                Directory.Delete(first, true);
                Directory.Delete(second, true);
            }
        }

        private sealed class MemoryControlStrings : ControlStringDAO
        {
            /// <summary>
            /// Strings are keyed by actor key and resource item key, joined by "/". A missing key
            /// leaves s null through TryGetValue.
            /// </summary>
            public readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

            public override string getControlString(int actorKey, object resItemKey)
            {
                string s;
                Strings.TryGetValue(actorKey + "/" + resItemKey, out s);
                return s;
            }
        }

        private sealed class GroupedCategory : ResourceCategory
        {
            public readonly MemoryControlStrings Dao = new MemoryControlStrings();

            public GroupedCategory() : base("test", ResourceKeyType.String)
            {
                title = "测试资源";
                operationSet = new OperationSet(2);
                addPriorityPolicy(new AdminEntityGroupResourcePolicy(1, this));
            }

            public override IResource getResource(int operatorKey, object resourceKey) { return null; }
            public override IResourceGroup getResourceGroup(int operatorKey, object resGroupKey) { return null; }
            public override IResItem[] getRootItems(int operatorKey) { return EmptyResItems; }
            public override IResItem[] getChildItems(int operatorKey, object resItemKey) { return EmptyResItems; }
            public override bool isResGroupKey(object resItemKey) { return ((string)resItemKey).StartsWith("g"); }
            public override void getIncludingResourceKeys(IList resItemKeys, IList resourcesKey) { }
            // r1 belongs to g1, whose parent is g0
            public override void getResourceLinkGroupsKey(object resourceKey, IList resourceGroupsKey) { if ((string)resourceKey == "r1") resourceGroupsKey.Add("g1"); }
            public override void getGroupsParentKey(IList resourceGroupsKey, IList parentGroupsKey) { if (resourceGroupsKey.Contains("g1")) parentGroupsKey.Add("g0"); }
            public override ControlStringDAO createControlStringDAO() { return Dao; }
        }

        [Fact]
        public void ResourceRightsComeFromThePolicyThenTheResourceThenItsGroups()
        {
            GroupedCategory category = new GroupedCategory();
            char act = ControlDataPacking.getPackedData(ControlData.ActAccess);
            char forbid = ControlDataPacking.getPackedData(ControlData.ForbidAccess);
            // Actor 2 may act on both operations through group g0.
            category.Dao.Strings["2/g0"] = new string(new[] { act, act });
            // On r1 itself, actor 2's first operation holds '0' and its second holds the forbid
            // mark.
            category.Dao.Strings["2/r1"] = new string(new[] { '0', forbid });

            // Actor 1 is answered by the admin policy alone, with the shared FullAccess object.
            Assert.Same(ControlData.FullAccess, category.GetControlData(1, "r1", 0));
            // Operation 0 is allowed: r1's own entry leaves it open, and the allow comes from g0,
            // reached through g1.
            Assert.True(category.GetControlData(2, "r1", 0).isAllowAct());
            // Operation 1 is refused by r1's own forbid mark before the groups are reached.
            Assert.False(category.GetControlData(2, "r1", 1).isAllowAct());
            // Actor 3 has no strings anywhere, so nothing allows the act.
            Assert.False(category.GetControlData(3, "r1", 0).isAllowAct());
            // Asking the admin policy with a date throws AuthorityException.
            Assert.Throws<com.miletra.authority.AuthorityException>(() =>
                new AdminEntityGroupResourcePolicy(1, category).GetControlData(1, "r1", 0, System.DateTime.Today));
        }

        [Fact]
        public void TheUserServerPolicyListsNoResourcesWhenAskedWithoutADate()
        {
            var allow = new HashSet<object>();
            var forbid = new HashSet<object>();

            // Without a date, the policy adds nothing to either set.
            new UserServerResourcePolicy(new GroupedCategory()).GetCanActResources(2, 0, allow, forbid);

            Assert.Empty(allow);
            Assert.Empty(forbid);
        }

        [Fact]
        public void BindingExpressionsRoundTripPeriodShiftsAndLateBoundDimensions()
        {
            PeriodModifier modifier = new PeriodModifier();
            // Both shifts are kept: the year goes back 1 and the period goes forward 1, so
            // 2024M0005 becomes 2023M0006.
            modifier.parsePeriodModifier("Y-1");
            modifier.parsePeriodModifier("P+1");
            NameValueSet restriction = new NameValueSet();
            // A value holding a comma and quotes is wrapped in quotes, with each inner quote
            // doubled: 01,"02" becomes "01,""02""".
            restriction["单位"] = "01,\"02\"";
            // The late-binding sign is written as a bare #.
            restriction["版本"] = LaterBindingDimension.SignValue;

            string text = BindingExpressionParser.EncodeBindingExpression(modifier, restriction);
            PeriodModifier decodedModifier;
            NameValueSet decoded;
            Assert.True(BindingExpressionParser.DecodeBindingExpression("Y-1,P+1,单位=\"0101\",版本=#", out decodedModifier, out decoded));

            Assert.Equal("Y-1,P+1,单位=\"01,\"\"02\"\"\",版本=#", text);
            Assert.Equal("2023M0006", decodedModifier.modify("2024M0005"));
            Assert.Equal("0101", decoded["单位"]);
            // Decoding # gives back the very same SignValue object, not an equal copy.
            Assert.Same(LaterBindingDimension.SignValue, decoded["版本"]);
        }
    }
}
