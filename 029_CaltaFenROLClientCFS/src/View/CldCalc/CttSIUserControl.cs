/*
 * Provides a user control that shows a contract SI grid beside two non-contract grids (source and
 * destination) and a company tree, with filter controls for classification, entry type, subject
 * and a money range. Every filter change, the search picture box and the non-contract checkbox
 * reload the data by calling tvwCompany_AfterSelect with null arguments, so that method is the
 * single refresh path. Cells in the company and subject columns hold "text|code" strings: the
 * show-text handlers display the part before the bar, and the cell-click handlers read the part
 * after it. Those codes drive cross-filtering between the source and destination grids. The money
 * range is mirrored into the moneys array by the numeric boxes' value handlers, and the Show menu
 * collapses halves of the upper split container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Web.Services.Protocols;
using System.Windows.Forms;

using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.Query.Util;
using CaltaFen.ROL.UI.Controls.TreeCheckCombox;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;

using JQGridViewControl;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Client.Query.Public;
using CaltaFen.ROL.Client.Query;
using System.Threading;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.SearchCondition;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        #region 变量
        public CttQueryArgs QueryArgs { set; get; }
        /// <summary>
        /// 当前grid缓存中合同数据数量
        /// </summary>
        private int currentCttCount = 0;
        /// <summary>
        /// 当前grid缓存中非合同数据数量
        /// </summary>
        private int currentNonCttCount = 0;
        private bool isShowCorpCode;
        /// <summary>
        /// Together with timer2, this gates the filter handlers, which do nothing unless both
        /// timers exist and neither is enabled.
        /// </summary>
        private System.Timers.Timer timer1;
        private System.Timers.Timer timer2;
        private TreeNode preNode;
        private Dictionary<int, Dictionary<string, string>> SegmentAndCompanyDict;
        private static int initSize;
        private Thread threadGetCtt;
        private Thread threadGetNonCtt;
        /// <summary>
        /// 保存选中的公司Code值和公司名
        /// </summary>
        Dictionary<string, string> allCompanies = new Dictionary<string, string>();
        List<CFSRuleGroup> ruleGroups = new List<CFSRuleGroup>();

        #region clear
        /// <summary>
        /// Replaced wholesale by the list kept in comboClassify.Tag whenever the classification
        /// text changes and the Tag is set.
        /// </summary>
        List<string> selectedRules = new List<string>();

        /// <summary>
        /// (string)分类查询条件:所选科目
        /// (Dictionary<string, string>)科目对应的规则组合列表
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> ruleGroupSubjects = new Dictionary<string, Dictionary<string, string>>();
        #endregion

        /// <summary>
        /// 保存科目与其对应的借贷方向和规则分组号 
        /// </summary>
        Dictionary<string,int[]> subjectDirecRuleGroup = new Dictionary<string,int[]>();
        /// <summary>
        /// 设置事假条件中的最小金额和最大金额
        /// </summary>
        decimal[] moneys = new decimal[2];
        /// <summary>
        /// 搜索-->清空状态
        /// </summary>
        bool IsClear = true;
        #region
        /// <summary>
        /// Starts empty and takes the entry-type combo box's text on each selection change.
        /// </summary>
        string cttType = string.Empty;
        #endregion
        /// <summary>
        /// 搜索--->规则分类
        /// </summary>
        List<string> subjects = new List<string>();
        /// <summary>
        /// 与所选择的科目相关的状态信息
        /// </summary>
        Dictionary<string, bool> companyState = new Dictionary<string, bool>();

        #region 定义列编码变量
        /// <summary>
        /// Non-contract grid column indexes, 1-based, with the selection checkbox in column 1 and
        /// row 0 used as the header row. Columns 2 to 4 hold "text|code" values, and the show-text
        /// handler shortens only these columns because it tests for a column above the select
        /// column and below the debit column.
        /// </summary>
        int jqgvNonCttSelectCol = 1;
        int jqgvNonCttSrcCompCol = 2;
        int jqgvNonCttDstCompCol = 3;
        int jqgvNonCttSubjectCodeCol = 4;
        int jqgvNonCttDebitMoneyCol = 5;
        int jqgvNonCttCreditMoneyCol = 6;
        int jqgvNonCttDescCol = 7;
        int jqgvNonCttFlagCol = 8;
        int jqgvNonCttRuleCol = 9;
        /// <summary>
        /// Contract SI grid column indexes, also 1-based from the selection column. Columns 2 to 5
        /// (the debit and credit company and subject) fall between the select and debit-money
        /// columns, so they are the ones displayed without their code suffix.
        /// </summary>
        int jqgvCttSISelectCol = 1;
        int jqgvCttSIDebitCompCol = 2;
        int jqgvCttSIDebitSubjectCol = 3;
        int jqgvCttSICreditCompCol = 4;
        int jqgvCttSICreditSubjectCol = 5;
        int jqgvCttSIDebitMoneyCol = 6;
        int jqgvCttSICreditMoneyCol = 7;
        int jqgvCttSISubMoneyCol = 8;
        int jqgvCttSIDescCol = 9;
        int jqgvCttSICttIdCol = 10;
        int jqgvCttSIRuleIdCol = 11;
        int jqgvCttSIFlagCol = 12;
        #endregion

        object objcetLock1 = new object();
        object objcetLock2 = new object();

        List<CttSubItems> errCttsiList = new List<CttSubItems>();

        #endregion

        #region 控件
        private IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton tsrBtnManual;
        private ToolStripButton tsrDelete;
        private ToolStripButton tsrBtnAddCommon;
        private ToolStripButton tsrBtnInputAdjust;
        private SplitContainer splAreaVertical;
        private TreeView tvwCompany;
        private SplitContainer splUpAreaHorizontal;
        private Panel grpCttSI;
        private SplitContainer splDowmAreaHorizontal;
        private Panel grpSrcNonCtt;
        private Panel grpDstNonCtt;
        private AxJQGridViewControl.AxJQGridView jqgvDstNonCtt;
        private ImageList imageList1;
        private ImageList imageList3;
        private ImageList imageList2;
        private ImageList imageList4;
        private ToolStripButton tsrBtnColSelect;
        private ToolStripButton tsrBtnImport;
        private SaveFileDialog sfileDialog;
        private ImageList imageList5;
        private ToolStripButton tsrBtnMarginAdjust;
        private Panel grpBrowseType;
        private ToolStripDropDownButton tsrBtnShow;
        private ToolStripMenuItem tsrMenuShowAll;
        private ToolStripMenuItem tsrMenuShowCtt;
        private ToolStripMenuItem tsrMenuShowNonCtt;
        private ToolTip toolTip1;
        private Panel panel1;
        private CheckBox chkShowCompCode;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private Label label2;
        private Label label1;
        private CheckBox chkShowNonCtt;
        private ComboTree comboTreeSuject;
        private Label lblSubject;
        private ComboBox comboCttType;
        private Label lblCttType;
        private ComboTree comboClassify;
        private Label lblClassify;
        private ToolStripButton tsrForbid;
        private ToolStripButton tsrAllow;
        private Panel panel3;
        private AxJQGridViewControl.AxJQGridView jqgvCttSI;
        private Panel panel2;
        private Label lblCttSi;
        private Panel panel5;
        private AxJQGridViewControl.AxJQGridView jqgvSrcNonCtt;
        private Panel panel4;
        private Label lblSrcNonCtt;
        private NumericUpDown numEnd;
        private NumericUpDown numBegin;
        #endregion

        #region 从父窗口传来的参数
        /// <summary>
        /// ResetInfo runs before InitializeComponent. The grid, numeric and panel events are hooked
        /// only after the initialization calls, so the controls exist when the handlers are
        /// attached.
        /// </summary>
        public CttSIUserControl()
        {
            ResetInfo();
            InitializeComponent();
            SetButtonsStatus();
            ControlsStateInit();
            CttGridViewInit();
            NotGridViewInit();
            jqgvCttSI.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvCttSI_OnConvertShowText);
            jqgvSrcNonCtt.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvSrcNonCtt_OnConvertShowText);
            jqgvDstNonCtt.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(jqgvDstNonCtt_OnConvertShowText);
            numBegin.TextChanged += new EventHandler(numBegin_TextChanged);
            numEnd.TextChanged += new EventHandler(numEnd_TextChanged);
            panel2.Paint += new PaintEventHandler(panel_Paint);
            panel4.Paint += new PaintEventHandler(panel_Paint);
        }

        /// <summary>
        /// A cleared box is written back as "0", so an empty field reads as zero rather than
        /// staying blank.
        /// </summary>
        void numEnd_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(numEnd.Text))
            {
                numEnd.Text = 0.ToString();
            }
        }
        /// <summary>
        /// Same rule as numEnd: empty text becomes "0".
        /// </summary>
        void numBegin_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(numBegin.Text))
            {
                numBegin.Text = 0.ToString();
            }
        }
        #region 检索条件
        /// <summary>
        /// 选择分类时加载树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboClassify_TextChanged(object sender, EventArgs e)
        {
            // Returns without reloading while either timer is missing or running. A text change in
            // that state is ignored, not queued.
            if ((timer1 == null) || (timer2 == null) || timer1.Enabled || timer2.Enabled)
            {
                return;
            }
            // A null Tag keeps the previously selected rules, so the reload uses the last known
            // selection.
            if (comboClassify.Tag != null)
            {
                selectedRules = (List<string>)comboClassify.Tag;
            }
            // Reloads with the new rule selection, passing null sender and args.
            tvwCompany_AfterSelect(null, null);
        }
        /// <summary>
        /// 借贷方分录类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboCttType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same timer gate as the other filter handlers.
            if ((timer1 == null) || (timer2 == null) || timer1.Enabled || timer2.Enabled)
            {
                return;
            }
            // The combo box's display text, not its index, is what is stored as the entry-type
            // filter.
            cttType = comboCttType.Text;
            tvwCompany_AfterSelect(null, null);
        }

        /// <summary>
        /// 科目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboTreeSuject_TextChanged(object sender, EventArgs e)
        {
            if ((timer1 == null) || (timer2 == null) || timer1.Enabled || timer2.Enabled)
            {
                return;
            }
            // As with the classification, the subject list is only replaced when the combo tree
            // carries a Tag.
            if (comboTreeSuject.Tag != null)
            {
                subjects = (List<string>)comboTreeSuject.Tag;
            }
            tvwCompany_AfterSelect(null, null);
        }
        #endregion
        #region 显示
        /// <summary>
        /// 绘制工具条下分割线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStrip_Paint(object sender, PaintEventArgs e)
        {
            // Draws only when the strip uses the System renderer. In other render modes the strip
            // keeps its default painting.
            if ((sender as ToolStrip).RenderMode == ToolStripRenderMode.System)
            {
                // The clip is widened to two pixels beyond the strip height to match the rectangle
                // below, so the clip region does not cut the outline short.
                Rectangle clipRectangle = new Rectangle(0, 0, toolStrip.Width, toolStrip.Height + 2);
                e.Graphics.SetClip(clipRectangle);
                // An OLE colour with equal red, green and blue bytes, giving a light grey line.
                Pen pen = new Pen(ColorTranslator.FromOle(0xCFCFCF));
                // Width minus one keeps the right edge of the outline inside the strip, since
                // DrawRectangle covers width plus one pixel.
                Rectangle rectangle = new Rectangle(0, 0, toolStrip.Width - 1, toolStrip.Height + 2);
                e.Graphics.DrawRectangle(pen, rectangle);
            }
        }

        /// <summary>
        /// 显示-->全部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrMenuShowAll_Click(object sender, EventArgs e)
        {
            // Panel1 holds the contract SI section and Panel2 the non-contract section. Showing
            // all expands both.
            splUpAreaHorizontal.Panel1Collapsed = false;
            splUpAreaHorizontal.Panel2Collapsed = false;
            // Setting Checked raises the CheckedChanged handler, which unchecks the other two menu
            // items.
            tsrMenuShowAll.Checked = true;
        }
        /// <summary>
        /// 显示-->合同SI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrMenuShowCtt_Click(object sender, EventArgs e)
        {
            splUpAreaHorizontal.Panel1Collapsed = false;
            // Collapsing Panel2 leaves only the contract SI section visible.
            splUpAreaHorizontal.Panel2Collapsed = true;
            tsrMenuShowCtt.Checked = true;
        }

        /// <summary>
        /// 显示-->未抵消的内部往来
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrMenuShowNonCtt_Click(object sender, EventArgs e)
        {
            // Collapsing Panel1 leaves only the non-contract grids visible.
            splUpAreaHorizontal.Panel1Collapsed = true;
            splUpAreaHorizontal.Panel2Collapsed = false;
            tsrMenuShowNonCtt.Checked = true;
        }

        /// <summary>
        /// Keeps the three Show items mutually exclusive. Unchecking the others re-enters their
        /// handlers, but those do nothing because their item is then unchecked.
        /// </summary>
        private void tsrMenuShowAll_CheckedChanged(object sender, EventArgs e)
        {
            if (tsrMenuShowAll.Checked)
            {
                tsrMenuShowCtt.CheckState = CheckState.Unchecked;
                tsrMenuShowNonCtt.CheckState = CheckState.Unchecked;
            }
        }

        private void tsrMenuShowCtt_CheckedChanged(object sender, EventArgs e)
        {
            if (tsrMenuShowCtt.Checked)
            {
                tsrMenuShowNonCtt.CheckState = CheckState.Unchecked;
                tsrMenuShowAll.CheckState = CheckState.Unchecked;
            }
        }

        private void tsrMenuShowNonCtt_CheckedChanged(object sender, EventArgs e)
        {
            if (tsrMenuShowNonCtt.Checked)
            {
                tsrMenuShowCtt.CheckState = CheckState.Unchecked;
                tsrMenuShowAll.CheckState = CheckState.Unchecked;
            }
        }

        #region 显示全部
        /// <summary>
        /// Applies to data rows only (row 0 is the header) and to the text columns between the
        /// select and debit columns. For example, a cell holding "North|C01" shows "North", while
        /// the stored data keeps the code.
        /// </summary>
        void jqgvDstNonCtt_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data) && e.col < jqgvNonCttDebitMoneyCol && e.col > jqgvNonCttSelectCol && e.row > 0)
            {
                e.show = e.data.Split('|')[0];
            }
        }

        /// <summary>
        /// Same display rule as the destination grid, using the same non-contract column indexes.
        /// </summary>
        void jqgvSrcNonCtt_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data) && e.col < jqgvNonCttDebitMoneyCol && e.col > jqgvNonCttSelectCol && e.row > 0)
            {
                e.show = e.data.Split('|')[0];
            }
        }

        /// <summary>
        /// For the contract grid the range is columns 2 to 5, the debit and credit company and
        /// subject columns.
        /// </summary>
        void jqgvCttSI_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data) && e.col < jqgvCttSIDebitMoneyCol && e.col > jqgvCttSISelectCol && e.row > 0)
            {
                e.show = e.data.Split('|')[0];
            }
        }
        #endregion
        #endregion
        #region 单独搜索
        /// <summary>
        /// 检索--鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            pictureBox1.Image = imageList3.Images[4];

            // The sender is passed as the window the tooltip attaches to.
            toolTip1.Show("检索", (IWin32Window)sender);
        }
        /// <summary>
        /// 检索--鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            // Restores the normal image at index 3, replacing the hover image at index 4.
            pictureBox1.Image = imageList3.Images[3];
        }
        /// <summary>
        /// 检索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Focusing the picture box moves focus off the numeric boxes, so any pending edit
            // there is committed first.
            pictureBox1.Focus();

            //设置选择发生时的调整
            if (moneys[0] > moneys[1])
            {
                decimal temp = numBegin.Value;
                numBegin.Value = numEnd.Value;
                numEnd.Value = temp;
            }
            tvwCompany_AfterSelect(null, null);
        }

        private void numBegin_ValueChanged(object sender, EventArgs e)
        {
            // Both bounds are re-read on each change, so moneys always reflects both boxes as they
            // were after the latest change.
            moneys[0] = numBegin.Value;
            moneys[1] = numEnd.Value;
        }

        private void numEnd_ValueChanged(object sender, EventArgs e)
        {
            moneys[0] = numBegin.Value;
            moneys[1] = numEnd.Value;
        }

        /// <summary>
        /// Toggling the non-contract option reloads through the same refresh path as the filters.
        /// </summary>
        private void chkShowNonCtt_CheckedChanged(object sender, EventArgs e)
        {
            tvwCompany_AfterSelect(null, null);
        }
        #endregion

        #region 规则表操作
        /// <summary>
        /// Acts only on a data row in the source-company column whose cell type is ctStringL and
        /// whose data is not null. It then passes the value of the flag column in that row to
        /// ModifyBaseInfo.
        /// </summary>
        private void jqgvSrcNonCtt_OnDblClick(object sender, EventArgs e)
        {
            try
            {
                if (jqgvSrcNonCtt.CurCol == jqgvNonCttSrcCompCol && jqgvSrcNonCtt.CurRow > 0 && jqgvSrcNonCtt.GridData.GetCell(jqgvSrcNonCtt.CurCol, jqgvSrcNonCtt.CurRow).DataType.Equals(TxCellDataType.ctStringL))
                {
                     if ((string)jqgvSrcNonCtt.GridData.get_CellData(jqgvSrcNonCtt.CurCol, jqgvSrcNonCtt.CurRow) == null)
                    {
                        return;
                    }
                     string deliverCode = jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, jqgvSrcNonCtt.CurRow);
                     ModifyBaseInfo(deliverCode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Mirrors the source grid handler and tests the same source-company column index against
        /// this grid's current cell.
        /// </summary>
        private void jqgvDstNonCtt_OnDblClick(object sender, EventArgs e)
        {
            try
            {
                if (jqgvDstNonCtt.CurCol == jqgvNonCttSrcCompCol && jqgvDstNonCtt.CurRow > 0 && jqgvDstNonCtt.GridData.GetCell(jqgvDstNonCtt.CurCol, jqgvDstNonCtt.CurRow).DataType.Equals(TxCellDataType.ctStringL))
                {
                     if ((string)jqgvDstNonCtt.GridData.get_CellData(jqgvDstNonCtt.CurCol, jqgvDstNonCtt.CurRow) == null)
                    {
                        return;
                    }
                     string deliverCode = jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttFlagCol, jqgvDstNonCtt.CurRow);
                     ModifyBaseInfo(deliverCode);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Holds whichever of the three grids last received a cell click. It is set before any
        /// other test, so it changes even when the click does nothing else.
        /// </summary>
        AxJQGridViewControl.AxJQGridView tempGrid;
        /// <summary>
        /// 非合同行单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void jqgvSrcNonCtt_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            if (tempGrid != jqgvSrcNonCtt)
            {
                tempGrid = jqgvSrcNonCtt;
            }
            //查询过滤
            if (e.colNum == jqgvNonCttDstCompCol && e.rowNum > 0 && tvwCompany.SelectedNode.Level != 0)
            {
                if (jqgvSrcNonCtt.GridData.get_CellData(e.colNum, e.rowNum) == null)
                {
                    return;
                }
                // Takes the code after the bar. For a cell holding "North|C01", index 1 gives
                // "C01".
                string firstCompanyCode = jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttSrcCompCol, e.rowNum).Split('|')[1];
                string secondCompanyCode = jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttDstCompCol, e.rowNum).Split('|')[1];
                string subjectCode = jqgvSrcNonCtt.GridData.get_CellData(jqgvNonCttSubjectCodeCol, e.rowNum).Split('|')[1];
                List<string> filters = GetFilterNonCttInfo(firstCompanyCode, secondCompanyCode, subjectCode);
                FilterNonCttClick(filters, jqgvDstNonCtt);
            }
            else if (e.colNum == jqgvNonCttSelectCol && e.rowNum == 0 && jqgvSrcNonCtt.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell() != null)            //实现未抵消的内部往来全选
            {
                if (jqgvSrcNonCtt.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell().state == TControlCellStatus.ccStateChecked)
                {
                    SetIsAllSelected(jqgvSrcNonCtt, false);
                }
                else
                {
                    SetIsAllSelected(jqgvSrcNonCtt, true);
                }
            }
        }


        /// <summary>
        /// Mirror of the source-grid click handler, but this one filters the source grid and has no
        /// tree-level condition.
        /// </summary>
        private void jqgvDstNonCtt_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            if (tempGrid != jqgvDstNonCtt)
            {
                tempGrid = jqgvDstNonCtt;
            }
            //查询过滤
            if (e.colNum == jqgvNonCttDstCompCol && e.rowNum > 0)
            {
                if (jqgvDstNonCtt.GridData.get_CellData(e.colNum, e.rowNum) == null)
                {
                    return;
                }
                string firstCompanyCode = jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttSrcCompCol, e.rowNum).Split('|')[1];
                string secondCompanyCode = jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttDstCompCol, e.rowNum).Split('|')[1];
                string subjectCode = jqgvDstNonCtt.GridData.get_CellData(jqgvNonCttSubjectCodeCol, e.rowNum).Split('|')[1];
                List<string> filters = GetFilterNonCttInfo(firstCompanyCode, secondCompanyCode, subjectCode);
                FilterNonCttClick(filters, jqgvSrcNonCtt);
            }
            else if (e.colNum == jqgvNonCttSelectCol && e.rowNum == 0 && jqgvDstNonCtt.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell() != null)            //实现未抵消的内部往来全选
            {
                if (jqgvDstNonCtt.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell().state == TControlCellStatus.ccStateChecked)
                {
                    SetIsAllSelected(jqgvDstNonCtt, false);
                }
                else
                {
                    SetIsAllSelected(jqgvDstNonCtt, true);
                }
            }
        }

        /// <summary>
        /// The contract grid has no cross-filtering. A click only updates tempGrid and handles the
        /// header select-all toggle.
        /// </summary>
        private void jqgvCttSI_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            if (tempGrid != jqgvCttSI)
            {
                tempGrid = jqgvCttSI;
            }
            if (e.colNum == jqgvCttSISelectCol && e.rowNum == 0 && jqgvCttSI.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell() != null)            //实现合同SI全选
            {
                if (jqgvCttSI.GridData.GetCell(e.colNum, e.rowNum).ConvertToControlCell().state == TControlCellStatus.ccStateChecked)
                {
                    SetIsAllSelected(jqgvCttSI, false);
                }
                else
                {
                    SetIsAllSelected(jqgvCttSI, true);
                }
            }
        }
        #endregion
        #endregion
    }
}
