using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.EntityDataManager.EntityGroup
{
    /// <summary>
    /// 重置分组缓存：选择重置当前分组（CurrentGroup）、自动分组（AutoGroups）或全部分组（AllGroups）的缓存。
    /// 没有当前分组时不能选当前分组。
    /// </summary>
    public class ReloadGroupCache : Form
    {
        private readonly RadioButton _rbCurrentGroup;
        private readonly RadioButton _rbAutoGroups;
        private readonly RadioButton _rbAllGroups;

        public ReloadGroupCache()
        {
            Text = "重置分组缓存";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(260, 140);
            _rbCurrentGroup = new RadioButton { Text = "当前分组", Location = new Point(20, 12), AutoSize = true, Checked = true };
            _rbAutoGroups = new RadioButton { Text = "自动分组", Location = new Point(20, 40), AutoSize = true };
            _rbAllGroups = new RadioButton { Text = "全部分组", Location = new Point(20, 68), AutoSize = true };
            Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(90, 104) };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(172, 104) };
            Controls.AddRange(new Control[] { _rbCurrentGroup, _rbAutoGroups, _rbAllGroups, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 没有当前分组（未选分组或选的是全部分组的根）
        /// </summary>
        public bool CurrentGroupIsNull
        {
            get { return !_rbCurrentGroup.Enabled; }
            set
            {
                _rbCurrentGroup.Enabled = !value;
                if (value && _rbCurrentGroup.Checked)
                {
                    _rbAllGroups.Checked = true;
                }
            }
        }

        /// <summary>
        /// 选中的重置范围：CurrentGroup、AutoGroups 或 AllGroups
        /// </summary>
        public string SelectedGroupItem
        {
            get
            {
                if (_rbCurrentGroup.Checked)
                {
                    return "CurrentGroup";
                }
                return _rbAutoGroups.Checked ? "AutoGroups" : "AllGroups";
            }
        }
    }
}
