/*
 * Exercises three UI pieces through their public faces. A query toolbar is driven through its
 * plugin interface against a web toolbar provider. A form tree posts its selected node into a
 * model domain as a message. A scheme task selection message is turned into its string form and
 * back. Each test builds the object, sets provider state the way a page would, triggers the
 * action, and checks what reached the provider, the domain handler or the restored message.
 */
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Toolbar;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The web toolbar, tree model and task selection message of UI.Controls / UI.EntityTree,
    /// driven through the first-commit models that build on them.
    /// </summary>
    public class UiControlsTests
    {
        [Fact]
        public void QueryToolbarPluginAddsButtonsSetsTheirStateAndRunsTheClickedOne()
        {
            var toolbar = new QueryToolbar { Provider = new WebToolbarProvider() };
            // Buttons are added and changed through the plugin interface, while the checks read
            // the provider behind the concrete toolbar, so the two must stay in step.
            IQueryToolBarPlugin plugin = toolbar;
            string clicked = null;
            plugin.AddItem(new ToolItem { Name = "Export", Title = "导出", CanClick = true }, name => clicked = name);
            plugin.AddItem(new ToolItem { Name = "Print", Title = "打印", CanClick = false }, name => clicked = name);
            plugin.Update();

            // Items keep the order in which they were added, so Export comes before Print.
            Assert.Equal(new[] { "Export", "Print" }, System.Array.ConvertAll(toolbar.Provider.Items, i => i.Name));
            Assert.Equal(new[] { true, false }, toolbar.Provider.ItemStates["Print"]);

            plugin.UpdateItemState("Export", false, true);
            plugin.UpdateItemTitle("Export", "导出Excel");
            plugin.UpdateItemData("Export", 3);
            Assert.Equal(new[] { true, false }, toolbar.Provider.ItemStates["Export"]);
            Assert.Equal("导出Excel", toolbar.Provider.Items[0].Title);
            Assert.Equal(3, toolbar.GetSelItemData("Export"));
            // Print was never given data, so asking for it gives null rather than throwing.
            Assert.Null(toolbar.GetSelItemData("Print"));

            toolbar.Provider.ClickedItem = "Print";
            toolbar.Click();
            Assert.Equal("Print", clicked);

            // An unknown button name must run no handler; clicked is reset first so the earlier
            // Print click cannot make the null check pass.
            toolbar.Provider.ClickedItem = "NoSuchButton";
            clicked = null;
            toolbar.Click();
            Assert.Null(clicked);
        }

        [Fact]
        public void FormChooseTreeSendsTheSelectedNodeToTheDomain()
        {
            var domain = new ModelDomain("PastDataQuery");
            var tree = new FormChooseTree { Provider = new TreeProvider(), Domain = domain };
            // The tree is added to the domain and the handler registered before Select runs, so
            // the message has a listener when it is sent.
            domain.Add(tree);
            MsgFormTreeSelect received = null;
            domain.Register<MsgFormTreeSelect>((sender, msg) => received = msg);

            tree.Provider.SelectedItem = new TreeItem("12", "资产负债表", false);
            tree.Select();

            Assert.NotNull(received);
            Assert.Equal("12", received.SelectKey.Key);
            Assert.Equal("资产负债表", received.SelectKey.Title);
        }

        [Fact]
        public void SchemeTaskSelectionSurvivesItsJsonForm()
        {
            var sent = new MsgSchemeTaskSelect(7, "2026年报", true, 3, 41, "2026", "Y2026", "2026年", "01", "本部");

            // Assigning a string uses the message's implicit conversion, so the whole message goes
            // through the text that ToString produces.
            MsgSchemeTaskSelect back = sent.ToString();

            Assert.Equal(7, back.TaskId);
            Assert.Equal("2026年报", back.TaskTitle);
            Assert.True(back.HasPeriodTable);
            Assert.Equal(3, back.PeriodViewId);
            Assert.Equal(41, back.PeriodTableId);
            Assert.Equal("2026", back.PeriodKeyData);
            Assert.Equal("Y2026", back.PeriodEntitySelectInfo);
            Assert.Equal("01", back.DataAreaCode);
            Assert.Equal("本部", back.DataAreaTitle);
            Assert.False(back.IsTaskChange);
            // LastestDate is not a constructor argument, so comparing it shows that a value the
            // message sets itself also survives the text form.
            Assert.Equal(sent.LastestDate, back.LastestDate);
            // An empty string converts to null, not to a message with default fields.
            Assert.Null((MsgSchemeTaskSelect)"");
        }
    }
}
