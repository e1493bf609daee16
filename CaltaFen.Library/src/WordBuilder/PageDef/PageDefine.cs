namespace CaltaFen.Library.WordBuilder.PageDef
{
    /// <summary>
    /// A paper size with its margins, in centimetres, as Word's page setup takes it (portrait).
    /// </summary>
    public abstract class PageDefine
    {
        protected PageDefine(double width, double height, double marginTop, double marginRight,
            double marginBottom, double marginLeft)
        {
            Width = width;
            Height = height;
            MarginTop = marginTop;
            MarginRight = marginRight;
            MarginBottom = marginBottom;
            MarginLeft = marginLeft;
        }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public double MarginTop { get; private set; }

        public double MarginRight { get; private set; }

        public double MarginBottom { get; private set; }

        public double MarginLeft { get; private set; }
    }
}
