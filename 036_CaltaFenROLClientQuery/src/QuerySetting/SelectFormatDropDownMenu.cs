/*
 * Shows a borderless list of row-number or column-number formats, each a format string with a {0}
 * placeholder. The clicked format text is passed to OnClickItem. The list starts with the row
 * formats, and IsRowFormat can swap it; the two sets differ only in their last entry.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    /// <summary>
    /// 行次/列次格式下拉菜单：列出含{0}的格式，点中一项即交给OnClickItem
    /// </summary>
    public class SelectFormatDropDownMenu : UserControl
    {
        private static readonly string[] RowFormats = { "{0}.", "{0}", "({0})", "{0}、", "第{0}行" };
        private static readonly string[] ColumnFormats = { "{0}.", "{0}", "({0})", "{0}、", "第{0}列" };

        private readonly ListBox listBoxFormat = new ListBox();

        /// <summary>
        /// 选中某个格式时调用
        /// </summary>
        public SelectItem OnClickItem { get; set; }

        public SelectFormatDropDownMenu()
        {
            listBoxFormat.Dock = DockStyle.Fill;
            listBoxFormat.BorderStyle = BorderStyle.None;
            listBoxFormat.Click += listBoxFormat_Click;
            this.Controls.Add(listBoxFormat);
            this.Size = new System.Drawing.Size(120, 90);
            IsRowFormat(true);
        }

        /// <summary>
        /// 按行次(true)或列次(false)填入可选的格式
        /// </summary>
        public void IsRowFormat(bool isRow)
        {
            listBoxFormat.Items.Clear();
            // Clearing first means repeated calls replace the list rather than append to it.
            listBoxFormat.Items.AddRange(isRow ? RowFormats : ColumnFormats);
        }

        private void listBoxFormat_Click(object sender, EventArgs e)
        {
            // A click with no selected item, or with no handler set, does nothing.
            if (listBoxFormat.SelectedItem != null && OnClickItem != null)
            {
                OnClickItem(listBoxFormat.SelectedItem.ToString());
            }
        }
    }
}
