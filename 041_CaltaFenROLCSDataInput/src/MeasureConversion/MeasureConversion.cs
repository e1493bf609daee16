/*
 * Edits an amount-conversion profile held in Condition: divisor, new unit title, rounding or
 * balance manner, fraction digits, balance range and a keep flag. On load it runs the model's Init
 * action, copies Condition into private working fields and shows them in the controls. The
 * selection handlers then update those fields, and the Convert click writes them back to Condition
 * before running the Submit action. If the restore box is ticked, the click runs the Cancel action
 * instead. Condition and AlertMessage are exchanged with the model through the property bindings
 * of providerSource1.
 */
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.CommonControl;
using System;

namespace CaltaFen.ROL.CS.DataInput.MeasureConversion
{
    public partial class MeasureConversion: UIControl
    {
        public MeasureConversion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load reads this right after the Init action without a null check.
        /// </summary>
        public MeasureConvertProfileDefine Condition{get;set;}
        /// <summary>
        /// After Submit, a non-null value is shown to the user as a warning.
        /// </summary>
        public string AlertMessage { get; set; }

        private void MeasureConversion_Load(object sender, EventArgs e)
        {  
            // With these set, Enter triggers Convert and Esc closes through btnCancel, whose
            // DialogResult is Cancel. A ParentForm must exist when the control loads.
            this.ParentForm.AcceptButton = btnConvert;
            this.ParentForm.CancelButton = btnCancel;  
            // 更新模型对象
            this.Action("ModelNConversion.Init");
            #region 将初值赋给临时变量
            // These working copies let the user change the controls freely, because Condition is
            // not touched until Convert succeeds.
            _divisor = Condition.Divisor;
            _fractionDigits = Condition.FractionDigits;
            _unitTitle = Condition.UnitTitle;
            _manner = Condition.Manner;
            _balanceRange = Condition.BalanceRange;
            _keep = Condition.Keep;
            _convertByDivisor = Condition.ConvertByDivisor;
            #endregion

            #region  界面显示
            this.InitValues();
            #endregion
        }
        private void InitValues()
        {
            #region    界面初始化

            // The divisor is rounded to an integer and matched as text, so 1000 selects "1,000"
            // and 250 falls to the custom item with tb1 showing "250". Setting SelectedItem raises
            // cmbDivisor_SelectedIndexChanged, which replaces _divisor with the preset value. For
            // example, 10.4 selects "10" and leaves _divisor at 10.
            switch (Convert.ToInt32(_divisor).ToString())
            {
                case "1": this.cmbDivisor.SelectedItem = "1";
                    break;
                case "10":this.cmbDivisor.SelectedItem = "10";
                    break;
                case "100":this.cmbDivisor.SelectedItem = "100";
                    break;
                case "1000": this.cmbDivisor.SelectedItem = "1,000";
                    break;
                case "10000":this.cmbDivisor.SelectedItem = "10,000";
                    break;
                case "100000000": this.cmbDivisor.SelectedItem = "100,000,000";
                    break;
                default: this.cmbDivisor.SelectedItem = "自定义";
                    this.tb1.Visible = true;
                    this.tb1.Text=_divisor.ToString();
                    break;
            }

            // A title not among the preset items is treated as custom and shown in tb2.
            if (this.cmbTitle.Items.Contains(_unitTitle))
            {
                this.cmbTitle.SelectedItem = _unitTitle;
            }
            else
            {
                this.cmbTitle.SelectedItem = "自定义";
                this.tb2.Visible = true;
                this.tb2.Text= _unitTitle;
            }

            // For any other manner, nothing is selected and _manner keeps the loaded value.
            switch (_manner)
            {
                case AmountConversionInfo.ConversionManner.RoundOff:
                    {
                        cmbManner.SelectedItem = "四舍五入转换";
                        break;
                    }
                case AmountConversionInfo.ConversionManner.Balance:
                    {
                        cmbManner.SelectedItem = "按平衡公式转换";
                        break;
                    }
            }

            // The designer sets no range on these spinners, so the NumericUpDown defaults apply: 0
            // to 100 with no decimal places.
            this.tbFractionDigits.Text = _fractionDigits.ToString() ;
            this.tbBalanceRange.Text = _balanceRange.ToString();
            this.cbKeep.Checked = _keep;

            #endregion
        }


