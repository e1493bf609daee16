namespace CaltaFen.Library.WordBuilder.PageDef
{
    /// <summary>
    /// The page setup of one section of a Word document: its paper, its number (Section1,
    /// Section2, ... in the document's page styles), whether it lies landscape (the forms appended
    /// after the letter do) and whether its pages carry page numbers.
    /// </summary>
    public class PageSectionDefinition
    {
        public PageSectionDefinition(PageDefine page, uint sectionIndex, bool isLandscape, bool showPageNumber)
        {
            Page = page;
            SectionIndex = sectionIndex;
            IsLandscape = isLandscape;
            ShowPageNumber = showPageNumber;
        }

        public PageDefine Page { get; private set; }

        public uint SectionIndex { get; private set; }

        public bool IsLandscape { get; private set; }

        public bool ShowPageNumber { get; private set; }

        /// <summary>The section's name in the page styles, e.g. "Section1".</summary>
        public string SectionName
        {
            get { return "Section" + SectionIndex; }
        }
    }
}
