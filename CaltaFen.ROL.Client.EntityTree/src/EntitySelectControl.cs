/*
 * Dialog body that pairs an EntitySelect with OK and Cancel buttons. OK submits through
 * EntitySelect.Submit and closes the host form with OK only when that returns true, so after a
 * model alert the dialog stays open with the list intact.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 实体选择对话框的内容：实体选择与“确定”“取消”按钮。确定时提交选择，成功则以 OK 关闭所在窗体。
    /// </summary>
    public class EntitySelectControl : UIControl
    {
        private readonly EntitySelect _entitySelect;

        public EntitySelectControl()
        {
            Size = new System.Drawing.Size(620, 420);
            _entitySelect = new EntitySelect { Dock = DockStyle.Fill, Name = "entitySelect" };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 34 };
            Button btnCancel = new Button { Text = "取消", Dock = DockStyle.Right, Width = 80, DialogResult = DialogResult.Cancel };
            Button btnOk = new Button { Text = "确定", Dock = DockStyle.Right, Width = 80 };
            // Docking lays out later-added controls first. Cancel is added after OK, so it sits
            // rightmost with OK to its left. The button panel is added after the selector, so it
            // takes the bottom strip and the selector fills the rest.
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);
            Controls.Add(_entitySelect);
            Controls.Add(pnlButtons);
            _entitySelect.SetParentWindow(this);
            btnOk.Click += (s, e) =>
            {
                // Setting DialogResult on a modal form closes it; with no parent form, the click
                // does nothing.
                if (_entitySelect.Submit() && ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.OK;
                }
            };
            btnCancel.Click += (s, e) =>
            {
                if (ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.Cancel;
                }
            };
        }

        /// <summary>
        /// 实体选择
        /// </summary>
        [Browsable(false)]
        public EntitySelect EntitySelect
        {
            get { return _entitySelect; }
        }
    }
}
