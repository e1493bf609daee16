/*
 * Creates web module models through a ModelDomain and checks what they leave in it. The
 * merge/split page's model writes a script that opens a modal window on a first load, and writes
 * nothing on a postback. The export dialog's model sends its settings message only for the submit
 * command. Models are made with CreateModel, so each is bound to the domain it reports to.
 */
using CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Model;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Web modules' models and their domain: the data-area merge/split page (069 DaIndex) opens its
    /// window through the domain on the first load only; the data-input export dialog (073
    /// DataInuptExport) sends its chosen settings on submit only.
    /// </summary>
    public class UiWebTests
    {
        [Fact]
        public void DataAreaMergeSplitPageOpensItsDialogOnTheFirstLoadOnly()
        {
            var domain = new ModelDomain("DaIndex");
            var model = (DaIndex.DaIndexModel)domain.CreateModel(typeof(DaIndex.DaIndexModel));

            // OnLoad is called with null event args and accepts them.
            model.OnLoad(null);

            Assert.StartsWith("$.ui.window.open(", domain.WindowScript);
            Assert.Contains("\"Url\":\"/Modules/Common/DataAreaMergerSplit/DataAreaMergerSplit.ascx\"", domain.WindowScript);
            Assert.Contains("\"Name\":\"ConfigsShow\"", domain.WindowScript);
            Assert.Contains("\"Width\":900", domain.WindowScript);
            Assert.Contains("\"Modal\":true", domain.WindowScript);

            // A fresh domain is used so the script left by the first load cannot affect the null
            // check.
            var again = new ModelDomain("DaIndex");
            var postBack = (DaIndex.DaIndexModel)again.CreateModel(typeof(DaIndex.DaIndexModel));
            postBack.IsPostBack = true;
            postBack.OnLoad(null);
            Assert.Null(again.WindowScript);
        }

        [Fact]
        public void DataInputExportDialogSendsTheChosenSettingsOnSubmitOnly()
        {
            var domain = new ModelDomain("DataInput");
            var model = (DataInuptExportModel)domain.CreateModel(typeof(DataInuptExportModel));
            DataInuptExportMSG sent = null;
            object sender = null;
            domain.Register<DataInuptExportMSG>((s, m) => { sender = s; sent = m; });

            var provider = (DataInuptExportProvider)model.Provider;
            // Any command other than submit must send nothing, even with the settings filled in.
            provider.CommandName = "cancel";
            provider.FileType = "xls";
            provider.IsExpBackColor = true;
            model.Command();
            Assert.Null(sent);

            provider.CommandName = "submit";
            model.Command();
            Assert.Same(model, sender);
            Assert.Equal("xls", sent.FileType);
            Assert.True(sent.IsExpBackColor);
            // IsExpPrintLabel was never set, so it arrives as false.
            Assert.False(sent.IsExpPrintLabel);
        }
    }
}
