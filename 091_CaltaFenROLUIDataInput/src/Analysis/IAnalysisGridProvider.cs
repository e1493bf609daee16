/*
 * Contract for the grid step's provider: AnalysisGridForm reads StepNum and sets SaveGrid, and
 * AnalysisGridModel reads and writes FxbZdm through it.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public interface IAnalysisGridProvider : IWebFormProvider
    {

        int StepNum { get; set; }
        /// <summary>
        /// 分析实体主代码
        /// </summary>
        string FxbZdm { get; set; }

        string SaveGrid { get; set; }


    }
}
