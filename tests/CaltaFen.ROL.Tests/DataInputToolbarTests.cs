/*
 * Tests drive the engine toolbar through its plugin interface IPFSToolBar and read the results
 * back from its Provider dictionary, under keys such as EnabledStates, VisibleStates, Items and
 * AlertMessage. The first test wires a ToolbarBase into an EngineDomain by reflection and adds a
 * button with a click callback. It then disables the button, runs the Command action, and sends a
 * task-change message through the domain. The second test builds a DataInputFmlPlugin without
 * running its constructor and gives it a proxied studio that returns the toolbar. It then calls
 * the plugin's private EnabledButtonState to check that only the enabled flags change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Core.Engine;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.New.Toolbar;
using CaltaFen.ROL.UI.DataInput.Plugin;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// The data-entry screen's engine toolbar (091 New ToolbarBase) as a plugin and the client
    /// use it within one engine domain.
    /// </summary>
    public class DataInputToolbarTests
    {
        [Fact]
        public void ToolbarRunsTheClickedButtonAndStartsAnewOnTaskChange()
        {
            var domain = new EngineDomain("DataInput", new Dictionary<string, object>());
            var toolbar = new ToolbarBase();
            // Domain and IsPostBack are set by reflection on the Model base type before Load, so
            // the toolbar already sits in the domain that the later SendMessage goes through.
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Domain").SetValue(toolbar, domain);
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("IsPostBack").SetValue(toolbar, true);
            toolbar.Load();

            // a plugin adds its button and disables it; the client clicks it
            string clicked = null;
            IPFSToolBar plugged = toolbar;
            // The callback gets the clicked item's name; clicked stays null unless the Command
            // action reaches it.
            plugged.AddItem(new ToolItem { Name = "DataInput_Fml_CalcForm", CanClick = true }, name => clicked = name);
            plugged.Update();
            // The first flag ends up in VisibleStates and the second in EnabledStates, as the
            // second test shows, so (true, false) leaves the button visible but disabled.
            plugged.UpdateItemState("DataInput_Fml_CalcForm", true, false);
            plugged.SetMessage("运算完成");
            Assert.False(((Dictionary<string, bool>)toolbar.Provider["EnabledStates"])["DataInput_Fml_CalcForm"]);
            Assert.Equal("运算完成", toolbar.Provider["AlertMessage"]);

            // Command reads which button to run from CommandName, so the key must be set before
            // Action is called.
            toolbar.Provider["CommandName"] = "DataInput_Fml_CalcForm";
            toolbar.Action("Command");
            Assert.Equal("DataInput_Fml_CalcForm", clicked);

            // another model of the domain announces a task change: states go, the button stays
            domain.SendMessage("GlobalBase", TaskChangeMsg.MsgTypeStr, new TaskChangeMsg());
            Assert.Empty((Dictionary<string, bool>)toolbar.Provider["EnabledStates"]);
            Assert.Equal("DataInput_Fml_CalcForm", Assert.Single((ToolItem[])toolbar.Provider["Items"]).Name);
        }
        /// <summary>A data-entry studio whose only answer is its toolbar.</summary>
        private class Studio : RealProxy
        {
            private readonly IPFSToolBar _toolbar;

            /// <summary>
            /// The proxy is built for IPluggableFormStudio, so its transparent proxy can fill the
            /// plugin's _studio field of that interface type.
            /// </summary>
            public Studio(IPFSToolBar toolbar) : base(typeof(IPluggableFormStudio)) { _toolbar = toolbar; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only the ToolBar getter answers; any other call on the studio returns null.
                return new ReturnMessage(call.MethodName == "get_ToolBar" ? _toolbar : null, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void FormulaPluginTurnsOffItsButtonsOnThePagesToolbarKeepingTheirVisibility()
        {
            var domain = new EngineDomain("DataInput", new Dictionary<string, object>());
            var toolbar = new ToolbarBase();
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Domain").SetValue(toolbar, domain);
            toolbar.Load();
            IPFSToolBar plugged = toolbar;
            plugged.AddItem(new ToolItem { Name = "DataInput_Fml_CalcForm", CanClick = true }, name => { });
            plugged.AddItem(new ToolItem { Name = "DataInput_Fml_CheckAll", CanClick = true }, name => { });
            plugged.UpdateItemState("DataInput_Fml_CalcForm", true, true);
            plugged.UpdateItemState("DataInput_Fml_CheckAll", false, true);

            // GetUninitializedObject skips the constructor, so every field except _studio, which
            // is set next, stays at its default.
            var plugin = (DataInputFmlPlugin)FormatterServices.GetUninitializedObject(typeof(DataInputFmlPlugin));
            typeof(DataInputFmlPlugin).GetField("_studio", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(plugin, new Studio(toolbar).GetTransparentProxy());
            // EnabledButtonState(false) turns off the plugin buttons that the toolbar already
            // holds and leaves their VisibleStates entries as they were.
            typeof(DataInputFmlPlugin).GetMethod("EnabledButtonState", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(plugin, new object[] { false });

            var visible = (Dictionary<string, bool>)toolbar.Provider["VisibleStates"];
            var enabled = (Dictionary<string, bool>)toolbar.Provider["EnabledStates"];
            Assert.False(enabled["DataInput_Fml_CalcForm"]);
            Assert.False(enabled["DataInput_Fml_CheckAll"]);
            Assert.True(visible["DataInput_Fml_CalcForm"]);
            Assert.False(visible["DataInput_Fml_CheckAll"]);
            // buttons the toolbar does not know (upload, export, delete) are not added
            Assert.Equal(2, enabled.Count);
        }
    }
}
