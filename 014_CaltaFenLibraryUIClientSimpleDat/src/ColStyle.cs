/*
 * Holds one column's display settings (title, read-only flag, data type, alignment, image file and
 * width) as a serializable object, built through two chained constructors.
 */
using System;

namespace CaltaFen.Library.UIClient.SimpleDataGridControl
{
    [Serializable()]
    public class ColStyle
    {
        #region Public Members

        public string Title { get; set; }
        public bool ReadOnly { get; set; }
        public DataType Type { get; set; }
        public HorizAlign HAlign { get; set; }
        public string ImageFile { get; set; }
        public int Width { get; set; }
        #endregion //Public Members

        #region Constructor

        /// <summary>
        /// Delegates to the four-argument constructor with ha_Default as the alignment.
        /// </summary>
        public ColStyle(string title, bool readOnly, DataType dataType)
            : this(title, readOnly, dataType, HorizAlign.ha_Default)
        {

        }

        /// <summary>
        /// Width and ImageFile are not set here, so they stay 0 and null until assigned separately.
        /// </summary>
        public ColStyle(string title, bool readOnly, DataType dataType, HorizAlign hAlign)
        {
            this.Title = title;
            this.ReadOnly = readOnly;
            this.Type = dataType;
            this.HAlign = hAlign;
        }

        #endregion //Constructor

    }
}
