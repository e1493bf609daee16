using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{
    namespace Guide
    {
        /// <summary>
        /// Provider of the analysis-to-standing-book guide; it adds nothing to the web form
        /// provider, the guide only opens its wizard.
        /// </summary>
        [ModelProvider(typeof(AnalToStandingBookProvider))]
        public interface IAnalToStandingBookProvider : IWebFormProvider
        {
        }
    }
}
