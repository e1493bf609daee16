/*
 * Factory methods that turn a ToolItem description into a ToolStrip control: a menu item or
 * button, a labeled drop-down list, a text field, or a tree picker, the last three hosted in a
 * ToolStripControlHost. Each returns null for a null ToolItem, copies Name and Title into the
 * control's name and tooltip, and subscribes the supplied handler. All but CreateStaticTreeItem
 * are virtual, so a subclass can replace one kind of control.
 */
using System;

using CaltaFen.ROL.UI.Controls;
using System.Windows.Forms;
using CaltaFen.CommonControl.Control.ToolItemText;
using System.Drawing;

namespace CaltaFen.ROL.CS.DataInput
{
    public class MenuScriptServer : IToolScripItemServer
    {
        public const string MenuPrefix = "Menu_";
        public virtual ToolStripItem CreateMenuItem(ToolItem toolItem, EventHandler OnToolItemClick, bool isMenu)
        {
            if (toolItem == null)
            {
                return null;
            }
            ToolStripItem toolItemControl;
            if (isMenu)
            {
                toolItemControl = new ToolStripMenuItem(toolItem.Title);
            }
            else
            {
                toolItemControl = new ToolStripButton(toolItem.Title);
                //为了生成菜单格大小不一致
                //所以必须指定宽度 否则isSelected时会生成菜单框
                toolItemControl.Width = toolItem.Width == 0 ? 20 : toolItem.Width;
            }

            toolItemControl.Name = toolItem.Name;

            toolItemControl.ToolTipText = toolItem.Title;
            toolItemControl.Enabled = toolItem.CanClick;

            toolItemControl.Click += OnToolItemClick;

            // Case-insensitive match on this exact name; the matching item is pushed to the right
            // end and never moved into the overflow menu.
            if (toolItem.Name.Equals("DataInupt_Close", StringComparison.OrdinalIgnoreCase))
            {
                toolItemControl.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
                toolItemControl.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            }




            return toolItemControl;
        }

        public virtual ToolStripItem CreateSelectItem(ToolItem toolItem, EventHandler OnToolItemClick)
        {
            if (toolItem == null)
            {
                return null;
            }
            ToolItemSelect item = new ToolItemSelect();
            item.LblText = toolItem.Title;
            // Widths up to 80 are raised to 80 and written back into toolItem itself, so the
            // caller's object changes: 50 becomes 80, while 120 stays 120.
            if (toolItem.Width <= 80)
            {
                toolItem.Width = 80;
            }
            item.ComboWidth = toolItem.Width;
            item.BackGroundColor = Color.Transparent;
            item.BackColor = Color.Transparent;
            item.ComboEnabled = true;
            item.Name = toolItem.Name;
            item.Combox.DropDownStyle = ComboBoxStyle.DropDownList;
            // The handler fires on each selection change, with the inner ComboBox as sender rather
            // than the host.
            item.Combox.SelectedIndexChanged += OnToolItemClick;
            ToolStripControlHost toolItemControl = new ToolStripControlHost(item);
            // The host starts disabled whatever CanClick holds, so the caller has to enable it.
            toolItemControl.Enabled = false;
            toolItemControl.Name = toolItem.Name;
            toolItemControl.ToolTipText = toolItem.Title;
            toolItemControl.AutoSize = false;
            return toolItemControl;
        }

        public virtual ToolStripItem CreateTextItem(ToolItem toolItem, EventHandler OnToolItemClick, bool isMenu)
        {
            if (toolItem == null)
            {
                return null;
            }
            ToolItemText textItem = new ToolItemText();
            // Menu copies get a prefixed name, so "X" becomes "Menu_X" and does not collide with a
            // toolbar copy named "X".
            string MenuPrefix = isMenu ? "Menu_" : string.Empty;
            ToolStripControlHost toolItemControl = new ToolStripControlHost(textItem);
            toolItemControl.Name = MenuPrefix + toolItem.Name;
            // Ordinal, case-sensitive check: only the item named exactly "DataInput_CellCode" is
            // left without a title.
            if (!"DataInput_CellCode".Equals(toolItem.Name))
            {
                textItem.Title = toolItem.Title;
            }
            // Same write-back into toolItem as in the select item, with a floor of 60 instead of
            // 80.
            if (toolItem.Width <= 60)
            {
                toolItem.Width = 60;
            }
            textItem.TextBoxWidth = toolItem.Width;
            if (toolItem is CsToolItem)
            {
                textItem.BackColors = ((CsToolItem)toolItem).BackColor;
            }
            
            toolItemControl.ToolTipText = toolItem.Title;
            toolItemControl.Enabled = toolItem.CanClick;
            // Click is wired to the host, not to the inner text control.
            toolItemControl.Click += OnToolItemClick;
            toolItemControl.AutoSize = false;
            return toolItemControl;
        }

        public ToolStripItem CreateStaticTreeItem(ToolItem toolItem, TreeViewEventHandler onToolBarItemClick)
        {
            if (toolItem == null)
            {
                return null;
            }
            ToolItemTree item = new ToolItemTree();
            item.LblText = toolItem.Title;
            // The tree width is fixed at 120 whatever toolItem.Width holds, and the host below
            // starts disabled, as in CreateSelectItem.
            item.TreeViewWidth = 120;
            item.TreeView.Name = toolItem.Name;
            item.OnAfterSelectNodeEvent += onToolBarItemClick;
            ToolStripControlHost toolItemControl = new ToolStripControlHost(item);
            toolItemControl.Enabled = false;
            toolItemControl.Name = toolItem.Name;
            toolItemControl.ToolTipText = toolItem.Title;
            toolItemControl.AutoSize = false;
            return toolItemControl;
        }
    }
}
