/*
 * Hosts a WinForms CheckBox as a ToolStrip or StatusStrip item, passing Checked, CheckState and
 * ThreeState straight through to it and raising its CheckedChanged again as this item's own event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CaltaFen.CommonControl.Control
{
    /// <summary>
    /// 工具栏上的复选框
    /// </summary>
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class ToolStripCheckedBox : ToolStripControlHost
    {
        public ToolStripCheckedBox()
            : base(new CheckBox { BackColor = Color.Transparent, AutoSize = true })
        {
            // Forwards the hosted box's change, so subscribers of this item get the item, not the
            // CheckBox, as sender.
            CheckBox.CheckedChanged += (s, e) => OnCheckedChanged(e);
        }

        /// <summary>
        /// 承载的复选框
        /// </summary>
        [Browsable(false)]
        public CheckBox CheckBox
        {
            // Control is the CheckBox created in the constructor, which is why this cast holds.
            get { return (CheckBox)Control; }
        }

        public bool Checked
        {
            get { return CheckBox.Checked; }
            set { CheckBox.Checked = value; }
        }

        public CheckState CheckState
        {
            get { return CheckBox.CheckState; }
            set { CheckBox.CheckState = value; }
        }

        public bool ThreeState
        {
            get { return CheckBox.ThreeState; }
            set { CheckBox.ThreeState = value; }
        }

        /// <summary>
        /// 选中状态改变时发生
        /// </summary>
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Derived items can override this to act before the event is raised, or to suppress it.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
        }
    }
}
