/*
 * Provider for the analysis pop-up window with two settable string references, ModuleRef and
 * TabRef, and no logic of its own.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public class AnalysisPopWindowProvider : WebFromProvider, IAnalysisPopWindowProvider
    {

        public string ModuleRef
        {
            get;
            set;
        }

        public string TabRef
        {
            get;
            set;
        }
    }
}
