/*
 * Shows one info item as a single-line link with a leading dot, clipped with an ellipsis, and with
 * the full text as its tooltip. Clicking the link raises OnItemClicked with this control and the
 * item it was built for. A null item gives an empty link instead of an exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Common
{
    /// <summary>
    /// 信息列表中一条信息的显示控件：一行链接文本，点击时报告所代表的信息。
    /// </summary>
    public class PortalInfoItemCtrl : UserControl
    {
        private readonly PortalInfoItem _item;
        private readonly LinkLabel _lnkText;
        private readonly ToolTip _toolTip;

        public PortalInfoItemCtrl(PortalInfoItem item)
        {
            _item = item;
            Height = 20;
            Margin = new Padding(0);
            _lnkText = new LinkLabel
            {
                Dock = DockStyle.Fill,
                AutoEllipsis = true,
                TextAlign = ContentAlignment.MiddleLeft,
                LinkBehavior = LinkBehavior.HoverUnderline,
                Text = "· " + (item == null ? string.Empty : item.Text)
            };
            _lnkText.LinkClicked += LnkText_LinkClicked;
            _toolTip = new ToolTip();
            _toolTip.SetToolTip(_lnkText, item == null ? string.Empty : item.Text);
            Controls.Add(_lnkText);
        }

        /// <summary>
        /// Backing delegate for the explicit event accessors; it is null while nothing is
        /// subscribed.
        /// </summary>
        InfoItemClickedHandler _onItemClicked;

        /// <summary>
        /// 点击信息时发生
        /// </summary>
        public event InfoItemClickedHandler OnItemClicked
        {
            add { _onItemClicked += value; }
            remove { _onItemClicked -= value; }
        }

        private void LnkText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no subscribers, the click is ignored.
            if (_onItemClicked != null)
            {
                _onItemClicked(this, _item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The ToolTip is not in Controls, so it is disposed here explicitly.
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
