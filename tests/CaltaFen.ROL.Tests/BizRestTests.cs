using System.Collections.Generic;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.SystemOption;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Export to Excel (part 021): a grid cell colour is mapped to an Excel palette colour; the
    /// data-input auto-calculation colour, given as an HTML colour, goes through the grid's integer
    /// colour and comes out as the palette's green.
    /// </summary>
    public class BizRestTests
    {
        [Fact]
        public void AutoCalcCellColourExportsAsExcelGreen()
        {
            int gridColor = SystemOptionConst.TColorToInt(SystemOptionConst.Color_AutoCalc);

            ColorEx excel = new FindSimilarColorByExcleColor().GetColorExByGbrColor(gridColor);

            Assert.Equal(0, excel.R);
            Assert.Equal(255, excel.G);
            Assert.Equal(0, excel.B);
        }

        /// <summary>
        /// Multi-stage deployment (part 066): the parameters of a manual synchronisation go to the
        /// synchronisation service in its own types and come back unchanged.
        /// </summary>
        [Fact]
        public void ManualSynchronisationParametersSurviveTheServiceForm()
        {
            var para = new SynchManualPara
            {
                TaskId = 7,
                Period = "2026M11",
                AreaCode = "A1",
                EntityIds = new List<string> { "E1", "E2" },
                FormIds = new List<int> { 3, 4 },
                SynMode = SynchMode.Pull,
                SynType = SynchType.Data,
                SynSource = SynchSource.Auto,
                SynTime = 20261213L,
                ObjectServer = "S2"
            };

            SynchManualParaInService sent = TypeConvertion.TranslateSynchManualParaType(para);
            SynchManualPara back = TypeConvertion.TranslateSynchManualParaType(sent);

            Assert.Equal(new[] { "E1", "E2" }, sent.EntityIds);
            Assert.Equal(7, back.TaskId);
            Assert.Equal("2026M11", back.Period);
            Assert.Equal(new List<int> { 3, 4 }, back.FormIds);
            Assert.Equal(SynchMode.Pull, back.SynMode);
            Assert.Equal(SynchType.Data, back.SynType);
            Assert.Equal(SynchSource.Auto, back.SynSource);
            Assert.Equal(20261213L, back.SynTime);
            Assert.Equal("S2", back.ObjectServer);
            Assert.Null(back.RootEntityKeys);
        }
    }
}
