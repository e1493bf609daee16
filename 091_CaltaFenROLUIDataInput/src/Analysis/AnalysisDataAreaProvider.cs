/*
 * Holds the state for the data-area wizard step. The form writes DataAreaOptionHtml on first load
 * and reads the step number, code, group and flags when it answers a result request.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisDataAreaProvider : WebFromProvider, IAnalysisDataAreaProvider
    {
        public int StepNum { get; set; }

        public string DataAreaCode { get; set; }

        public string DataAreaOptionHtml { get; set; }

        public string EntityGroup { get; set; }

        public string SelectedGroup { get; set; }

        public string EntityViewId { get; set; }

        public bool IsSelectGroup { get; set; }

        public bool IsGrouping { get; set; }

        public bool IsAutoAuthorizing { get; set; }
    }
}
