/*
 * Renders one option element of a select list from values fixed at construction; the shorter
 * constructors default to not selected and no title.
 */
using System.Text;
using System.Web;

namespace CaltaFen.ROL.UI.Controls.Html
{
    /// <summary>
    /// An option element of a select list: shown text, value, whether it is selected, and an
    /// optional title (tooltip).
    /// </summary>
    public class OptionHtml : Html
    {
        private readonly string _text;
        private readonly string _value;
        private readonly bool _selected;
        private readonly string _title;

        public OptionHtml(string text, string value)
            : this(text, value, false, null)
        {
        }

        public OptionHtml(string text, string value, bool selected)
            : this(text, value, selected, null)
        {
        }

        public OptionHtml(string text, string value, bool selected, string title)
        {
            _text = text;
            _value = value;
            _selected = selected;
            _title = title;
        }

        protected override string Render()
        {
            // Value is always written, attribute-encoded, and text is HTML-encoded. For example,
            // text A&B with value 1, selected, gives <option value="1"
            // selected="selected">A&amp;B</option>.
            StringBuilder sb = new StringBuilder("<option value=\"");
            sb.Append(HttpUtility.HtmlAttributeEncode(_value));
            sb.Append('"');
            // Only a null title is left out; an empty title still writes title="".
            if (_title != null)
            {
                sb.Append(" title=\"").Append(HttpUtility.HtmlAttributeEncode(_title)).Append('"');
            }
            if (_selected)
            {
                sb.Append(" selected=\"selected\"");
            }
            sb.Append('>').Append(HttpUtility.HtmlEncode(_text)).Append("</option>");
            return sb.ToString();
        }
    }
}
