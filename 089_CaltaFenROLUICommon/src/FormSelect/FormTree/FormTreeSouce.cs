namespace CaltaFen.ROL.UI.Common.FormSelect.FormTree
{
    /// <summary>
    /// Source of a form selection tree: each kind of tree names the domain parameter under which
    /// its selection is reported.
    /// </summary>
    public abstract class FormTreeSouce
    {
        /// <summary>
        /// Domain parameter name that this form tree source reports.
        /// </summary>
        protected abstract string _domainParam { get; }
    }
}
