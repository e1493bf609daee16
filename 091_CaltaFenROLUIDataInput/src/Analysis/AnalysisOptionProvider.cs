/*
 * Holds the analysis-option step's state: its wizard step number, whether a new entity is to be
 * created, and the chosen existing entity.
 */
using CaltaFen.Nep;
using com.miletra.expression.parsing;
using com.miletra.expression.parsing.gs;
using com.miletra.expression.parsing.cs;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisOptionProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IAnalysisOptionProvider
    {
        public int StepNum { get; set; }
        public bool IsCreateEntity { get; set; }
        public string SelectedEntity { get; set; }
    }
}
