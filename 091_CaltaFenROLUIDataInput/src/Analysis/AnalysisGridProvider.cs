/*
 * Holds the state for the grid step: the step number, the entity main code that AnalysisGridModel
 * reads and writes, and SaveGrid, which AnalysisGridForm sets to "TRUE".
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisGridProvider : WebFromProvider, IAnalysisGridProvider
    {
        public int StepNum { get; set; }

        public string FxbZdm { get; set; }

        /// <summary>
        /// 传递到服务端的标志位
        /// </summary>
        public string SaveGrid { get; set; }
    }
}
