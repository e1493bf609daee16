namespace CaltaFen.ROL.Client.FieldSelector.CommonForm
{
    /// <summary>
    /// fsm_LinkNum is 0, so it is the default display mode when none is set.
    /// </summary>
    public enum FieldShowMode
    {
        fsm_LinkNum,
        fsm_Code,
        fsm_Title,
        /// <summary>
        /// Fsm code or title: the value FormsFrm.FillFieldsInAxJQGridView uses.
        /// </summary>
        fsm_CodeOrTitle = 3,
    }
}
