/*
 * Dialog body that collects the options for a financial extraction run. The constructor lays out
 * and wires the controls by hand. The caller fills the scheme list and the two period dictionaries
 * through their setters, and each setter rebuilds its combo box and selects the first entry.
 * Nothing is read from the controls until OK: BtnOkClick copies the choices into the read-only
 * properties, derives the date range when the period is changed, and closes the host, while Cancel
 * closes without touching those properties. The period combos are enabled only while the
 * change-period box is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.CWExtraction
{
    /// <summary>
    /// 公式方案选择: the financial formula scheme to extract by, whether forms with detail data are
    /// included, whether data is overwritten, and, when the period is changed, the start and end
    /// periods to take data from (with their date range). OK closes the host dialog with OK.
    /// </summary>
    public class FormulaScheme : UIControl
    {
        private readonly ComboBox _cboScheme = new ComboBox();
        private readonly CheckBox _chkIncludeUncharged = new CheckBox();
        private readonly CheckBox _chkCoverData = new CheckBox();
        private readonly CheckBox _chkChangePeriod = new CheckBox();
        private readonly ComboBox _cboStartPeriod = new ComboBox();
        private readonly ComboBox _cboEndPeriod = new ComboBox();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();

        public FormulaScheme()
        {
            Label lblScheme = new Label() { Text = "公式方案", Location = new Point(12, 15), AutoSize = true };
            // List-only style, so a scheme can be picked but not typed; the combo shows each
            // scheme's Title.
            _cboScheme.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboScheme.DisplayMember = "Title";
            _cboScheme.SetBounds(90, 12, 230, 20);
            _chkIncludeUncharged.Text = "包括明细数据表不为空的表单";
            _chkIncludeUncharged.SetBounds(12, 42, 300, 20);
            _chkCoverData.Text = "覆盖已有数据";
            _chkCoverData.SetBounds(12, 66, 300, 20);
            _chkChangePeriod.Text = "变更取数会计期";
            _chkChangePeriod.SetBounds(12, 90, 300, 20);
            // Keeps the two period combos enabled exactly while this box is checked.
            _chkChangePeriod.CheckedChanged += delegate { SetPeriodEnabled(); };
            Label lblStart = new Label() { Text = "起始会计期", Location = new Point(12, 119), AutoSize = true };
            _cboStartPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            // Items are Period objects built in FillPeriods, shown by Name and read back by Value.
            _cboStartPeriod.DisplayMember = "Name";
            _cboStartPeriod.SetBounds(90, 116, 230, 20);
            Label lblEnd = new Label() { Text = "终止会计期", Location = new Point(12, 145), AutoSize = true };
            _cboEndPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboEndPeriod.DisplayMember = "Name";
            _cboEndPeriod.SetBounds(90, 142, 230, 20);
            _btnOk.Text = "确定";
            _btnOk.SetBounds(164, 176, 75, 23);
            _btnOk.Click += new EventHandler(BtnOkClick);
            _btnCancel.Text = "取消";
            _btnCancel.SetBounds(245, 176, 75, 23);
            _btnCancel.Click += new EventHandler(BtnCancelClick);

            this.Controls.AddRange(new Control[] { lblScheme, _cboScheme, _chkIncludeUncharged, _chkCoverData,
                _chkChangePeriod, lblStart, _cboStartPeriod, lblEnd, _cboEndPeriod, _btnOk, _btnCancel });
            this.Name = "FormulaScheme";
            this.Size = new Size(334, 210);
            // The box starts unchecked, so both period combos start disabled.
            SetPeriodEnabled();
        }

        /// <summary>
        /// 财务公式方案列表
        /// </summary>
        public List<FormulaSchemeDefine> FormulaSchemeListMember
        {
            get { return _schemes; }
            set
            {
                // The list reference is kept as given; later changes to it do not reach the combo
                // until the setter runs again.
                _schemes = value;
                _cboScheme.Items.Clear();
                // Null leaves the combo empty, so OK then yields a null FormulaSchemeDefine.
                if (value == null)
                {
                    return;
                }
                foreach (FormulaSchemeDefine scheme in value)
                {
                    _cboScheme.Items.Add(scheme);
                }
                if (_cboScheme.Items.Count > 0)
                {
                    _cboScheme.SelectedIndex = 0;
                }
            }
        }
        private List<FormulaSchemeDefine> _schemes;

        /// <summary>
        /// 取数起始会计期集合 (会计期 -> 名称)
        /// </summary>
        public Dictionary<string, string> StartPeriods
        {
            get { return _startPeriods; }
            set { _startPeriods = value; FillPeriods(_cboStartPeriod, value); }
        }
        private Dictionary<string, string> _startPeriods;

        /// <summary>
        /// 取数终止会计期集合 (会计期 -> 名称)
        /// </summary>
        public Dictionary<string, string> EndPeriods
        {
            get { return _endPeriods; }
            set { _endPeriods = value; FillPeriods(_cboEndPeriod, value); }
        }
        private Dictionary<string, string> _endPeriods;

        /// <summary>
        /// 选中的公式方案
        /// </summary>
        public FormulaSchemeDefine FormulaSchemeDefine { get; private set; }

        public bool IsIncludeUncharged { get; private set; }

        public bool IsChangePeriod { get; private set; }

        public bool IsCoverData { get; private set; }

        /// <summary>
        /// 起始会计期（变更会计期时）
        /// </summary>
        public string StartPeriod { get; private set; }

        /// <summary>
        /// 终止会计期（变更会计期时）
        /// </summary>
        public string EndPeriod { get; private set; }

        /// <summary>
        /// 起始会计期的开始日期
        /// </summary>
        public string StartDateTime { get; private set; }

        /// <summary>
        /// 终止会计期的截止日期
        /// </summary>
        public string EndDateTime { get; private set; }

        /// <summary>
        /// Adds one Period per entry in the dictionary's enumeration order, with the key as Value
        /// and the text as Name. It then selects the first entry, so OK has a period without the
        /// user picking one.
        /// </summary>
        private static void FillPeriods(ComboBox combo, Dictionary<string, string> periods)
        {
            combo.Items.Clear();
            if (periods == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> pair in periods)
            {
                combo.Items.Add(new Period() { Value = pair.Key, Name = pair.Value });
            }
            if (combo.Items.Count > 0)
            {
                combo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Called on each toggle of the box and once at construction.
        /// </summary>
        private void SetPeriodEnabled()
        {
            _cboStartPeriod.Enabled = _chkChangePeriod.Checked;
            _cboEndPeriod.Enabled = _chkChangePeriod.Checked;
        }

        /// <summary>
        /// Takes the choices; with a changed period the date range runs from the start period's
        /// first day to the end period's last day.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            // Null when no scheme was loaded.
            FormulaSchemeDefine = _cboScheme.SelectedItem as FormulaSchemeDefine;
            IsIncludeUncharged = _chkIncludeUncharged.Checked;
            IsCoverData = _chkCoverData.Checked;
            IsChangePeriod = _chkChangePeriod.Checked;
            // Cleared first so values from an earlier OK never outlive an unchecked box or an
            // empty combo.
            StartPeriod = EndPeriod = StartDateTime = EndDateTime = null;
            Period start = _cboStartPeriod.SelectedItem as Period;
            Period end = _cboEndPeriod.SelectedItem as Period;
            // With the box checked but either combo empty, IsChangePeriod is true while all four
            // period values stay null.
            if (IsChangePeriod && start != null && end != null)
            {
                StartPeriod = start.Value;
                EndPeriod = end.Value;
                // GetPeriodBeginEndDay returns a "begin,end" pair, and the range takes the start
                // period's begin and the end period's end; periods giving "b1,e1" and "b2,e2"
                // yield b1 to e2.
                StartDateTime = FormulaSchemeControl.GetPeriodBeginEndDay(StartPeriod).Split(',')[0];
                EndDateTime = FormulaSchemeControl.GetPeriodBeginEndDay(EndPeriod).Split(',')[1];
            }
            FormClose(DialogResult.OK);
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // Leaves all result properties as the last OK set them.
            FormClose(DialogResult.Cancel);
        }
    }
}
