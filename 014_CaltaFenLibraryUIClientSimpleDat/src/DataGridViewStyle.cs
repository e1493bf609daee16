/*
 * Stores a serializable style for a grid entry: its title text, whether it is a title, a read-only
 * flag, the kind of input control, and an optional string-to-string dictionary for combo choices.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    [Serializable()]
    public class DataGridViewStyle
    {
        #region Public Properties

        public string Title { get; set; }
        public bool IsTitle { get; set; }
        public bool ReadOnly { get; set; }
        public DataInputStyle InputStyle { get; set; }
        public Dictionary<string, string> ComboSource { get; set; }

        #endregion //Public Properties

        #region Constructor

        /// <summary>
        /// ComboSource is not set here and stays null until assigned.
        /// </summary>
        public DataGridViewStyle(string title, bool isTitle, bool readOnly, 
            DataInputStyle inputStyle)
        {
            this.Title = title;
            this.IsTitle = isTitle;
            this.ReadOnly = readOnly;
            this.InputStyle = inputStyle;
        }

        /// <summary>
        /// Same as the four-argument form, but also stores the given dictionary reference as
        /// ComboSource rather than a copy of it.
        /// </summary>
        public DataGridViewStyle(string title, bool isTitle, bool readOnly,
            DataInputStyle inputStyle, Dictionary<string, string> comboSource)
        {
            this.Title = title;
            this.IsTitle = isTitle;
            this.ReadOnly = readOnly;
            this.InputStyle = inputStyle;
            this.ComboSource = comboSource;
        }

        #endregion
    }
}
