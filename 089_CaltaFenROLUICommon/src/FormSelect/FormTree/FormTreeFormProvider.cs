using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Holds the form tree's task between requests.
    /// </summary>
    public class FormTreeFormProvider : WebFromProvider, IFormTreeFormProvider
    {
        public int TaskId { get; set; }
    }
}
