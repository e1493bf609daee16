using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    /// <summary>
    /// 选择实体（上级单位）：实体视图的静态实体树，按 TimeString 的时点取当时有效的实体，
    /// 节点以"代码|名称"显示。确定时 EntityId 为选中实体的代码，EntityTitle 为其名称。
    /// </summary>
    public class EntitySelectFrm : Form
    {
        private readonly int _entityViewId;
        private readonly TreeView _treeView;

        /// <summary>
        /// 时点（版本时间）；不能解析为日期时取当天
        /// </summary>
        public string TimeString { get; set; }

        /// <summary>
        /// 选中实体的代码
        /// </summary>
        public string EntityId { get; private set; }

        /// <summary>
        /// 选中实体的名称
        /// </summary>
        public string EntityTitle { get; private set; }

        public EntitySelectFrm(string entityViewId)
        {
            _entityViewId = Convert.ToInt32(entityViewId);
            Text = "选择实体";
            ClientSize = new Size(360, 420);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            _treeView.NodeMouseDoubleClick += (s, e) => Confirm();
            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            var btnOk = new Button { Text = "确定", Size = new Size(75, 23), Location = new Point(190, 6) };
            var btnCancel = new Button { Text = "取消", Size = new Size(75, 23), Location = new Point(275, 6), DialogResult = DialogResult.Cancel };
            btnOk.Click += (s, e) => Confirm();
            panelButtons.Controls.Add(btnOk);
            panelButtons.Controls.Add(btnCancel);
            Controls.Add(_treeView);
            Controls.Add(panelButtons);
            CancelButton = btnCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            DateTime time;
            StaticEntityTree.Time = DateTime.TryParse(TimeString, out time) ? time : DateTime.Today;
            string entityStr = StaticTreeClass.GetEntityStr(_entityViewId, false);
            _treeView.Nodes.Clear();
            StaticEntityTree.GenerateTree(_treeView, entityStr, DataLinkEnumStyle.TitleCode, false);
            // GenerateTree sizes the tree view to its captions; the tree fills the form instead.
            _treeView.Dock = DockStyle.Fill;
        }

        private void Confirm()
        {
            TreeNode node = _treeView.SelectedNode;
            if (node == null)
            {
                CommonMsgDlg.MsgDlg("请选择实体。");
                return;
            }
            // The caption is "code|title" (DataLinkEnumStyle.TitleCode).
            int split = node.Text.IndexOf('|');
            EntityId = split < 0 ? node.Text : node.Text.Substring(0, split);
            EntityTitle = split < 0 ? node.Text : node.Text.Substring(split + 1);
            DialogResult = DialogResult.OK;
        }
    }
}