        /// <summary>
        /// A preset item sets _divisor and disables the custom input. The custom item only enables
        /// tb1 and leaves _divisor unchanged until Convert parses tb1. button1_Click treats
        /// lab1.Enabled as the sign of custom mode.
        /// </summary>
        private void cmbDivisor_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cmbDivisor.SelectedItem.ToString())
            {
                case "1": _divisor = 1;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "10": _divisor = 10;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "100": _divisor = 100;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "1,000":
                    _divisor = 1000;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "10,000":
                    _divisor = 10000;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "100,000,000":
                    _divisor = 100000000;
                    lab1.Enabled = false;
                    tb1.Enabled = false;
                    break;
                case "自定义":
                    lab1.Enabled = true;
                    tb1.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Same pattern as the divisor: lab2.Enabled marks custom mode, and in that mode the title
        /// is read from tb2 on Convert.
        /// </summary>
        private void cmbTitle_SelectedIndexChanged(object sender, EventArgs e)
        {    
                switch (cmbTitle.SelectedItem.ToString())
                {
                    case "元":
                         _unitTitle = "元";
                        lab2.Enabled = false;
                        tb2.Enabled = false;
                        break;
                    case "百元":
                        _unitTitle = "百元";
                        lab2.Enabled = false;
                        tb2.Enabled = false;
                        break;
                    case "千元":
                        _unitTitle = "千元";
                        lab2.Enabled = false;
                        tb2.Enabled = false;
                        break;
                    case "万元":
                        _unitTitle = "万元";
                        lab2.Enabled = false;
                        tb2.Enabled = false;
                        break;
                    case "亿元":
                        _unitTitle = "亿元";
                        lab2.Enabled = false;
                        tb2.Enabled = false;
                        break;
                    case "自定义":
                        lab2.Enabled = true;
                        tb2.Enabled = true;
                        break;
                }
        }

        /// <summary>
        /// Lets callers outside the control run the same Cancel action as the restore path of the
        /// Convert button.
        /// </summary>
        public void CancelMeasureConversion()
        {
            this.Action("ModelNConversion.Cancel");
        }
        private void button1_Click(object sender, EventArgs e)
        {
           try
           {
                // DomainName is cleared for the duration of the work and reset in the finally
                // block. This happens on every exit, including early returns and exceptions.
                this.DomainName = null;
                // The restore path runs Cancel and closes with OK without reading any other input.
                if (_isCancel)
                {
                    this.Action("ModelNConversion.Cancel");
                    ParentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }
                // If tb1 does not parse, the user is warned and the dialog stays open with
                // Condition unchanged. For example, "2.5" gives 2.5 and "1.2.3" is rejected.
                if (this.lab1.Enabled)
                {
                    double divisor;
                    if (!double.TryParse(tb1.Text, out divisor))
                    {
                        CommonMsgDlg.WarnDlg("无效的转换参数");
                        return;
                    }
                    _divisor = divisor;
                }

                if (lab2.Enabled)
                {
                    _unitTitle = tb2.Text;
                }

                // Text that is not a number, or that falls outside the range of byte or double,
                // throws here. When that happens, only the finally block runs and Condition is not
                // written.
                _fractionDigits = Convert.ToByte(tbFractionDigits.Text);

                _balanceRange = Convert.ToDouble(tbBalanceRange.Text);
              
                // Condition is written only after every parse above has succeeded.
                // ConvertByDivisor is set to true whatever value was loaded.
                Condition.Divisor = _divisor;
                Condition.UnitTitle = _unitTitle;
                Condition.Manner = _manner;
                Condition.FractionDigits = _fractionDigits ;
                Condition.BalanceRange = _balanceRange ;
                Condition.Keep = _keep;
                Condition.ConvertByDivisor = true;
               
                #region 进行执行操作
                // The dialog closes with OK after Submit even when a warning is shown.
                this.Action("ModelNConversion.Submit");
                if (this.AlertMessage != null)
                {
                    CommonMsgDlg.WarnDlg(this.AlertMessage);
                }
                ParentForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                #endregion
           }
           finally
           {
               this.DomainName = "Converstion"; 
           }
        }

        /// <summary>
        /// Items that are not recognised leave _manner unchanged.
        /// </summary>
        private void cmbManner_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch(cmbManner.SelectedItem.ToString())
            {
                case "四舍五入转换":
                    _manner = AmountConversionInfo.ConversionManner.RoundOff;
                    break;
                case "按平衡公式转换":
                    _manner = AmountConversionInfo.ConversionManner.Balance;
                    break;
                default: break;
            }
        }

        private void cbKeep_CheckedChanged(object sender, EventArgs e)
        {
            this._keep = this.cbKeep.Checked;
        }

        /// <summary>
        /// Ticking the box disables all inputs. Unticking it enables tb1 and tb2 even when no
        /// custom item is selected, but Convert still decides custom mode from lab1 and lab2.
        /// </summary>
        private void chbCancel_CheckedChanged(object sender, EventArgs e)
        {
            _isCancel = chbCancel.Checked;
            if (_isCancel)
            {
                cmbDivisor.Enabled = false;
                cmbTitle.Enabled = false;
                cmbManner.Enabled = false;
                tbFractionDigits.Enabled = false;
                tbBalanceRange.Enabled = false;
                tb1.Enabled = false;
                tb2.Enabled = false;
                cbKeep.Enabled = false;
            }
            else
            {
                cmbDivisor.Enabled = true;
                cmbTitle.Enabled = true;
                cmbManner.Enabled = true;
                tbFractionDigits.Enabled = true;
                tbBalanceRange.Enabled = true;
                tb1.Enabled = true;
                tb2.Enabled = true;
                cbKeep.Enabled = true;
            }
        }

        /// <summary>
        /// Each character must be a digit or '.'. Otherwise the user is warned and tb1 is cleared,
        /// so "1a" or "-5" is rejected. The clear raises this handler again with empty text, and
        /// the first check skips it. Repeated dots pass this check and are left for TryParse on
        /// Convert.
        /// </summary>
        private void tb1_TextChanged(object sender, EventArgs e)
        {
            if (tb1.Text != string.Empty)  
            {
                var s = tb1.Text;
                foreach (char c in s)
                {
                    if ((Convert.ToInt32(Convert.ToChar("0")) > Convert.ToInt32(c)) || (Convert.ToInt32(c) > Convert.ToInt32(Convert.ToChar("9"))))
                    {
                        if (Convert.ToInt32(c) != Convert.ToInt32(Convert.ToChar(".")))
                        {
                            CommonMsgDlg.WarnDlg("无效的转换参数");
                            tb1.Clear();
                        }
                    }
                }
            }
        }
    }
}
