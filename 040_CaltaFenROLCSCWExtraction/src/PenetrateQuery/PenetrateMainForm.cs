/*
 * Builds a query panel, a voucher view and a button strip on Load and places them in the
 * designer's nested split containers. Url set before showing is handed to the voucher view, and
 * AllowOpenNewWindow reads true and ignores writes until that view exists.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    public partial class PenetrateMainForm : Form
    {
        PenetrateBase _pf;
        VoucherForm _vf;
        ButtonForm _btnf;
        public PenetrateMainForm()
        {
            InitializeComponent();
        }
        #region 属性
        private string _url;
        /// <summary>
        /// 穿透查询的URL
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        /// <summary>
        /// 是否允许打开新窗口
        /// </summary>
        public bool AllowOpenNewWindow
        {
            get
            {
                // Before Load creates the voucher view, this reports true.
                if (_vf == null) return true;
                return _vf.AllowOpenNewWindow;
            }
            set
            {
                // Writes made before Load are dropped, not stored, so set this after the form has
                // loaded.
                if (_vf != null)
                    _vf.AllowOpenNewWindow = value;
            }
        }
        #endregion

        private void PenetrateMainForm_Load(object sender, EventArgs e)
        {
            //穿透查询区
            if (_pf == null)
            {
                _pf = new PenetrateBase();
                _pf.Dock = DockStyle.Fill;
            }
            //凭证
            if (_vf == null)
            {
                _vf = new VoucherForm();
                _vf.Dock = DockStyle.Fill;
            }
            //按钮
            if (_btnf == null)
            {
                _btnf = new ButtonForm();
                _btnf.Dock = DockStyle.Fill;
            }

            // A null Url is not equal to string.Empty, so null is passed on; only an empty string
            // is skipped.
            if (this.Url != string.Empty)
                _vf.Url = this.Url;

            splitConTop.Panel1.Controls.Add(_pf);
            splitConTop.Panel2.Controls.Add(_vf);
            splitConMain.Panel2.Controls.Add(_btnf);

            // Keeps the button strip at its designer height.
            splitConMain.IsSplitterFixed = true;
            splitConTop.Panel1.AutoScroll = true;
            splitConTop.Panel2.AutoScroll = true;
        }
    }
}
