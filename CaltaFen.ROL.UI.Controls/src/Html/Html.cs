namespace CaltaFen.ROL.UI.Controls.Html
{
    /// <summary>
    /// A piece of markup; its string form is the markup itself.
    /// </summary>
    public abstract class Html
    {
        protected abstract string Render();

        public override string ToString()
        {
            return Render();
        }

        public static explicit operator string(Html html)
        {
            return html == null ? null : html.Render();
        }
    }
}
