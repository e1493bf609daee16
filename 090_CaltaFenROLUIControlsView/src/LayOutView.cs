namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// The panels of one border layout by region; a region no child claims stays null.
    /// </summary>
    public class LayOutView
    {
        public IBorderLayoutDiv Top { get; set; }

        public IBorderLayoutDiv Bottom { get; set; }

        public IBorderLayoutDiv Left { get; set; }

        public IBorderLayoutDiv Right { get; set; }

        public IBorderLayoutDiv Center { get; set; }
    }
}
