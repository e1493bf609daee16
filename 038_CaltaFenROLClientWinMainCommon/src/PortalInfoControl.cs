/*
 * Shows a titled list of info items above a "more" label. Data comes either from setting Caption,
 * InfoList and MaxListCount directly, or from a source IPortalInfoCtrl whose values are copied on
 * Load. RefreshInfo rebuilds one PortalInfoItemCtrl per item and forwards each item click through
 * OnItemClicked, with this control as sender. Clicking the label raises OnMoreInfoClicked when it
 * has a subscriber; otherwise the list switches to scrolling and is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Common
{
    public partial class PortalInfoControl : UserControl, IPortalInfoCtrl
    {
        private IPortalInfoCtrl _portalInfo;

        public PortalInfoControl()
        {
            InitializeComponent();
            // -1 marks the visible row count as not yet computed, so the next RefreshInfo computes
            // it.
            _realMaxListCount = -1;
        }

        public PortalInfoControl(IPortalInfoCtrl portalInfoCtrl)
            :this()
        {
            this._portalInfo = portalInfoCtrl;
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return lbCaption.Text; }
            set { lbCaption.Text = value; }
        }

        List<PortalInfoItem> _infoList = new List<PortalInfoItem>();

        /// <summary>
        /// 信息数据列表
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<PortalInfoItem> InfoList
        {
            get
            {
                // Invalidate only repaints, so after editing the returned list, call RefreshInfo
                // to rebuild the item controls.
                this.Invalidate();
                return _infoList;
            }
            set { _infoList = value; }
        }

        private int _realMaxListCount;
        private int _maxListCount;
        /// <summary>
        /// The getter returns the computed row count rather than the value set, and reads -1 until
        /// a refresh runs. Setting it forces a recompute.
        /// </summary>
        public int MaxListCount
        {
            get { return _realMaxListCount; }
            set
            {
                _maxListCount = value;
                _realMaxListCount = -1;
            }
        }

        private Cursor _curCursor = Cursors.Default;
        private void label2_Enter(object sender, EventArgs e)
        {
            _curCursor = this.Cursor;
            this.Cursor = Cursors.Hand;
        }

        private void label2_Leave(object sender, EventArgs e)
        {
            this.Cursor = _curCursor;
        }

        EventHandler _onMoreInfoClicked;
        public event EventHandler OnMoreInfoClicked
        {
            add
            {
                _onMoreInfoClicked+= value;
            }
            remove
            {
                _onMoreInfoClicked -= value;
            }
        }
        
        private void label2_Click(object sender, EventArgs e)
        {
            if (_onMoreInfoClicked != null)
            {
                _onMoreInfoClicked(this,e);
            }
            else
            {
                // AutoScroll doubles as the expanded flag, so only the first click without a
                // subscriber rebuilds the list.
                if (!flowLayoutPanel1.AutoScroll)
                {
                    flowLayoutPanel1.AutoScroll = true;
                    RefreshInfo();
                }
                
            }
        }

        InfoItemClickedHandler _onItemClicked;
        public event InfoItemClickedHandler OnItemClicked
        {
            add
            {
                _onItemClicked+= value;
            }
            remove
            {
                _onItemClicked -= value;
            }
        }
        private void ItemClicked(object sender,PortalInfoItem item)
        {
            if (_onItemClicked != null)
            {
                _onItemClicked(this,item);
            }
        }
        /// <summary>
        /// Stretches each added item to the full control width. RefreshInfo then narrows it to
        /// Width-40 after the Add, so a width of 307 becomes 267.
        /// </summary>
        private void flowLayoutPanel1_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.Width = Width;
        }

        private void RoInfoControl_Load(object sender, EventArgs e)
        {
            if (_portalInfo != null)
            {
                Caption = _portalInfo.Caption;
                // Shares the source's list object rather than copying it.
                _infoList = _portalInfo.InfoList;
                _maxListCount = _portalInfo.MaxListCount;
                RefreshInfo();
            }
        }

        /// <summary>
        /// Computed once per reset, assuming 20-pixel rows and capped by a positive MaxListCount. A
        /// 185-pixel list gives 9 rows, or 5 with MaxListCount 5, while a MaxListCount of zero or
        /// less leaves 9. Later resizes do not recompute it.
        /// </summary>
        private void CalcRealMaxListCount()
        {
            if (_realMaxListCount != -1)
            {
                return;
            }
            _realMaxListCount = flowLayoutPanel1.Height / 20;
            if (_realMaxListCount>_maxListCount && _maxListCount>0)
            {
                _realMaxListCount = _maxListCount;
            }
        }

        public void RefreshInfo()
        {
            CalcRealMaxListCount();
            flowLayoutPanel1.Controls.Clear();
            // Any exception while building is swallowed, leaving the controls added so far.
            try
            {
                int index = 0;
                PortalInfoItemCtrl infoCtrl;
                foreach (var infoItem in _infoList)
                {
                    if (!flowLayoutPanel1.AutoScroll && index >= _realMaxListCount)
                        return;
                    infoCtrl = new PortalInfoItemCtrl(infoItem);
                    infoCtrl.OnItemClicked += ItemClicked;
                    infoCtrl.Dock = DockStyle.None;
                    flowLayoutPanel1.Controls.Add(infoCtrl);
                    infoCtrl.Width = Width-40;
                }
            }
            catch 
            {

            }
        }
    }
}
