using System.Collections.Generic;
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
    public class DataInputRound7Tests
    {
        [Fact]
        public void ToolbarRunsTheClickedButtonAndStartsAnewOnTaskChange()
        {
            var domain = new EngineDomain("DataInput", new Dictionary<string, object>());
            var toolbar = new ToolbarBase();
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("Domain").SetValue(toolbar, domain);
            typeof(CaltaFen.ROL.UI.Core.Model).GetProperty("IsPostBack").SetValue(toolbar, true);
            toolbar.Load();

            // a plugin adds its button and disables it; the client clicks it
            string clicked = null;
            IPFSToolBar plugged = toolbar;
            plugged.AddItem(new ToolItem { Name = "DataInput_Fml_CalcForm", CanClick = true }, name => clicked = name);
            plugged.Update();
            plugged.UpdateItemState("DataInput_Fml_CalcForm", true, false);
            plugged.SetMessage("运算完成");
            Assert.False(((Dictionary<string, bool>)toolbar.Provider["EnabledStates"])["DataInput_Fml_CalcForm"]);
            Assert.Equal("运算完成", toolbar.Provider["AlertMessage"]);

            toolbar.Provider["CommandName"] = "DataInput_Fml_CalcForm";
            toolbar.Action("Command");
            Assert.Equal("DataInput_Fml_CalcForm", clicked);

            // another model of the domain announces a task change: states go, the button stays
            domain.SendMessage("GlobalBase", TaskChangeMsg.MsgTypeStr, new TaskChangeMsg());
            Assert.Empty((Dictionary<string, bool>)toolbar.Provider["EnabledStates"]);
            Assert.Equal("DataInput_Fml_CalcForm", Assert.Single((ToolItem[])toolbar.Provider["Items"]).Name);
        }
    }
}
