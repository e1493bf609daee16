/*
 * A WinForms user control that combines a read-only colored message log, a header strip with a
 * title label and an export button, and a footer with a caption and a progress bar. Callers push
 * lines through AddMsg, which picks a text prefix and color from the MessageType, advances the bar
 * by a step and keeps the newest line in view, while Clear empties the log and rewinds the bar.
 * Most designer-visible properties forward straight to the child controls, but the four message
 * colors live in fields that AddMsg reads on each call. The resize and caption-size handlers
 * recompute child positions from the control's width and the caption's width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;

namespace CaltaFen.ROL.CFS.ProBar
{
    /// <summary>
    /// 信息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 基本信息
        /// </summary>
        None,
        /// <summary>
        /// 正常信息
        /// </summary>
        Message,
        /// <summary>
        /// 警告信息
        /// </summary>
        Warning,
        /// <summary>
        /// 错误信息
        /// </summary>
        Error,
        /// <summary>
        /// 异常信息
        /// </summary>
        Exception,
        /// <summary>
        /// Information: the value UcManualCttNew.SetMsgInfoToForm uses.
        /// </summary>
        Information = 5,
        /// <summary>
        /// Normal: the value CalcRtInfo uses.
        /// </summary>
        Normal = 6,
    }
    /// <summary>
    /// 带信息输出的进度条
    /// </summary>
    public class RoCfsProgressBar : System.Windows.Forms.UserControl
    {
        #region 控件定义
        /// <summary>
        /// 内容容器
        /// </summary>
        public Panel pnlContainer;
        /// <summary>
        /// 进度面板
        /// </summary>
        private Panel pnlProgress;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 进度条
        /// </summary>
        private ProgressBar progressBar;
        /// <summary>
        /// 输出文本框
        /// </summary>
        private RichTextBox richTextBox;
        /// <summary>
        /// 信息
        /// </summary>
        private Label label1;
        /// <summary>
        /// 完成进度
        /// </summary>
        private Label label2;
        /// <summary>
        /// 导出
        /// </summary>
        private Button bt_export;

        #endregion

        #region 私有属性
        /// <summary>
        /// 任务名称
        /// </summary>
        string taskName = "";
        /// <summary>
        /// 正常信息颜色
        /// </summary>
        Color messageColor = Color.Black;
        /// <summary>
        /// 警告信息颜色
        /// </summary>
        Color warningColor = Color.Blue;
        /// <summary>
        /// 错误信息颜色
        /// </summary>
        Color errorColor = Color.Red;
        /// <summary>
        /// 异常信息颜色
        /// </summary>
        Color exceptionColor = Color.Orange;
        #endregion
        /// <summary>
        /// The child controls are created only in InitializeComponent, and nearly every property
        /// and method dereferences them, so it has to run before anything else touches the control.
        /// </summary>
        public RoCfsProgressBar()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Managed children are released only when disposing is true; the base call then
            // disposes the child controls in the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// Layout is suspended while the children are configured so docking is computed once at the
        /// end. The log is added first and the two panels after it; WinForms docks later-added
        /// controls first, so the top and bottom panels claim their strips and the Fill-docked log
        /// takes the space between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.bt_export = new System.Windows.Forms.Button();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.pnlContainer.SuspendLayout();
            this.pnlProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(72, 0);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(103, 20);
            this.progressBar.TabIndex = 0;
            // 
            // richTextBox
            // 
            this.richTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox.Location = new System.Drawing.Point(0, 25);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.ReadOnly = true;
            this.richTextBox.Size = new System.Drawing.Size(175, 155);
            this.richTextBox.TabIndex = 1;
            this.richTextBox.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(1, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "完成进度";
            this.label2.SizeChanged += new System.EventHandler(this.label2_SizeChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 11F);
            this.label1.Location = new System.Drawing.Point(2, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "信息";
            // 
            // bt_export
            // 
            this.bt_export.Location = new System.Drawing.Point(100, 0);
            this.bt_export.Name = "bt_export";
            this.bt_export.Size = new System.Drawing.Size(75, 25);
            this.bt_export.TabIndex = 0;
            this.bt_export.Text = "导出信息";
            this.bt_export.UseVisualStyleBackColor = true;
            this.bt_export.Click += new System.EventHandler(this.bt_export_Click);
            // 
            // pnlContainer
            // 
            this.pnlContainer.Controls.Add(this.label1);
            this.pnlContainer.Controls.Add(this.bt_export);
            this.pnlContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(175, 25);
            this.pnlContainer.TabIndex = 2;
            // 
            // pnlProgress
            // 
            this.pnlProgress.Controls.Add(this.label2);
            this.pnlProgress.Controls.Add(this.progressBar);
            this.pnlProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlProgress.Location = new System.Drawing.Point(0, 180);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(175, 20);
            this.pnlProgress.TabIndex = 2;
            // 
            // RoCfsProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.pnlProgress);
            this.Name = "RoCfsProgressBar";
            this.Size = new System.Drawing.Size(175, 200);
            this.Resize += new System.EventHandler(this.RoCfsProgressBar_Resize);
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.pnlProgress.ResumeLayout(false);
            this.pnlProgress.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion 组件设计器生成的代码

        #region 公共属性
        /// <summary>
        /// 普通信息颜色
        /// </summary>
        [Category("~设置")]
        [Description("设置普通信息的颜色")]
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        [DisplayName("信息")]
        public Color MessageColor
        {
            set 
            {
                // The field is read on every AddMsg call, so a new color affects only messages
                // added afterwards, and lines already in the log keep their color.
                messageColor = value;
            }
            get 
            {
                return messageColor;
            }
        }
        /// <summary>
        /// 获取或设置警告信息颜色
        /// </summary>
        [Category("~设置")]
        [Description("设置警告信息的颜色")]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        [DisplayName("警告")]
        public Color WarningColor
        {
            set
            {
                warningColor = value;
            }
            get
            {
                return warningColor;
            }
        }
        /// <summary>
        /// 获取或设置错误信息颜色
        /// </summary>
        [Category("~设置")]
        [Description("设置错误信息的颜色")]
        [DefaultValue(typeof(System.Drawing.Color), "Red")]
        [DisplayName("错误")]
        public Color ErrorColor
        {
            set
            {
                errorColor = value;
            }
            get
            {
                return errorColor;
            }
        }

        /// <summary>
        /// 获取或设置异常信息颜色
        /// </summary>
        [Category("~设置")]
        [Description("设置异常信息的颜色")]
        [DefaultValue(typeof(System.Drawing.Color), "Orange")]
        [DisplayName("异常")]
        public Color ExceptionColor
        {
            set
            {
                exceptionColor = value;
            }
            get
            {
                return exceptionColor;
            }
        }
        /// <summary>
        /// 获取或设置输出文本框的字体大小
        /// </summary>
        [Category("~设置")]
        [Description("设置输出信息的字体大小")]
        [DefaultValue("宋体, 9pt")]
        [DisplayName("字体大小")]
        public Font FontSize
        {
            set
            {
                // Nothing is stored here; the value goes straight to the output box, so getting
                // the property returns whatever font the box currently has.
                richTextBox.Font = value;
            }
            get
            {
                return richTextBox.Font;
            }
        }
        /// <summary>
        /// 获取或设置导出文本按钮是否可见
        /// </summary>
        [Category("~设置")]
        [Description("设置“导出信息”按钮是否可见")]
        [DisplayName("导出文本")]
        public bool ExportVisible
        {
            set
            {
                bt_export.Visible = value;
            }
            get
            {
                return bt_export.Visible;
            }
        }
        /// <summary>
        /// 获取或设置任务名称
        /// </summary>
        [Category("~设置")]
        [Description("任务的名称，将会在提示信息中使用")]
        [ParenthesizePropertyName(true)]
        [DisplayName("任务名称")]
        public string TaskName
        {
            set
            {
                taskName = value;
            }
            get
            {
                return taskName;
            }
        }
        /// <summary>
        /// 获取或设置进度条最大值
        /// </summary>
        [Category("~设置")]
        [Description("设置进度条的最大值，不能小于最小值，小于最小值按最小值+1处理")]
        [DisplayName("进度条最大值")]
        public int ProgressMax
        {
            set
            {
                // A maximum at or below the minimum is replaced by Minimum + 1, so the range never
                // collapses. For example, with Minimum 0, a value of 0 or -5 gives Maximum 1.
                if (value <= progressBar.Minimum)
                {
                    progressBar.Maximum = progressBar.Minimum + 1;
                    return;
                }
                progressBar.Maximum = value;
            }
            get
            {
                return progressBar.Maximum;
            }
        }
        /// <summary>
        /// 获取或设置进度条最小值
        /// </summary>
        [Category("~设置")]
        [Description("设置进度条的最小值，不能大于最大值，大于最大值按最大值-1处理")]
        [DisplayName("进度条最小值")]
        public int ProgressMin
        {
            set
            {
                // This mirrors ProgressMax: a minimum at or above the maximum becomes Maximum - 1.
                // For example, with Maximum 100, a value of 150 gives Minimum 99.
                if (value >= progressBar.Maximum)
                {
                    progressBar.Minimum = progressBar.Maximum - 1;
                    return;
                }
                progressBar.Minimum = value;
            }
            get
            {
                return progressBar.Minimum;
            }
        }
        /// <summary>
        /// 获取或设置信息
        /// </summary>
        [Category("~设置")]
        [Description("设置上方信息文字内容")]
        [DisplayName("上方文字")]
        public string TitleText
        {
            set
            {
                label1.Text = value;
            }
            get
            {
                return label1.Text;
            }
        }
        /// <summary>
        /// 获取或设置完成进度
        /// </summary>
        [Category("~设置")]
        [Description("设置下方完成进度文字内容")]
        [DisplayName("下方文字")]
        public string ProgressText
        {
            set
            {
                label2.Text = value;
            }
            get
            {
                return label2.Text;
            }
        }
        /// <summary>
        /// 获取或设置按钮内容
        /// </summary>
        [Category("~设置")]
        [Description("设置导出按钮的文字内容")]
        [DisplayName("按钮内容")]
        public string ExportText
        {
            set
            {
                bt_export.Text = value;
            }
            get
            {
                return bt_export.Text;
            }
        }
        /// <summary>
        /// 进度条是否可见
        /// </summary>
        [Category("~设置")]
        [Description("设置进度条可见性")]
        [DisplayName("进度条可见性")]
        public bool ShowProgress
        {
            set
            {
                // The caption and the bar are shown or hidden together, so the footer never shows
                // one without the other.
                progressBar.Visible = value;
                label2.Visible = value;
                if (value)
                {
                    // The log gives up 22 pixels when the bar appears and gets them back when it
                    // hides. Because the value is applied as a relative change, setting the same
                    // value twice shifts the height twice.
                    richTextBox.Height -= 22;
                }
                else
                {
                    richTextBox.Height += 22;
                }
                
            }
            get
            {
                return progressBar.Visible;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 增加提示信息
        /// </summary>
        /// <param name="type">信息类型</param>
        /// <param name="msg">信息内容</param>
        /// <param name="step">进度条增加的步进值</param>
        public void AddMsg(MessageType type, string msg,int step)
        {
            // Despite its name, this variable holds the whole line to append, which is the prefix
            // plus the message.
            string strPrefix = "";
            switch (type)
            {
                case MessageType.Error:
                    strPrefix = "【错误】:" + msg;
                    // The selection color is set before AppendText so the appended line is drawn
                    // in this color. Each case sets its own color together with its own bracketed
                    // tag.
                    richTextBox.SelectionColor = errorColor;
                    break;
                case MessageType.Exception:
                    strPrefix = "【异常】:" + msg;
                    richTextBox.SelectionColor = exceptionColor;
                    break;
                case MessageType.Message:
                    strPrefix = "【信息】:" + msg;
                    richTextBox.SelectionColor = messageColor;
                    break;
                case MessageType.Warning:
                    strPrefix = "【警告】:" + msg;
                    richTextBox.SelectionColor = warningColor;
                    break;
                case MessageType.None:
                    // Lines of type None get no tag and a fixed gray color that none of the color
                    // properties can change.
                    strPrefix =  msg;
                    richTextBox.SelectionColor = Color.Gray;
                    break;
            }

            // The bar moves before the text is appended. If Value + step falls outside
            // Minimum..Maximum, the ProgressBar setter throws ArgumentOutOfRangeException and the
            // message is not logged. A step of 0 logs text without moving the bar.
            progressBar.Value += step;
            richTextBox.AppendText(strPrefix + "\r\n");
            // Refresh forces an immediate repaint, so each line appears even while the caller
            // keeps the UI thread busy with a long task between AddMsg calls.
            richTextBox.Refresh();
            // Scrolling to the caret after the append keeps the newest line visible.
            richTextBox.ScrollToCaret();
        }
        /// <summary>
        /// 清除信息
        /// </summary>
        public void Clear()
        {
            richTextBox.Clear();
            // The bar returns to Minimum rather than 0, because ProgressMin can move the range
            // away from zero.
            progressBar.Value = progressBar.Minimum;
        }
        #endregion

        #region 事件
        private void bt_export_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.SaveFileDialog SaveFile=new SaveFileDialog();
            SaveFile.Filter="文本文档(*.txt)|*.txt";
            SaveFile.Title="保存为文本文档";
            // Nothing is written unless the user confirms with OK; cancelling the dialog leaves no
            // file and shows no message.
            if(SaveFile.ShowDialog()==DialogResult.OK)
            {
                string path=SaveFile.FileName;
                // PlainText writes only the characters, so the per-type colors are lost in the
                // exported file, while the bracketed tags remain.
                richTextBox.SaveFile(path, RichTextBoxStreamType.PlainText);
                // The confirmation appears only after SaveFile returns; if the write throws, the
                // user never sees it.
                MessageBox.Show("文件已保存");
            }
        }
        /// <summary>
        /// 大小发生变化的时刻所有控件参数重设
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoCfsProgressBar_Resize(object sender, EventArgs e)
        {
            // The caption is placed relative to the footer's height, so it stays at the bottom
            // edge of the bar area.
            label2.Location = new Point(0, pnlProgress.Height - 18);
            // The button stays right-aligned within its 75-pixel width. For example, at the
            // default width of 175 it sits at x = 100, which matches the designer layout.
            bt_export.Location = new Point(this.Size.Width - 75, 0);
            // The bar starts where the caption ends and fills the remaining width. With the
            // default 72-pixel caption and a width of 175, that gives x = 72 and a width of 103.
            progressBar.Location = new Point(label2.Width, pnlProgress.Height - 20);
            progressBar.Size = new Size(this.Size.Width - label2.Width,20);
            // The space reserved for the header and footer shrinks from 45 to 30 pixels when the
            // bar is hidden. For example, a 175x200 control with the bar shown gives the log
            // 175x155.
            int intHeight = ShowProgress ? 45:30;
            richTextBox.Size = new Size(this.Size.Width, this.Size.Height - intHeight);
            
        }
        private void label2_SizeChanged(object sender, EventArgs e)
        {
            // The caption is AutoSize, so changing ProgressText resizes it and fires this handler.
            // For example, if the caption grows to 90 pixels at width 175, the bar moves to x = 90
            // and shrinks to 85 pixels wide.
            progressBar.Location = new Point(label2.Width, pnlProgress.Height - 20);
            progressBar.Size = new Size(this.Size.Width - label2.Width,20);
        }
        #endregion
    }
}
