/*
 * Holds the tag name, attribute name and attribute value that ClawHtml inserts into its regular
 * expressions to find matching opening tags.
 */
namespace CaltaFen.Portal.Home.Content
{
    public struct TagParams
    {
        public string TagName;
        public string AttrName;
        public string AttrValue;

        public TagParams(string tagName,string attrName,string attrValue)
        {
            this.TagName = tagName;
            this.AttrName = attrName;
            this.AttrValue = attrValue;
        }
    }
}
