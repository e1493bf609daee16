using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.Query.GridBlock
{
    /// <summary>
    /// One title line of a query block: a left, a middle and a right slot, each a label sized to
    /// its text. A slot is free until a text is put into it. The middle label stays centred in
    /// the line; the right label stays at the right edge once the block has placed it there.
    /// A click on a label counts as a click on the line.
    /// </summary>
    public class PanelCtrl : UserControl
    {
        private readonly Label leftLbl;
        private readonly Label midLbl;
        private readonly Label rightLbl;

        public PanelCtrl()
        {
            this.leftLbl = CreateLabel("leftLbl");
            this.midLbl = CreateLabel("midLbl");
            this.rightLbl = CreateLabel("rightLbl");
            this.rightLbl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SuspendLayout();
            this.Controls.Add(this.leftLbl);
            this.Controls.Add(this.midLbl);
            this.Controls.Add(this.rightLbl);
            this.Name = "PanelCtrl";
            this.Size = new Size(400, 26);
            this.ResumeLayout(false);
            this.midLbl.SizeChanged += (sender, e) => this.CenterMidLabel();
            this.Resize += (sender, e) => this.CenterMidLabel();
        }

        private Label CreateLabel(string name)
        {
            Label label = new Label();
            label.Name = name;
            label.AutoSize = true;
            label.Location = new Point(0, 5);
            label.Click += (sender, e) => this.OnClick(e);
            return label;
        }

        private void CenterMidLabel()
        {
            this.midLbl.Left = (this.Width - this.midLbl.Width) / 2;
        }

        public Label LeftLbl
        {
            get { return this.leftLbl; }
        }

        public Label MidLbl
        {
            get { return this.midLbl; }
        }

        public Label RightLbl
        {
            get { return this.rightLbl; }
        }

        public string LeftLblText
        {
            get { return this.leftLbl.Text; }
            set { this.leftLbl.Text = value; }
        }

        public string MidLblText
        {
            get { return this.midLbl.Text; }
            set { this.midLbl.Text = value; }
        }

        public string RigthLblText
        {
            get { return this.rightLbl.Text; }
            set { this.rightLbl.Text = value; }
        }

        public bool LeftHasText
        {
            get { return !string.IsNullOrEmpty(this.leftLbl.Text); }
        }

        public bool MidHasText
        {
            get { return !string.IsNullOrEmpty(this.midLbl.Text); }
        }

        public bool RightHasText
        {
            get { return !string.IsNullOrEmpty(this.rightLbl.Text); }
        }
    }
}
