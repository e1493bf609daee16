/*
 * Tests that call the definition controllers through the client's web-service manager against the
 * shared site, then read back what they made. The constructor points the process-wide info
 * variable's CurUrl at the site's address before each test, and Dispose puts the old address back
 * after it. Each test makes its own tasks, tables and groups with codes no other test uses,
 * because they all write to the one database behind the "Site" collection. Children are linked by
 * the ID their parent carries once inserted, so every insert comes before the objects that refer
 * to it.
 */
using System;
using System.Linq;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The definition services of the site (webservice/TaskService.asmx, FormService, FormulaService,
    /// PrintTempletService, TableAuthService, TaskLinkService, EntityViewService, FloatRegionSettingWS,
    /// DataService), called as the client calls them: 025's web-service manager at the login's server
    /// address hands out 031's controllers, whose SOAP calls reach 055's design-time controllers and the
    /// site's database, on definitions made here.
    /// </summary>
    [Collection("Site")]
    public class DefinitionServiceTests : IDisposable
    {
        /// <summary>
        /// The fixture shared by the "Site" collection: it gives the site's URL and runs raw SQL on
        /// its database.
        /// </summary>
        private readonly SiteFixture _site;
        /// <summary>
        /// The info variable from LocalFactory, whose CurUrl the constructor sets to the site's
        /// address for the length of each test.
        /// </summary>
        private readonly BMVariable _info = LocalFactory.GetInfoVariable();
        /// <summary>
        /// The address held before the test, kept so Dispose can restore it and later tests see the
        /// same setting as before.
        /// </summary>
        private readonly string _urlBefore;
        /// <summary>
        /// Each test asks this manager for the controller it needs, such as view, formula, print or
        /// data.
        /// </summary>
        private readonly WsParamAccessManager _client = new WsParamAccessManager();

        /// <summary>
        /// xUnit builds a new instance and passes in the collection's fixture for each test, so the
        /// address is switched once per test.
        /// </summary>
        public DefinitionServiceTests(SiteFixture site)
        {
            _site = site;
            _urlBefore = _info.CurUrl;
            _info.CurUrl = site.Url;
        }

        /// <summary>
        /// xUnit calls Dispose after each test; without it the site's address would stay in the
        /// process-wide variable.
        /// </summary>
        public void Dispose()
        {
            _info.CurUrl = _urlBefore;
        }

        /// <summary>
        /// Uses the sign as both TaskSign and TaskFileFix and names the task "任务" + sign, so "T1"
        /// gives the title "任务T1". Callers read the task's ID after the insert to link forms,
        /// groups and schemes to it.
        /// </summary>
        private TaskDefine MadeTask(string sign)
        {
            IDesignTimeViewController view = _client.GetViewDesignController();
            TaskDefine task = view.CreateTaskDefine();
            task.TaskSign = sign;
            task.TaskFileFix = sign;
            task.Title = "任务" + sign;
            view.InsertTaskDefine(task);
            return task;
        }

        [Fact]
        public void TaskService_AMadeTaskIsFoundByItsCode_AndASecondWithThatCodeIsRefused()
        {
            IDesignTimeViewController view = _client.GetViewDesignController();
            TaskDefine task = MadeTask("T1");

            TaskDefine found = view.QueryTaskDefineByCode("T1");
            Assert.Equal(task.ID, found.ID);
            Assert.Equal("任务T1", found.Title);
            Assert.Contains(view.GetAllTaskDefines(), t => t.ID == task.ID);

            // The second task shares only TaskSign with the first; its TaskFileFix "T1B" differs,
            // so the refusal can only come from the duplicate sign.
            TaskDefine again = view.CreateTaskDefine();
            again.TaskSign = "T1";
            again.TaskFileFix = "T1B";
            Exception refused = Assert.ThrowsAny<Exception>(() => view.InsertTaskDefine(again));
            Assert.Contains("任务插入失败,任务已存在", refused.Message);
            // Shows that the refused insert did not take the first task's ID.
            Assert.NotEqual(task.ID, again.ID);
        }

        [Fact]
        public void FormService_AFormOfATaskIsListedAndFoundByCode_AndASecondWithThatCodeIsRefused()
        {
            IDesignTimeViewController view = _client.GetViewDesignController();
            TaskDefine task = MadeTask("T2");
            FormGroup group = view.CreateFormGroup();
            group.Title = "表组";
            group.TaskId = task.ID;
            view.InsertFormGroup(group);
            FormDefine form = view.CreateFormDefine();
            form.TaskId = task.ID;
            form.Code = "F1";
            form.Title = "表一";
            view.InsertFormDefine(form);

            Assert.Equal(task.ID, view.QueryFormsByCode("F1").Single().TaskId);
            // The lookup passes "f1" for the stored code "F1", so finding the form in the task
            // must ignore case.
            Assert.Equal("表一", view.QueryFormByCodeInTask(task.ID, "f1").Title);
            // The group was inserted without a parent, so it is the task's one root group.
            Assert.Equal("表组", view.QueryRootGroupsByTask(task.ID).Single().Title);

            // Same task and code as the first form but a different title: the code alone causes
            // the refusal.
            FormDefine twin = view.CreateFormDefine();
            twin.TaskId = task.ID;
            twin.Code = "F1";
            twin.Title = "表一乙";
            Exception refused = Assert.ThrowsAny<Exception>(() => view.InsertFormDefine(twin));
            Assert.Contains("相同编码的表单已经存在", refused.Message);
        }

        /// <summary>
        /// A form made in a group and added to a second: the links carry the local server's code
        /// (066 MSDDataManager; a single server's is empty).
        /// </summary>
        [Fact]
        public void FormService_AFormMadeInAGroupAndAddedToAnotherIsInBoth()
        {
            IDesignTimeViewController view = _client.GetViewDesignController();
            TaskDefine task = MadeTask("T9");
            FormGroup first = view.CreateFormGroup();
            first.Title = "组一";
            first.TaskId = task.ID;
            view.InsertFormGroup(first);
            FormGroup second = view.CreateFormGroup();
            second.Title = "组二";
            second.TaskId = task.ID;
            view.InsertFormGroup(second);
            FormDefine form = view.CreateFormDefine();
            form.TaskId = task.ID;
            form.Code = "F9";
            form.Title = "表九";

            // AddNewFormDefine returns the new form's ID and places the form in the first group;
            // AddFormToGroup then links that ID to the second. The IDs are sorted before comparing
            // because the test does not depend on the order the groups come back in.
            int id = view.AddNewFormDefine(form, first.ID);
            view.AddFormToGroup(id, second.ID);

            Assert.Equal(new[] { first.ID, second.ID }, view.GetFormGroupsByFormId(id).Select(g => g.ID).OrderBy(g => g));
        }

        /// <summary>
        /// Form groups whose UPDATETIME is NULL are found by title, in the task and in all tasks, and as
        /// their parent's child.
        /// </summary>
        [Fact]
        public void FormService_FormGroupsWithoutAnUpdateTimeAreFoundByTitleAndAsChildren()
        {
            IDesignTimeViewController view = _client.GetViewDesignController();
            TaskDefine task = MadeTask("T5");
            FormGroup parent = view.CreateFormGroup();
            parent.Title = "无时间组";
            parent.TaskId = task.ID;
            view.InsertFormGroup(parent);
            FormGroup child = view.CreateFormGroup();
            child.Title = "无时间子组";
            child.TaskId = task.ID;
            child.ParentID = parent.ID;
            view.InsertFormGroup(child);
            // Clears UPDATETIME straight in the table; the WHERE on FMGP_TaskId limits this to
            // this task's two groups and leaves other tests' groups as they are.
            _site.ExecuteSql("update DES_SYS_FormGroup set UPDATETIME = null where FMGP_TaskId = " + task.ID);

            Assert.Equal(parent.ID, view.QueryFormGroupByTitleInTask(task.ID, "无时间组").Single().ID);
            // The search across all tasks returns exactly one group only because no other test
            // uses the title "无时间组".
            Assert.Equal(parent.ID, view.QueryFormGroupsByTitle("无时间组").Single().ID);
            // The child was inserted with ParentID set to the parent's ID, which is what
            // GetChildFormGroups matches on.
            Assert.Equal(child.ID, view.GetChildFormGroups(parent.ID).Single().ID);
        }

        [Fact]
        public void FormulaService_AFormulaOfASchemeAndAVariableOfATask_AndAFormulaWithoutExpressionIsRefused()
        {
            TaskDefine task = MadeTask("T3");
            IFormulaDefinitionsDesignController formulas = _client.GetFormulaDesignController();
            FormulaSchemeDefine scheme = formulas.CreateFormulaSchemeDefine();
            scheme.Title = "审核公式";
            scheme.TaskID = task.ID;
            formulas.InsertFormulaSchemeDefine(scheme);
            FormulaDefine formula = formulas.CreateFormulaDefine();
            formula.SchemeID = scheme.ID;
            formula.Code = "C1";
            formula.Expression = "A1>0";
            formulas.InsertFormulaDefine(formula);

            Assert.Equal("审核公式", formulas.GetAllFormulaSchemeDefines(task.ID).Single().Title);
            Assert.Equal("A1>0", formulas.GetAllFormulasInScheme(scheme.ID).Single().Expression);

            // Gets a scheme and code but no Expression, which the insert refuses.
            FormulaDefine empty = formulas.CreateFormulaDefine();
            empty.SchemeID = scheme.ID;
            empty.Code = "C2";
            Exception refused = Assert.ThrowsAny<Exception>(() => formulas.InsertFormulaDefine(empty));
            Assert.Contains("表达式不能为空", refused.Message);

            IFormulaVarDesignController variables = _client.GetFormulaVarDesignController();
            FormulaVarDefine variable = variables.CreateFormulaVarDefine();
            variable.TaskId = task.ID;
            variable.VarCode = "V1";
            // InsertFormulaVar reports success as a bool rather than throwing.
            Assert.True(variables.InsertFormulaVar(variable));
            Assert.Equal("V1", variables.GetVarByTask(task.ID).Single().VarCode);
        }

        [Fact]
        public void PrintTempletService_ATempletOfAGroupIsListed_AndGoesWhenDeleted()
        {
            IPrintTempletDesignController print = _client.GetPrintTempletDesignController();
            PrintTempletGroup group = print.CreatePrintTempletGroup();
            group.Title = "打印方案";
            print.InsertPrintTempletGroup(group);
            PrintTemplet templet = print.CreatePrintTemplet();
            // FormId 7 is only a number stored on the templet; QueryPrintTempletByFormId looks it
            // up by the group ID together with that form ID.
            templet.TempletGroupId = group.ID;
            templet.FormId = 7;
            templet.Title = "封面";
            print.InsertPrintTemplet(templet);

            Assert.Equal("打印方案", print.QueryPrintTempletGroupById(group.ID).Title);
            Assert.Equal(7, print.GetPrintTempletByGroup(group.ID).Single().FormId);
            Assert.Equal("封面", print.QueryPrintTempletByFormId(group.ID, 7).Title);

            // After the templet is deleted its group lists nothing, since it held only this one.
            print.DelPrintTempletById(templet.ID);
            Assert.Empty(print.GetPrintTempletByGroup(group.ID));
        }

        [Fact]
        public void TableAuthService_TaskLinkService_EntityViewService_KeepWhatIsMade()
        {
            ITableAuthDefineController auth = _client.GetTableAuthDesignTimeController();
            TableAuthorityDefine rule = auth.CreateTableAuthDefine();
            rule.TableID = 41;
            rule.AuthMode = TableAuthMode.ta_ColAuth;
            auth.InsertTableAuthDefine(rule);
            // The rule is read back by its TableID 41, the value passed to
            // QueryTableAuthDefineById here.
            Assert.Equal(TableAuthMode.ta_ColAuth, auth.QueryTableAuthDefineById(41).AuthMode);

            TaskDefine task = MadeTask("T4");
            ITaskLinkDesignController links = _client.GetTaskLinkDesignController();
            // InsertLink returns the link's ID; LinkTaskId 99 is only a stored number. The link is
            // then found again by the task ID and its Code 3.
            int linkId = links.InsertLink(new TaskLinkDefine { TaskId = task.ID, LinkTaskId = 99, Code = 3, Description = "上期" });
            Assert.Equal(linkId, links.QueryLinksByTask(task.ID).Single().Id);
            Assert.Equal("上期", links.QueryOneLink(task.ID, 3).Description);
            // Deleting the link by its ID leaves the task with no links.
            links.DeleteLinkById(linkId);
            Assert.Empty(links.QueryLinksByTask(task.ID));

            IDataDefinitionsDesignController data = _client.GetDataDesignController();
            TableDefine table = data.CreateTableDefine();
            table.Code = "DW42";
            table.Title = "单位表";
            data.InsertTableDefine(table);
            IEntityViewDesigntimeController views = _client.GetEntityViewDesignController();
            EntityViewDefine view = views.CreateEntityView();
            view.TableID = table.ID;
            view.Title = "单位视图";
            views.InsertEntityView(view);
            Assert.Equal("单位视图", views.GetEntityViewByTable(table.ID).Single().Title);
        }

        [Fact]
        public void FloatRegionSettingWS_NewGroupsTakeTheNextNumbersOfTheirSequence()
        {
            // Two groups made one after another get consecutive IDs, for example 15 and then 16.
            // This holds because tests in the same collection do not run at the same time, so no
            // other group is made between the two calls.
            IFloatRegionSettingService floats = _client.GetFloatRegionDesignController();
            int first = floats.CreateFloatRegionGroup().ID;
            Assert.Equal(first + 1, floats.CreateFloatRegionGroup().ID);
        }

        [Fact]
        public void DataService_AFieldOfAMadeTableIsListedInIt()
        {
            IDataDefinitionsDesignController data = _client.GetDataDesignController();
            TableDefine table = data.CreateTableDefine();
            table.Code = "DW23";
            table.Title = "单位表";
            data.InsertTableDefine(table);
            FieldDefine field = data.CreateFieldDefine();
            field.OwnerTableID = table.ID;
            field.Code = "DWMC";
            field.Title = "单位名称";
            field.Type = FieldType.ft_String;
            field.Size = 100;
            data.InsertFieldDefine(field);

            Assert.Equal("单位表", data.QueryTableDefine(table.ID).Title);
            // A newly made table lists only the field added to it, so making the table adds no
            // fields of its own.
            Assert.Equal(new[] { "DWMC" }, data.GetAllFieldsInTable(table.ID).Select(f => f.Code).ToArray());
        }

        [Fact]
        public void DataService_ATreePeriodDictionarysParentAndLevelFieldsAreNoPeriodFields()
        {
            IDataDefinitionsDesignController data = _client.GetDataDesignController();
            // A four-character code split "2,2" into a two-level code-rule tree, marked as a
            // period dictionary.
            TableDefine table = data.CreateTableDefineForEnum(new EnumDefineInfo
            {
                Code = "QJ48", Title = "期间", CodeLen = 4, TreeType = EnumTreeType.CodeRuleTree, CodeStruct = "2,2", IsPeriodDict = true
            });

            // Of all the fields the enum table is given, only the code field QJ48CODE carries the
            // period-dictionary value type; the tree's parent and level fields do not.
            Assert.Equal(new[] { "QJ48CODE" }, data.GetAllFieldsInTable(table.ID)
                .Where(f => f.ValueType == FieldValueType.FieldValueType_PeriodDict).Select(f => f.Code).ToArray());
        }

        [Fact]
        public void DataService_AnEnumRowWithMoreValuesThanFieldsIsReportedNotSavedSilently()
        {
            IDataDefinitionsDesignController data = _client.GetDataDesignController();
            TableDefine table = data.CreateTableDefineForEnum(new EnumDefineInfo { Code = "ZD48", Title = "字典", CodeLen = 4 });

            // The row holds three backtick-separated values, "01", "一" and "多余", one more than the
            // table has fields for. The update must throw with "保存错误" instead of dropping the
            // extra value.
            Exception refused = Assert.ThrowsAny<Exception>(() => data.UpdateTableDataForEnum(table.ID, "01`一`多余\n"));
            Assert.Contains("保存错误", refused.Message);
        }
    }
}
