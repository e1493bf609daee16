/*
 * Hosts the DataInputTotal control in a form on an STA thread, inside a CsDataInputGlobalBase
 * window that carries three model definitions, and checks what the control shows and what its
 * confirm button sends. Data and view definitions come from replaced factory instances. The data
 * lambdas describe table T1, whose field F2 refers to enumeration table 20, which has tree
 * structure 2-2 and three fields. The global model's UserData names the area code, the saved level
 * and the only-sum flag. After submit, the TotalSettingListener model writes the received
 * DataInuptTotalMSG into its provider, and the test checks that record and the cleared area code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.ROL.CS.DataInput;
using CaltaFen.ROL.CS.DataInput.Total;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.New.EntitySelector;
using CaltaFen.ROL.UI.DataInput.New.Global;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 041 DataInputTotal ("自动合计方式设置") hosted under the data-entry services window: its
    /// Init and Submit go through UIEngine in-process to the server model 073 CS/TotalModel, which
    /// reads the floating area's total code and saved levels from the global services
    /// (ModelNGlobalBase) in the same domain.
    /// </summary>
    public class DataInputTotalWindowTests
    {
        /// <summary>The items the test exchanges with the global services and the message listener.</summary>
        public class GlobalItems
        {
            /// <summary>
            /// Named by Define as the provider type of ModelNGlobalBase; UserData is the key the
            /// test fills in that model's provider.
            /// </summary>
            public Dictionary<string, object> UserData { get; set; }
        }

        public class ListenerItems
        {
            /// <summary>
            /// Holds the joined message fields that TotalSettingListener writes.
            /// </summary>
            public string Received { get; set; }
        }

        /// <summary>Stands for the server data-entry plug-in, which listens for the total setting.</summary>
        public class TotalSettingListener : CaltaFen.ROL.UI.Core.Model
        {
            public override void Load()
            {
                // The listener is keyed by the message type's full name and joins code, levels and
                // only-sum with '|', for example T1[F2]|21,22|True as asserted below.
                RegMessageListener(typeof(DataInuptTotalMSG).FullName, (sender, message) =>
                {
                    var msg = (DataInuptTotalMSG)message;
                    Provider["Received"] = msg.FloadTotal + "|" + msg.FloadGrade + "|" + msg.FloadOnlySum;
                });
            }
        }

        /// <summary>Data table T1 whose field F2 refers to an enumeration of two levels and a code.</summary>
        private static IDataDefinitionsManager Definitions()
        {
            // The IDs chain together: F2 (11) refers to field 31, whose owner table is 20, the
            // enumeration whose fields 21 to 23 become the tree's level nodes.
            var data = new TableDefine { ID = 10 };
            var subject = new FieldDefine { ID = 11, Title = "科目", ReferField = 31 };
            var enumTable = new TableDefine { ID = 20, Kind = TableKind.TABLE_KIND_ENUM, DictTreeStruct = "2-2" };
            var enumFields = new List<FieldDefine>
            {
                new FieldDefine { ID = 21, Calculation = "GetLevelCode(\"DM,1\")" },
                new FieldDefine { ID = 22, Calculation = "GetLevelCode(\"DM,2\")" },
                new FieldDefine { ID = 23, Title = "代码" }
            };
            // Each runtime query answers only for the codes and IDs set up here and returns null
            // otherwise, so a lookup by any other code finds nothing.
            var controller = FakeInterface.Of<IDataDefinitionsRuntimeController>((name, args) =>
            {
                switch (name)
                {
                    case "QueryTableDefineByCode": return (string)args[0] == "T1" ? data : null;
                    case "QueryFieldByCodeInTable": return (string)args[0] == "F2" ? subject : null;
                    case "QueryFieldDefine": return (int)args[0] == 31 ? new FieldDefine { ID = 31, OwnerTableID = 20 } : null;
                    case "QueryTableDefine": return (int)args[0] == 20 ? enumTable : (int)args[0] == 10 ? data : null;
                    case "GetAllFieldsInTable": return (int)args[0] == 20 ? enumFields : null;
                }
                return null;
            });
            // The manager answers only GetRuntimeController; every other call returns null.
            return FakeInterface.Of<IDataDefinitionsManager>((name, args) => name == "GetRuntimeController" ? controller : null);
        }

        private static ModelDefine Define(string name, Type model, Type items, IProvider provider)
        {
            // ProviderType falls back to "default" when no items type is given, as for the entity
            // selector below.
            return new ModelDefine { Name = name, ModelType = model.FullName, ProviderType = items == null ? "default" : items.FullName, Provider = provider };
        }

        [Fact]
        public void TotalWindowShowsTheAreasLevelsAndSubmitsTheTickedOnes()
        {
            // The factories' DefaultInstance is static, so the values Swap returns are passed back
            // in the finally block even when the UI thread hangs or fails.
            var defs = AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", Definitions());
            var views = AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance",
                FakeInterface.Of<IViewDefinitionsManager>((n, a) => n == "GetRuntimeViewController" ? FakeInterface.Of<IRunTimeViewController>((m, b) => null) : null));
            // FloadGrade "22" marks the second level as saved, which is why only that node starts
            // checked; FloadOnlySum "true" starts the check box ticked.
            var userData = new Dictionary<string, object> { { "FloadCode", "T1[F2]" }, { "FloadGrade", "22" }, { "FloadOnlySum", "true" } };
            var global = new UiModelTests.ValuesProvider();
            global.Values["UserData"] = userData;
            var listener = new UiModelTests.ValuesProvider();
            string[] levels = null;
            bool[] checkedBefore = null;
            bool onlySum = false;
            string field = null;
            Exception error = null;
            // WinForms controls run on an STA thread; results go to the outer locals and any
            // exception to error, which is rethrown on the test thread after Join.
            var ui = new Thread(() =>
            {
                try
                {
                    using (new UIEngine(null, false))
                    using (var services = new CsDataInputGlobalBase())
                    using (var form = new Form())
                    {
                        // the data-entry services window with the models the total model finds in its domain
                        services.Models.Add(Define("ModelNEntitySelectorBase", typeof(EntitySelectorBase), null, new UiModelTests.ValuesProvider()));
                        // The GlobalBase model gets the prepared provider, so the total model
                        // reads UserData from it.
                        services.Models.Add(Define("ModelNGlobalBase", typeof(GlobalBase), typeof(GlobalItems), global));
                        services.Models.Add(Define("ModelNTotalListener", typeof(TotalSettingListener), typeof(ListenerItems), listener));

                        var total = new DataInputTotal { Dock = DockStyle.Fill };
                        // SetParentWindow ties the control to the services window, whose domain
                        // holds the three models added above.
                        total.SetParentWindow(services);
                        form.Controls.Add(total);
                        form.Show();
                        // DoEvents lets the control load and run its Init before the tree is read.
                        Application.DoEvents();

                        var tree = total.Controls.OfType<TreeView>().Single();
                        field = tree.Nodes[0].Text;
                        levels = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => (string)n.Tag).ToArray();
                        checkedBefore = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Checked).ToArray();
                        onlySum = total.Controls.OfType<CheckBox>().Single().Checked;

                        // Ticking the first level next to the saved second gives the levels 21,22
                        // in the sent message.
                        tree.Nodes[0].Nodes[0].Checked = true;
                        total.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            try
            {
                ui.Start();
                // Join waits at most 20 seconds, so a stuck UI fails the test instead of blocking
                // the run.
                Assert.True(ui.Join(20000), "UI thread hung");
            }
            finally
            {
                AttachmentUploadDownloadTests.Swap(typeof(DataDefinitionsManagerFactory), "DefaultInstance", defs);
                AttachmentUploadDownloadTests.Swap(typeof(ViewDefinitionsManagerFactory), "DefaultInstance", views);
            }
            if (error != null) throw new Exception("UI thread failed", error);

            // The root node's text combines the field's title with the enumeration's
            // DictTreeStruct.
            Assert.Equal("指标：科目（级次结构：2-2）", field);
            Assert.Equal(new[] { "21", "22", "23" }, levels);
            Assert.Equal(new[] { false, true, false }, checkedBefore);
            Assert.True(onlySum);
            // the plug-in hears the area's code with the levels now ticked; the services forget the code
            Assert.Equal("T1[F2]|21,22|True", listener.Values["Received"]);
            // After submit the services' UserData keeps the FloadCode key, but its value is null.
            Assert.Null(((Dictionary<string, object>)global.Values["UserData"])["FloadCode"]);
        }
    }
}
