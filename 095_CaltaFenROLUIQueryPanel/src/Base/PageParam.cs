namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    /// <summary>
    /// What the page that opens a query template is given: the template's ID, its title (Name),
    /// its FunType (Type) and the task it runs on.
    /// </summary>
    public class PageParam
    {
        public PageParam(int modalId)
        {
            ModalId = modalId;
        }

        public int ModalId { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public int TaskId { get; set; }
    }
}
