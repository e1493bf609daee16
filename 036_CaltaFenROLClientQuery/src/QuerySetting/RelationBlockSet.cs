/*
 * Lets the user pick which dimension (non-indicator) drags of the related block take part in the
 * relation. For a conditional relation, the user also picks which indicator items of the current
 * block take part. OnLoad fills two checked lists from RelationBlock and CurrentBlockItem,
 * pre-ticking entries already in CurrentBlockItem.RelationOptions. It also keeps the parallel
 * lists drags and fields so each checked index maps back to its id. On OK the ticked indices are
 * turned into ids and written over RelationOptions; both block properties must be set before the
 * form is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Common;

namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    /// <summary>
    /// 关联维度设置：勾选关联块中参与关联的维度；条件关联时再勾选本块中触发关联的指标。
    /// 确定后写入CurrentBlockItem.RelationOptions。
    /// </summary>
    public class RelationBlockSet : Form
    {
        private readonly CheckedListBox listDrags = new CheckedListBox();
        private readonly CheckedListBox listFields = new CheckedListBox();
        /// <summary>
        /// drags[i] and fields[i] match the i-th entries of listDrags and listFields, because each
        /// pair is filled in the same step.
        /// </summary>
        private readonly List<QueryDragDefine> drags = new List<QueryDragDefine>();
        private readonly List<QuerySelectItem> fields = new List<QuerySelectItem>();

        /// <summary>
        /// 正在设置的查询块（调用方传入副本）
        /// </summary>
        public QueryBlockItem CurrentBlockItem { get; set; }

        /// <summary>
        /// 被关联的查询块
        /// </summary>
        public QueryBlockItem RelationBlock { get; set; }

        /// <summary>
        /// true为完全关联（不选指标），false为条件关联
        /// </summary>
        public bool IsAllRelation { get; set; }

        public RelationBlockSet()
        {
            listDrags.CheckOnClick = true;
            listDrags.Dock = DockStyle.Fill;
            listFields.CheckOnClick = true;
            listFields.Dock = DockStyle.Fill;
            GroupBox groupDrags = new GroupBox { Text = "关联维度", Dock = DockStyle.Fill };
            groupDrags.Controls.Add(listDrags);
            GroupBox groupFields = new GroupBox { Text = "关联指标", Dock = DockStyle.Bottom, Height = 130, Name = "groupFields" };
            groupFields.Controls.Add(listFields);

            Button buttonOK = new Button { Text = "确定", DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            buttonOK.Click += buttonOK_Click;
            FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);

            this.Controls.Add(groupDrags);
            this.Controls.Add(groupFields);
            this.Controls.Add(panelButtons);
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.Text = "关联维度设置";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Size = new System.Drawing.Size(340, 380);
        }

        /// <summary>
        /// Field, GridFieldRow and GridFieldCol count as indicator drags; every other drag type is
        /// treated as a dimension.
        /// </summary>
        private static bool IsFieldDrag(QueryDragDefine drag)
        {
            return drag.DragType == QueryDragType.Field || drag.DragType == QueryDragType.GridFieldRow || drag.DragType == QueryDragType.GridFieldCol;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RelationOptions options = CurrentBlockItem.RelationOptions;
            // A null QueryDrags is treated as empty, and only dimension drags of the related block
            // are offered.
            foreach (QueryDragDefine drag in RelationBlock.QueryDrags ?? new QueryDragDefine[0])
            {
                if (!IsFieldDrag(drag))
                {
                    drags.Add(drag);
                    listDrags.Items.Add(drag.Title, options.Drags != null && options.Drags.Contains(drag.Id));
                }
            }
            foreach (QueryDragDefine drag in CurrentBlockItem.QueryDrags ?? new QueryDragDefine[0])
            {
                if (IsFieldDrag(drag) && drag.SelectItems != null)
                {
                    foreach (QuerySelectItem item in drag.SelectItems)
                    {
                        fields.Add(item);
                        // Pre-ticking uses ContainField on the existing options, so reopening the
                        // dialog shows the last stored choice.
                        listFields.Items.Add(item.Title, options.ContainField(item.ID));
                    }
                }
            }
            // 完全关联不按指标区分，不显示指标选择
            this.Controls["groupFields"].Visible = !IsAllRelation;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            RelationOptions options = CurrentBlockItem.RelationOptions;
            // Checked indices are mapped through the parallel list. For example, ticking the 1st
            // and 3rd dimensions writes {drags[0].Id, drags[2].Id}.
            options.Drags = listDrags.CheckedIndices.Cast<int>().Select(i => drags[i].Id).ToArray();
            // A full relation always stores an empty field list, even if items were ticked while
            // the group was hidden.
            options.FieldItemIds = IsAllRelation ? new int[] { } : listFields.CheckedIndices.Cast<int>().Select(i => fields[i].ID).ToArray();
        }
    }
}
