/*
 * Dialog content that asks for how many rows or columns to insert and exposes the count as Number.
 * The constructor lays out a label, a spin box limited to 1–9999 and two buttons. On Load it makes
 * the buttons the host form's Enter and Esc keys. OK reports success through the host form's
 * DialogResult, while Cancel closes through FormClose.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.InsertRows
{
    /// <summary>
    /// 插入任意行(列)数：录入器"DataInput_AfterInsertAny"打开，确定后按 Number 插入浮动行或列。
    /// </summary>
    public class CsInsertAny : UIControl
    {
        private readonly NumericUpDown _numNumber = new NumericUpDown();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        /// <param name="isColFloat">列浮动区域时提示"列"，否则"行"</param>
        public CsInsertAny(bool isColFloat)
        {
            Label lbl = new Label();
            lbl.Text = string.Format("插入{0}数：", isColFloat ? "列" : "行");
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(12, 18);
            _numNumber.Minimum = 1;
            // value chosen here: the largest count one insert takes (the toolbar's own fixed inserts go up to 200).
            _numNumber.Maximum = 9999;
            _numNumber.Value = 1;
            _numNumber.Location = new System.Drawing.Point(90, 15);
            _numNumber.Width = 120;
            _btnOk.Text = "确定";
            _btnOk.Location = new System.Drawing.Point(54, 52);
            _btnOk.Click += BtnOk_Click;
            _btnCancel.Text = "取消";
            _btnCancel.Location = new System.Drawing.Point(136, 52);
            _btnCancel.Click += BtnCancel_Click;
            Controls.Add(lbl);
            Controls.Add(_numNumber);
            Controls.Add(_btnOk);
            Controls.Add(_btnCancel);
            Size = new System.Drawing.Size(230, 90);
            Load += CsInsertAny_Load;
        }

        /// <summary>
        /// 要插入的行(列)数
        /// </summary>
        public int Number
        {
            // NumericUpDown holds a decimal; with Minimum 1 and Maximum 9999, the cast to int
            // stays in that range.
            get { return (int)_numNumber.Value; }
        }

        private void CsInsertAny_Load(object sender, EventArgs e)
        {
            // ParentForm is null until the control sits in a host form, which is why the accept
            // and cancel wiring waits for Load instead of running in the constructor.
            if (ParentForm != null)
            {
                ParentForm.AcceptButton = _btnOk;
                ParentForm.CancelButton = _btnCancel;
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                // Setting DialogResult on a modally shown form closes it, so the caller reads
                // Number after the dialog returns OK.
                ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.FormClose();
        }
    }
}
