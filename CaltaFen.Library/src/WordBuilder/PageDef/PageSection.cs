namespace CaltaFen.Library.WordBuilder.PageDef
{
    /// <summary>One section of a Word document: its HTML body and its page setup.</summary>
    public class PageSection
    {
        public PageSection(string html, PageSectionDefinition definition)
        {
            Html = html;
            Definition = definition;
        }

        public string Html { get; private set; }

        public PageSectionDefinition Definition { get; private set; }
    }
}
