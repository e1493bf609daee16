/*
 * Shows a dialog that lists pending workflow to-do items and reports which one the user picks.
 * Assigning ModelTaskTodo fills the single-column ListView, storing each WorkFlowToDoItem in its
 * row's Tag, selecting the first row and sizing the column to the text. A double-click or the
 * Enter key runs EnsureSelected, which copies the chosen item into the public properties and sets
 * DialogResult to OK. Callers read TaskId, Period, Entity, AreaCode, ViewId and OriginalWork after
 * the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.ToDo;
using CaltaFen.ROL.CS.DataUpload;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.Client.WinMain.Scheme
{
    /// <summary>
    /// 启动时候的待办提示界面
    /// </summary>
    public sealed class TodoPanel: UIForm
    {
        /// <summary>
        /// Backing field; assigning through the ModelTaskTodo property also rebuilds the list.
        /// </summary>
        private ModelTaskTodo _modelTaskTodo;

        /// <summary>
        /// 选中待办的报表任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 选中待办的报表时间
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 选中待办的报表单位
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// 选中待办的报表区域
        /// </summary>
        public string AreaCode { get; set; }
        /// <summary>
        /// 待办视图Id
        /// </summary>
        public int ViewId
        {
            get;
            set;
        }
        /// <summary>
        /// 原生待办信息，例：xxx;xxx;xxx;xxx;xxx
        /// </summary>
        public string OriginalWork { get; set; }

        /// <summary>
        /// The setter calls GetTodoItems on the new value at once, so the value must not be null,
        /// and each assignment replaces every row in the list.
        /// </summary>
        public ModelTaskTodo ModelTaskTodo
        {
            get
            {
                return _modelTaskTodo;
            }
            set
            {
                _modelTaskTodo = value;
                FillNumeratorList(this.ModelTaskTodo .GetTodoItems());
            }
        }

        public TodoPanel()
        {
            InitializeComponent();

            this.Tag = "CsDataInputPlugin";
        }

        #region 设置单位信息

        /// <summary>
        /// 填充单位列表
        /// </summary>
        /// <param name="todoItems"></param>
        private void FillNumeratorList(List<IToDoItem> todoItems)
        {
            // Clearing first means that assigning a model again does not leave duplicate rows; a
            // null item list leaves the view empty.
            lstTodo.Items.Clear();

            if (todoItems == null) return;

            foreach (IToDoItem item in todoItems)
            {
                ListViewItem lstNum = new ListViewItem {Text = item.Information.Trim()};
                // The cast requires every item to be a WorkFlowToDoItem; any other IToDoItem
                // throws InvalidCastException here.
                var tempNum = (WorkFlowToDoItem)item;

                // EnsureSelected reads this Tag back, which is how a row maps to its work item.
                lstNum.Tag = tempNum;

                lstTodo.Items.Add(lstNum);
                // Keeps the view scrolled to the first row while rows are added.
                lstTodo.EnsureVisible(0);
                
            }
            // Preselecting the first row lets Enter accept it without a click.
            if (lstTodo.Items.Count > 0) lstTodo.Items[0].Selected = true;

            // Runs after all rows are added so the measured widths include every item's text.
            AutoResizeColumnWidth(lstTodo);

            // The header is hidden only after resizing, because the resize starts from the header
            // width.
            lstTodo.HeaderStyle = ColumnHeaderStyle.None;
        }

        /// <summary>
        /// 设置列表的自动宽度
        /// </summary>
        /// <param name="lv"></param>
        private void AutoResizeColumnWidth(ListView lv)
        {
            //列的宽
            int width;
            //列头宽
            int headerWidth;
            // Each column starts at its header width and grows to the widest measured cell text,
            // then 20 is subtracted. For example, a header of 60 and a widest text of 150 give
            // 130, and with no rows the width becomes 40.
            int columnsCount = lv.Columns.Count;
            int tmpMax;
            Graphics g = lv.CreateGraphics();
            Font drawFont = lv.Font;
            ListView.ListViewItemCollection lviCol = lv.Items;
            //取列头信息
            lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            //把列头宽给headerWidth
            for (int i = 0; i < columnsCount; i++)
            {
                headerWidth = lv.Columns[i].Width;
                width = headerWidth;
                //根据列字符的宽度 搜索更大一返回给width
                foreach (ListViewItem lvi in lviCol)
                {
                    // SubItems[i] must exist for every row; FillNumeratorList adds only column 0
                    // text, which matches the single designer column.
                    string itemText = lvi.SubItems[i].Text;
                    tmpMax = (int)g.MeasureString(itemText, drawFont).Width;
                    if (tmpMax > width)
                        width = tmpMax;
                }
                //抠去了滚动条的宽度20
                lv.Columns[i].Width = width - 20;
            }

        }

        #endregion

        private void LstTodoItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {

        }

        private void LstTodoMouseDoubleClick(object sender, MouseEventArgs e)
        {
            EnsureSelected();
        }


        /// <summary>
        /// Does nothing when no row is selected. Otherwise it fills the properties from the row's
        /// Tag and closes the dialog with OK.
        /// </summary>
        private void EnsureSelected()
        {
            if (lstTodo.SelectedItems.Count > 0)
            {
                if (lstTodo.SelectedItems.Count == 0) return;
                var item = lstTodo.SelectedItems[0];

                if (item == null) return;

                WorkFlowToDoItem obj = (WorkFlowToDoItem)item.Tag;

                // Nine semicolon-separated fields in a fixed order: task, period, area, unit, a
                // constant 0, workflow name, version, node name, view id. Consumers split on that
                // order.
                OriginalWork = String.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8}", obj.TaskId, obj.Period, obj.DataAreaCode, obj.Unit, 0, obj.WorkflowName, obj.Version, obj.NodeName,obj.ViewId);
                Period = obj.Period;
                TaskId = obj.TaskId;
                Entity = obj.Unit;
                AreaCode = obj.DataAreaCode;
                ViewId = obj.ViewId;

                // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to
                // the caller.
                DialogResult = DialogResult.OK;
            }
        }

        #region 代码生成的

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lstTodo = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // lstTodo
            //
            this.lstTodo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnHeader1 });
            this.lstTodo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstTodo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lstTodo.Location = new System.Drawing.Point(0, 0);
            this.lstTodo.Name = "lstTodo";
            this.lstTodo.Size = new System.Drawing.Size(511, 316);
            this.lstTodo.TabIndex = 1;
            this.lstTodo.UseCompatibleStateImageBehavior = false;
            this.lstTodo.View = System.Windows.Forms.View.Details;
            this.lstTodo.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LstTodoMouseDoubleClick);
            this.lstTodo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstTodo_KeyDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(511, 316);
            this.Controls.Add(this.lstTodo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            //
            //Models
            //
            this.Models.Add(new CaltaFen.ROL.UI.Window.Core.ModelDefine() { IsPostBack = false, ModelType = "ModelTTodoPanel", Name = "ModelNTodoPanel", Provider = null, ProviderType = "UI.CS.TodoPanel.Provider", References = null, State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Info });
            this.Name = "TodoPanel";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "待办事项";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ListView lstTodo;
        private ColumnHeader columnHeader1;

        #endregion

        /// <summary>
        /// Enter gives the same result as a double-click on the selected row.
        /// </summary>
        private void lstTodo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                EnsureSelected();
            }
        }
    }
}
