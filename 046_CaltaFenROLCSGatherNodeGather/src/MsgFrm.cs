/*
 * A confirmation dialog that shows a gather summary built from its properties and ends with OK or
 * Cancel. The caller sets CurrentForm, AllFormCount, CurrentEntity, Type and Direction before
 * showing it. The text is copied into the label once, in OnLoad, so changes made after the dialog
 * appears are not shown.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    /// <summary>
    /// 汇总确认对话框：列出汇总单位、范围、方向与表单，确定才汇总。
    /// </summary>
    public class MsgFrm : Form
    {
        /// <summary>选中的表单Id；null 表示全部表单</summary>
        public string[] CurrentForm { get; set; }

        /// <summary>任务的表单总数</summary>
        public int AllFormCount { get; set; }

        /// <summary>汇总单位（树上选中的节点）</summary>
        public string CurrentEntity { get; set; }

        /// <summary>true：直接下级节点；false：所有子结点</summary>
        public bool Type { get; set; }

        /// <summary>true：汇总至集团；false：调整到差额表</summary>
        public bool Direction { get; set; }

        private readonly Label lblMessage;

        public MsgFrm()
        {
            Text = "汇总确认";
            ClientSize = new System.Drawing.Size(340, 170);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            lblMessage = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };
            // Buttons carrying a DialogResult close a modal dialog with that result. AcceptButton
            // and CancelButton below map Enter and Esc to them.
            Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            // With right-to-left flow the first control added sits at the right edge, so Cancel
            // ends up rightmost and OK to its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(lblMessage);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 确认文字，例如："汇总单位：集团\r\n汇总范围：直接下级节点\r\n汇总方向：汇总至集团\r\n汇总表单：全部表单（12张）\r\n\r\n是否开始汇总？"
        /// </summary>
        public string Message
        {
            // The forms line uses AllFormCount only when CurrentForm is null; otherwise it counts
            // the array. For example, three selected ids give "选中的3张表单", and an empty array gives
            // 0.
            get
            {
                // value chosen here: the wording; the range and direction texts are NodeGatherCtrl's radio button captions
                string forms = CurrentForm == null
                    ? string.Format("全部表单（{0}张）", AllFormCount)
                    : string.Format("选中的{0}张表单", CurrentForm.Length);
                return "汇总单位：" + CurrentEntity + "\r\n"
                    + "汇总范围：" + (Type ? "直接下级节点" : "所有子结点") + "\r\n"
                    + "汇总方向：" + (Direction ? "汇总至集团" : "调整到差额表") + "\r\n"
                    + "汇总表单：" + forms + "\r\n\r\n是否开始汇总？";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The label is filled before base.OnLoad raises Load, so the text reflects the
            // property values at the moment the dialog is shown.
            lblMessage.Text = Message;
            base.OnLoad(e);
        }
    }
}
