/*
 * Hosts shortcut tiles in a flow panel and indexes them by Key. Every tile is added disabled, and
 * only those whose key is later passed to AddEvent2Btn are enabled and given a click handler and
 * tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.WinMain.Common.Portal
{
    public partial class ShortCutPanel : UserControl
    {
        public ShortCutPanel()
        {
            InitializeComponent();
        }

        private Dictionary<string, Control> _childCtrls = new Dictionary<string, Control>();

        /// <summary>
        /// The item must be a Control with a non-null Key. With a duplicate Key both tiles are
        /// shown, but only the first is indexed, so the later one stays disabled.
        /// </summary>
        public void AddShortCut(IShortCutItem item)
        {
            (item as Control).Enabled = false;
            flowLayoutPanel1.Controls.Add(item as Control);
            if (!_childCtrls.ContainsKey(item.Key))
            {
                _childCtrls.Add(item.Key, item as Control);
            }
        }

        public void ClearShortCuts()
        {
            flowLayoutPanel1.Controls.Clear();
            _childCtrls.Clear();
        }

        public void RefreshImg()
        {
            foreach (ShortCutBtn item in flowLayoutPanel1.Controls)
            {
                item.RefreshImg();
            }
        }
        /// <summary>
        /// Empty or unknown keys are ignored.
        /// </summary>
        public void AddEvent2Btn(string key, EventHandler<ParamsEventArgs> handler, Object tag)
        {
            Control ctrlBtn;
            if (string.IsNullOrEmpty(key))
                return;
            if (_childCtrls.TryGetValue(key, out ctrlBtn))
            {
                ctrlBtn.Enabled = true;
                ctrlBtn.Tag = tag;
                (ctrlBtn as ShortCutBtn).OnClicked = handler;
            }

        }
    }
}
