/*
 * Picker dialog built entirely in the constructor. It lists each FormDefine as "[Code] Title" in
 * the order given and preselects the first. On OK or double-click it passes the selected index to
 * the owning FormsFrm's ChooseForm, then closes with OK. Cancel and Escape close it with
 * DialogResult.Cancel and no call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.FieldSelector.CommonForm
{
    /// <summary>
    /// 表样列表：列出表样窗体的全部表样，选中一个后让所属的表样窗体（Owner）切换到该表样。
    /// </summary>
    public class FormListFrm : Form
    {
        private readonly IList<FormDefine> _formDefines;
        private readonly ListBox listBox_forms;
        private readonly Button button_ok;
        private readonly Button button_cancel;

        public FormListFrm(IList<FormDefine> formDefines)
        {
            // A null list is treated as empty, leaving the list box blank and OK without effect.
            _formDefines = formDefines ?? new List<FormDefine>();

            this.Text = "选择表样";
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(320, 400);

            listBox_forms = new ListBox();
            listBox_forms.Location = new Point(8, 8);
            listBox_forms.Size = new Size(304, 348);
            listBox_forms.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // With IntegralHeight off, the list box keeps its exact size when the anchors stretch
            // it.
            listBox_forms.IntegralHeight = false;
            foreach (FormDefine formDefine in _formDefines)
            {
                listBox_forms.Items.Add("[" + formDefine.Code + "] " + formDefine.Title);
            }
            if (listBox_forms.Items.Count > 0)
            {
                listBox_forms.SelectedIndex = 0;
            }
            // Double-click reuses the OK handler, so it chooses and closes the same way.
            listBox_forms.DoubleClick += new EventHandler(button_ok_Click);

            button_ok = new Button();
            button_ok.Text = "确定";
            button_ok.Location = new Point(156, 366);
            button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_ok.Click += new EventHandler(button_ok_Click);

            button_cancel = new Button();
            button_cancel.Text = "取消";
            button_cancel.Location = new Point(237, 366);
            button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_cancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(listBox_forms);
            this.Controls.Add(button_ok);
            this.Controls.Add(button_cancel);
            this.AcceptButton = button_ok;
            this.CancelButton = button_cancel;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // With nothing selected, the dialog stays open.
            if (listBox_forms.SelectedIndex < 0)
            {
                return;
            }
            // The index sent is the position in the constructor's list. When the owner is not a
            // FormsFrm, the dialog still closes with OK but nothing is chosen.
            FormsFrm owner = this.Owner as FormsFrm;
            if (owner != null)
            {
                owner.ChooseForm(listBox_forms.SelectedIndex);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
