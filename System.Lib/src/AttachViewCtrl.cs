/*
 * Wraps a details-view ListView that fills the control and has four fixed columns. Its selection
 * changes are re-raised as ListViewSelectedChanged, with this control as the sender. Callers add
 * rows through ListViewItems and fill the empty SmallImageList themselves.
 */
using System;
using System.Windows.Forms;

namespace System.Lib
{
    /// <summary>
    /// 附件列表控件：一个详细视图的 ListView，每行一个附件，列为文件名、修改时间、描述、类型。
    /// 行的图标按 ImageIndex 取自 SmallImageList（0 txt、1 doc、2 xls、3 ppt、4 图片、5 其他、6 rar），
    /// 由使用者填入。选中行变化时发出 ListViewSelectedChanged。
    /// </summary>
    public class AttachViewCtrl : UserControl
    {
        /// <summary>
        /// 附件列表
        /// </summary>
        public ListView listView;

        /// <summary>
        /// 选中的行变化
        /// </summary>
        public event EventHandler ListViewSelectedChanged;

        public AttachViewCtrl()
        {
            listView = new ListView();
            listView.Dock = DockStyle.Fill;
            listView.View = View.Details;
            listView.FullRowSelect = true;
            // With HideSelection off, the selected row stays highlighted after focus leaves the
            // list.
            listView.HideSelection = false;
            listView.SmallImageList = new ImageList();
            listView.Columns.Add("文件名", 200);
            listView.Columns.Add("修改时间", 140);
            listView.Columns.Add("描述", 200);
            listView.Columns.Add("类型", 60);
            // The null check lets the selection change when no one has subscribed; the sender
            // passed on is this control, not the inner ListView.
            listView.SelectedIndexChanged += (sender, e) =>
            {
                if (ListViewSelectedChanged != null)
                {
                    ListViewSelectedChanged(this, e);
                }
            };
            Controls.Add(listView);
            Name = "AttachViewCtrl";
        }

        /// <summary>
        /// 列表的行
        /// </summary>
        public ListView.ListViewItemCollection ListViewItems
        {
            get { return listView.Items; }
        }
    }
}
