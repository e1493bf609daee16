namespace Portal.API
{
    /// <summary>
    /// A portal tab as the menus show it: its reference, its title, whether it holds modules, and
    /// the page address that opens it.
    /// </summary>
    public class DisplayTabItem
    {
        public DisplayTabItem(PortalDefinition.Tab tab, bool selected)
        {
            Reference = tab.reference;
            Text = tab.title;
            HasModule = tab.modules != null && tab.modules.Count > 0;
            URL = Config.GetTabUrl(tab.reference);
            Selected = selected;
        }

        public string Reference { get; private set; }

        public string Text { get; private set; }

        public bool HasModule { get; private set; }

        public string URL { get; private set; }

        public bool Selected { get; private set; }
    }
}
