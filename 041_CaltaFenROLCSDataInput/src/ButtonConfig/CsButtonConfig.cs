/*
 * Lets the user move button items between the hidden list (lbxSource) and the shown list
 * (lbxTarget), reorder the shown list, and then save or reset the layout through one
 * ModelButtonConfig object. On load, both list boxes are filled from the model's Source and Target
 * lists. Every move goes through SingleItemExchange or MultiItemExchange, which block items
 * flagged IsShowOnly and then call ChangeButtonState to refresh the move buttons and counts. Save,
 * close and reset all finish by setting the parent form's DialogResult, so the control expects to
 * be hosted in a form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window;
using System.Linq;

namespace CaltaFen.ROL.CS.DataInput.ButtonConfig
{
    public partial class CsButtonConfig : UIControl
    {
        /// <summary>
        /// Every step in this control reads or writes this one model object, from loading the lists
        /// to saving or resetting them.
        /// </summary>
        private ModelButtonConfig _modelProvide = ModelButtonConfig.CreateInstance;

        public CsButtonConfig()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The lists must be filled before ChangeButtonState counts them to enable the move
            // buttons.
            initialControl();
            ChangeButtonState();
            // When hosted in a form, Escape triggers close and Enter triggers save.
            if (ParentForm != null)
            {
                ParentForm.CancelButton = btnClose;
                ParentForm.AcceptButton = btnSave;
            }

        }

        private void initialControl()
        {
            lbxSource.Items.Clear();
            lbxTarget.Items.Clear();
            // With no module buttons, both lists stay empty, so ChangeButtonState disables all
            // four move buttons and shows zero counts.
            if (_modelProvide.ModuleButtons == null || _modelProvide.ModuleButtons.Count == 0)
            {
                return;
            }

            lbxSource.Items.AddRange(_modelProvide.Source.ToArray());
            lbxTarget.Items.AddRange(_modelProvide.Target.ToArray());

            //绘制Listbox类容
            lbxSource.DisplayMember = "Value";
            // Both list boxes are owner-drawn, so lbxSource_DrawItem paints the Value text itself.
            lbxTarget.DisplayMember = "Value";
        }



        #region 按钮转移

        private void btnToTarget_Click(object sender, EventArgs e)
        {
            SingleItemExchange(lbxSource, lbxTarget);
        }

        private void btnToTargetAll_Click(object sender, EventArgs e)
        {
            MultiItemExchange(lbxSource, lbxTarget);
        }

        private void btnToSource_Click(object sender, EventArgs e)
        {
            SingleItemExchange(lbxTarget, lbxSource);
        }

        private void btnToSourceAll_Click(object sender, EventArgs e)
        {
            MultiItemExchange(lbxTarget, lbxSource);
        }

        private void SingleItemExchange(ListBox sourceListBox, ListBox targetListBox)
        {
            if (sourceListBox.SelectedIndex == -1)
            {
                return;
            }
            // The cast assumes every list item is a ButtonListItem.
            var sItem = (ButtonListItem) sourceListBox.SelectedItem;
            if (sItem.IsShowOnly)
            {
                CommonMsgDlg.MsgDlg("系统定义的常显示按钮无法隐藏！");
                return;
            }

            // The same object is added to the other list before it is removed from this one, so it
            // keeps its identity and flags.
            targetListBox.Items.Add(sItem);
            sourceListBox.Items.Remove(sItem);
            ChangeButtonState();
            // Focus moves to the save button so Enter confirms right after a move.
            btnSave.Focus();
        }

        private void MultiItemExchange(ListBox sourceListBox, ListBox targetListBox)
        {
            if (sourceListBox.Items.Count == 0)
            {
                return;
            }
            
            // Convert leaves out the placeholder item, and filterList also drops IsShowOnly items;
            // for example, with 5 items of which 2 are show-only, 3 move and 2 stay, and the
            // warning appears once.
            var scList  = Convert(sourceListBox.Items);
            var filterList = scList.Where(o=>!o.IsShowOnly).ToList();
            if (scList.Count != filterList.Count)
            {
                CommonMsgDlg.MsgDlg("系统定义的常显示按钮无法隐藏！");
            }
            targetListBox.Items.AddRange(filterList.ToArray());
            foreach (var item in filterList)
            {
                sourceListBox.Items.Remove(item);
            }

            ChangeButtonState();
            btnSave.Focus();
        }

        /// <summary>
        /// Copies the items in on-screen order, skipping any whose Value is the placeholder text,
        /// so the placeholder is never moved or saved.
        /// </summary>
        private List<ButtonListItem> Convert(ListBox.ObjectCollection collection)
        {
            var t = new List<ButtonListItem>();
            int count = collection.Count;
            for (var i = 0; i < count; i++)
            {
                if (((ButtonListItem) collection[i]).Value != "无按钮可配置")
                {
                    t.Add((ButtonListItem) collection[i]);
                }
            }
            return t;
        }

        #endregion

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The lists are read in their current on-screen order, so up/down reordering
                // becomes the saved order of Target.
                _modelProvide.Source = Convert(lbxSource.Items);
                _modelProvide.Target = Convert(lbxTarget.Items);
                // If both lists hold nothing but the placeholder, nothing is saved, yet the dialog
                // still closes with OK.
                if (_modelProvide.Source.Count != 0 || _modelProvide.Target.Count != 0)
                {
                    _modelProvide.SaveButtonConfig();
                }
                ParentForm.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                CommonMsgDlg.ErrorDlg("错误信息", ex.Message);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ParentForm.DialogResult = DialogResult.Cancel;
        }

        private void ChangeButtonState()
        {
            // For example, 0 hidden and 4 shown items disables the two "to target" buttons and
            // enables the two "to source" buttons.
            var toS = (lbxSource.Items.Count > 0 ? true : false);
            var toT = (lbxTarget.Items.Count > 0 ? true : false);
            btnToSource.Enabled = toT;
            btnToSourceAll.Enabled = toT;
            btnToTarget.Enabled = toS;
            btnToTargetAll.Enabled = toS;
            lbNumberSource.Text = "按钮数量：" + lbxSource.Items.Count;
            lbNumberTarget.Text = "按钮数量：" + lbxTarget.Items.Count;
        }

        private void lbxSource_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 is raised when an empty list is redrawn, and there is no item to
            // paint.
            if (e.Index < 0) return;
            e.DrawBackground();
            var strFormat = new StringFormat();
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // TrimEnd removes trailing characters from the set & n b s p ;, so "Add&nbsp;&nbsp;"
            // is drawn as "Add"; the same handler serves both lists through sender.
            e.Graphics.DrawString(((ButtonListItem)((ListBox)(sender)).Items[e.Index]).Value.TrimEnd("&nbsp;".ToCharArray()), e.Font, new SolidBrush(e.ForeColor), e.Bounds, strFormat);
            e.DrawFocusRectangle();
        }


        private void lbxSource_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (((ListBox)sender).SelectedIndex < 0)  return;
            SingleItemExchange(lbxSource, lbxTarget);
            
        }

        private void lbxTarget_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (((ListBox)sender).SelectedIndex < 0) return;
            SingleItemExchange(lbxTarget, lbxSource);
        }

        /// <summary>
        /// The top item (index 0) or no selection cannot move up; for example, index 3 swaps with
        /// index 2 and the selection follows it to 2.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (lbxTarget.SelectedIndex <= 0)
            {
                return;
            }
            int index = lbxTarget.SelectedIndex;
            object temp = lbxTarget.Items[index];
            lbxTarget.Items[index] = lbxTarget.Items[index - 1];
            lbxTarget.Items[index - 1] = temp;
            lbxTarget.SelectedIndex--;
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // The last item cannot move down; otherwise it swaps with the next item and the
            // selection follows it.
            if (lbxTarget.SelectedIndex < 0 || lbxTarget.SelectedIndex == lbxTarget.Items.Count - 1)
            {
                return;
            }
            int index = lbxTarget.SelectedIndex;
            object temp = lbxTarget.Items[index];
            lbxTarget.Items[index] = lbxTarget.Items[index + 1];
            lbxTarget.Items[index + 1] = temp;
            lbxTarget.SelectedIndex++;
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Yes resets the stored configuration and reinitialises the button state, then
                // closes with OK; No closes with Cancel.
                if (CommonMsgDlg.YesNoDlg("重置会删除之前的所有配置，是否继续？") == DialogResult.Yes)
                {
                    _modelProvide.ResetButtonConfig();
                    _modelProvide.InitialButtonState();
                    ParentForm.DialogResult = DialogResult.OK;
                }
                else
                {
                    ParentForm.DialogResult = DialogResult.Cancel;
                }
                
            }
            catch (Exception ex)
            {
                CommonMsgDlg.ErrorDlg("错误信息", ex.Message);
            }
        }
    }
}
