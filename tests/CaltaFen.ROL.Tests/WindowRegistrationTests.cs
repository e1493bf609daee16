using System;
using System.Reflection;
using System.Windows.Forms;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.Client.WinMain;
using CaltaFen.ROL.CS.DataUpload;
using CaltaFen.ROL.CS.Gather.NodeGather;
using CaltaFen.ROL.CS.ImportFromExcel;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The client's extension start (SettingsEngine with entry type EngineForm, as EngineForm.LoadDll
    /// starts it) hands the library's [assembly: Window] registrations to WindowRegistory, so the
    /// tags the main menu gets from MenuMgrClass open their windows through MainForm's
    /// WindowRegistory.NewWindow(tag, params).
    /// </summary>
    public class WindowRegistrationTests
    {
        private static readonly object StartLock = new object();
        private static bool _started;

        /// <summary>The window tag that the main form's menu (103 MenuMgrClass.GetCSTagCode) gives a module type.</summary>
        internal static string MenuTag(string moduleType)
        {
            Type menuMgr = typeof(EngineForm).Assembly.GetType("CaltaFen.ROL.Client.WinMain.MenuMgrClass");
            return (string)menuMgr.GetMethod("GetCSTagCode", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Activator.CreateInstance(menuMgr, new MenuStrip(), null), new object[] { moduleType });
        }

        /// <summary>
        /// The client's extension start, once per test process as once per client: a second one
        /// would hand the same registrations to PluginService's static list again (each plug-in
        /// twice).
        /// </summary>
        internal static void StartClientExtensions()
        {
            lock (StartLock)
            {
                if (!_started)
                {
                    new SettingsEngine(AppDomain.CurrentDomain.BaseDirectory, null, null, typeof(EngineForm), true);
                    _started = true;
                }
            }
        }

        [Fact]
        public void MenuTagsOpenTheirRegisteredWindows()
        {
            StartClientExtensions();

            object[] opened = new object[6];
            string[] tags = new string[6];
            ExtractionAndGoToLineDialogTests.RunUi(() =>
            {
                int i = 0;
                foreach (string code in new[] { "DataState", "NodeGather", "ImportFromExcel", "BatchCheck", "EnumDataManage", "simplequery" })
                {
                    tags[i] = MenuTag(code);
                    opened[i] = WindowRegistory.NewWindow(tags[i], null);
                    i++;
                }
            });

            Assert.Equal(new[] { "DataUpload", "NodeGather", "FileUpload", "FormCheckGuide", "EnumDataManage", "simplequery" }, tags);
            // 批量上报 is embedded in the main form; the others open as dialogs
            Assert.IsType<Statistics>(opened[0]);
            Assert.Equal(EnumWindowStyle.InnerChild, ((IWindow)opened[0]).WindowStyle);
            Assert.IsType<NodeGatherCtrl>(opened[1]);
            Assert.Equal(EnumWindowStyle.ModalDialog, ((IWindow)opened[1]).WindowStyle);
            Assert.IsType<FileUpload>(opened[2]);
            Assert.Equal(EnumWindowStyle.ModalDialog, ((IWindow)opened[2]).WindowStyle);
            // the check guide's window is in no assembly: MainForm falls back to the web page
            Assert.Null(opened[3]);
            // its designer reads the grid's saved state from its (empty) resources: it opens without it
            Assert.IsType<CaltaFen.ROL.CS.DataInput.EnumManage.EnumDataManageForm>(opened[4]);
            // the query window's template tree names the images of its image list: blank ones stand in
            Assert.IsType<CaltaFen.ROL.Client.Query.QueryForm>(opened[5]);
            Assert.Subset(new System.Collections.Generic.HashSet<string>(WindowRegistory.WindowNames),
                new System.Collections.Generic.HashSet<string> { "BatchPrintCtrl", "CfsMainForm" });
        }
    }
}
