using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using Xunit;

/// <summary>
/// The data-entry tool bar's model type as the server's definitions name it: the server model
/// 091 New.Toolbar.ToolbarBase; it keeps the commands it ran.
/// </summary>
public class ModelTCsToolBarBase : CaltaFen.ROL.UI.DataInput.New.Toolbar.ToolbarBase
{
    public static readonly List<string> Commands = new List<string>();

    public override void Action(string name)
    {
        Commands.Add(Convert.ToString(Provider["CommandName"]));
        base.Action(name);
    }
}

namespace UI.CS.DataInput.ToolBar
{
    /// <summary>The data-entry tool bar's provider define (ProviderConst.CsPFSToolBarBase.ProviderType): the bound members.</summary>
    public class Provider
    {
        public string AlertMessage { get; set; }
        public Dictionary<string, object> ItemDataSet { get; set; }
        public Dictionary<string, object> ItemDataGet { get; set; }
        public Dictionary<string, bool> EnabledStates { get; set; }
        public Dictionary<string, bool> VisibleStates { get; set; }
        public string CommandName { get; set; }
        public Dictionary<string, object> ItemTitles { get; set; }
        public Dictionary<string, object> ItemIcons { get; set; }
        public ToolItem[] Items { get; set; }
        public ToolItem[] MultiDimItems { get; set; }
    }
}

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry studio (041 CsDataInputGlobalBase) as the main form opens it: the menu code
    /// DataInput gives the tag CsDataInputPlugin (MenuMgrClass), the client's extension start
    /// (SettingsEngine with EngineForm) registers the window and the plug-ins, and the window,
    /// embedded in a form, builds its parts and plugs the plug-ins in.
    /// </summary>
    public class DataInputStudioTests
    {
        /// <summary>
        /// Opens the studio through the menu code, embeds it in a form as the main form does, runs
        /// act on it, and answers every message dialog with its default button, keeping the texts.
        /// </summary>
        private static void WithStudio(Action<CsDataInputGlobalBase, Form, List<string>> act)
        {
            new SettingsEngine(AppDomain.CurrentDomain.BaseDirectory, null, null, typeof(EngineForm), true);
            MethodInfo tagCode = typeof(EngineForm).Assembly.GetType("CaltaFen.ROL.Client.WinMain.MenuMgrClass")
                .GetMethod("GetCSTagCode", BindingFlags.Instance | BindingFlags.NonPublic);
            ClientMiscRound6Tests.RunUi(() =>
            {
                var messages = new List<string>();
                var timer = new Timer { Interval = 10 };
                timer.Tick += (s, e) =>
                {
                    foreach (CommonMsgDlg dlg in Application.OpenForms.OfType<CommonMsgDlg>().Where(d => d.Visible).ToArray())
                    {
                        messages.Add(string.Join("|", All(dlg).OfType<Label>().Select(l => l.Text).Where(t => t.Length > 0)));
                        dlg.DialogResult = ((Button)dlg.AcceptButton).DialogResult;
                    }
                };
                object menuMgr = Activator.CreateInstance(tagCode.DeclaringType, new MenuStrip(), null);
                string tag = (string)tagCode.Invoke(menuMgr, new object[] { "DataInput" });
                Assert.Equal("CsDataInputPlugin", tag);
                IWindow window = WindowRegistory.NewWindow(tag, null);
                Assert.Equal(EnumWindowStyle.InnerChild, window.WindowStyle);
                using (new UIEngine(null, false))
                using (var form = new UIForm())
                {
                    var studio = Assert.IsType<CsDataInputGlobalBase>(window);
                    studio.DomainName = Guid.NewGuid().ToString();
                    studio.SelfTag = "DataInput";
                    studio.Dock = DockStyle.Fill;
                    form.Controls.Add(studio);
                    form.Show();
                    Application.DoEvents();
                    timer.Start();
                    try
                    {
                        act(studio, form, messages);
                    }
                    finally
                    {
                        timer.Stop();
                    }
                }
            });
        }

        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                {
                    yield return d;
                }
            }
        }

        private static void Click(CsDataInputGlobalBase studio, string name)
        {
            ((IPFSToolBarEx)studio.ToolBar).OnToolItemClick.Invoke(name, 0, new CsDataInputEventArgs());
        }

        [Fact]
        public void MenuDataInputOpensTheStudioWithItsPartsAndPlugInsAndItsToolItemsAct()
        {
            WithStudio((studio, form, messages) =>
            {
                // the parts stand in the window, and the plug-ins were plugged in
                var parts = All(studio).ToList();
                Assert.Contains((Control)studio.FormSelector, parts);
                Assert.Contains((Control)studio.EntitySelector, parts);
                Assert.Contains((Control)studio.ToolBar, parts);
                Assert.Contains((Control)studio.CurFormEditor, parts);
                Assert.Same(studio, studio.Services);
                Assert.Same(studio, ((CsFormSelector)studio.FormSelector).Studio);
                Assert.True(studio.Inited);

                // 全屏: CsDataInputPlugin has the services window take the whole screen, and back
                // (its maximized state is not checked: Xvfb has no window manager to maximize it)
                Click(studio, "FullScreen");
                Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
                Click(studio, "FullScreen");
                Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
                Assert.Empty(messages);

                // the tool bar model's items, as its answer sets them, go into the studio's panels
                var toolBar = (CsPFSToolBarBase)studio.ToolBar;
                toolBar.ToolBarProviderSour["Items"] = new[]
                {
                    new ToolItem { Name = "DataInput_Fml_CalcForm", Code = "21", Title = "表内运算", Target = "default", Group = "fml", CanClick = true },
                    new ToolItem { Name = "print_print", Code = "30", Title = "打印", Target = "default", Group = "print", CanClick = true },
                };
                toolBar.ToolBarProviderSour.Setted(null, null);
                var items = All(studio).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).ToDictionary(i => i.Name);

                // 打印 with no form chosen does nothing; for a statement form it opens the print
                // template window in the studio's domain (in-process its Init fails: the client's
                // print-template source gives no runtime controller; the server's does)
                var closer = new Timer { Interval = 10 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible && !(f is CommonMsgDlg)).ToArray())
                    {
                        f.Close();
                    }
                };
                closer.Start();
                items["print_print"].PerformClick();
                Assert.Empty(studio.WindowChilds.OfType<CaltaFen.ROL.CS.DataInput.Print.PrintTempletSelect>());
                ((CsFormSelector)studio.FormSelector).ActiveFormDefine = new FormDefine { ID = 5, FormType = FormType.Statement, Title = "资产负债表" };
                items["print_print"].PerformClick();
                closer.Stop();
                Assert.Single(studio.WindowChilds.OfType<CaltaFen.ROL.CS.DataInput.Print.PrintTempletSelect>());

                // 表内运算: confirmed, it is run by the tool bar model
                ModelTCsToolBarBase.Commands.Clear();
                items["DataInput_Fml_CalcForm"].PerformClick();
                Assert.Equal(new[] { "确认要执行运算吗？" }, messages);
                Assert.Equal(new[] { "DataInput_Fml_CalcForm" }, ModelTCsToolBarBase.Commands);
            });
        }
    }
}
