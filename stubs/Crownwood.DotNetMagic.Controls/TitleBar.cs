// Stands in for Crownwood.DotNetMagic.Controls.TitleBar (the DotNetMagic WinForms control
// library, which no package registry serves): a caption bar, docked at the top of its parent.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public class TitleBar : Label
    {
        public TitleBar()
        {
            Dock = DockStyle.Top;
            TextAlign = ContentAlignment.MiddleLeft;
            BackColor = SystemColors.ActiveCaption;
            ForeColor = SystemColors.ActiveCaptionText;
        }
    }
}
