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
            });
        }
    }
}
