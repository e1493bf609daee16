/*
 * Drives the upload-status toolbar in a real WinForms form on its own STA thread. A model named
 * ModelTDataUploadToolBar, run in-process by UIEngine, gives the toolbar its items, a count, and
 * its starting enable and visible flags through a provider type with matching property names. Each
 * test shows the form, finds the strip and the UploadAll split button, then calls UpdataStatistics
 * with a status view name and checks which buttons are enabled. Exceptions on the UI thread are
 * caught and rethrown on the test thread, and a thread still running after 20 seconds fails the
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.ROL.CS.DataUpload;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

/// <summary>
/// In-process stand-in for the upload-status toolbar's server model (the tree has none): Init
/// gives one plain button and one group, with counts and the starting flags.
/// </summary>
public class ModelTDataUploadToolBar : CaltaFen.ROL.UI.Core.Model
{
    public override void Action(string name)
    {
        // Only Init fills the provider; any other command leaves it unchanged.
        if (name != "Init") return;
        Provider["Items"] = new[]
        {
            new ToolItem { Name = "Return", Code = "Return", Title = "退回", Group = "", Order = "1" },
            new ToolItem { Name = "Upload", Code = "Upload", Title = "上报", Group = "op", Order = "2" },
            new ToolItem { Name = "Confirm", Code = "Confirm", Title = "确认", Group = "op", Order = "3" },
            new ToolItem { Name = "Reject", Code = "Reject", Title = "驳回", Group = "op", Order = "4" },
        };
        // Per-item data keyed by name; the test expects Return's 7 as that button's text.
        Provider["ItemDataSet"] = new Dictionary<string, object> { { "Return", 7 } };
        // Return is absent from the enable flags, and the test finds it disabled at the start.
        Provider["EnableDic"] = new Dictionary<string, bool> { { "Upload", true }, { "Confirm", true }, { "Reject", true } };
        Provider["VisibleDic"] = new Dictionary<string, bool> { { "Return", true } };
    }
}

namespace UI.CS.DataUploadToolBar
{
    /// <summary>The toolbar's provider define (designer's ProviderType): the bound members.</summary>
    public class Provider
    {
        /// <summary>
        /// These property names must match the keys the model writes into Provider.
        /// </summary>
        public ToolItem[] Items { get; set; }
        public Dictionary<string, object> ItemDataSet { get; set; }
        public Dictionary<string, bool> EnableDic { get; set; }
        public Dictionary<string, bool> VisibleDic { get; set; }
    }
}

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// 043 upload-status toolbar: loads its items through the model, then a status view sets
    /// which actions are open (no AxHost window involved).
    /// </summary>
    public class UploadStatusToolbarTests
    {
        [Fact]
        public void ConfirmedViewClosesUploadAndConfirmButKeepsReject()
        {
            Exception error = null;
            // WinForms controls need an STA thread that handles its own messages, so the test body
            // runs on a new thread instead of the test runner's.
            var ui = new Thread(() =>
            {
                try
                {
                    using (new UIEngine(null, false))
                    using (var form = new UIForm())
                    {
                        var bar = new DataUploadToolBar { Dock = DockStyle.Fill };
                        form.Controls.Add(bar);
                        form.Show();
                        // Lets the shown form process its pending messages, so the loading
                        // triggered by Show can run before the strip is searched.
                        Application.DoEvents();
                        var strip = (ToolStrip)bar.Controls.Find("menuStrip", true).Single();
                        var group = (ToolStripSplitButton)strip.Items["UploadAll"];
                        // Looks in the split button's drop-down first and then on the strip, and
                        // returns the first item with that name; First throws if neither holds it.
                        ToolStripItem Item(string name) =>
                            group.DropDownItems.Cast<ToolStripItem>().Concat(strip.Items.Cast<ToolStripItem>()).First(i => i.Name == name);

                        Assert.Equal("7", Item("Return").Text);          // count replaces the text
                        Assert.False(Item("Return").Enabled);             // not the to-do view

                        // Switching to this view must disable Upload and Confirm and leave Reject
                        // enabled.
                        bar.UpdataStatistics("已确认");
                        Assert.Equal("已确认", bar.State);
                        Assert.False(Item("Upload").Enabled);
                        Assert.False(Item("Confirm").Enabled);
                        Assert.True(Item("Reject").Enabled);

                        // Going back to this view enables Upload and Return again.
                        bar.UpdataStatistics("待办事项");
                        Assert.True(Item("Upload").Enabled && Item("Return").Enabled);
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            // The apartment state must be set before Start; it cannot be changed once the thread
            // runs.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(20000), "UI thread hung");
            // The UI thread's exception becomes the inner exception, so its stack is kept while
            // the failure surfaces on the test thread.
            if (error != null) throw new Exception("UI thread failed", error);
        }

        [Fact]
        public void NotSubmittedViewReopensUploadAfterConfirmedView()
        {
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    using (new UIEngine(null, false))
                    using (var form = new UIForm())
                    {
                        var bar = new DataUploadToolBar { Dock = DockStyle.Fill };
                        form.Controls.Add(bar);
                        form.Show();
                        Application.DoEvents();
                        var strip = (ToolStrip)bar.Controls.Find("menuStrip", true).Single();
                        // Upload sits in the UploadAll drop-down, not on the strip itself.
                        var upload = ((ToolStripSplitButton)strip.Items["UploadAll"]).DropDownItems["Upload"];

                        bar.UpdataStatistics("已确认");
                        Assert.False(upload.Enabled);
                        // Shows that the disabled state from the earlier view does not stick once
                        // another view enables Upload.
                        bar.UpdataStatistics("未上报(不包含退回)");
                        Assert.True(upload.Enabled);
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(20000), "UI thread hung");
            if (error != null) throw new Exception("UI thread failed", error);
        }
    }
}
