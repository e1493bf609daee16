using CaltaFen.ROL.BLL;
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
    }
}
