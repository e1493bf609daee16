/*
 * Holds one Excel cell's text together with its position and a list of import values, one of which
 * is current. Code that treats the object as a string gets only the current value.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    /// <summary>
    /// Excel 单元格取得的值：单元格原文，及由它得到的一个或多个导入值（CurrentIndex 选当前的一个）；
    /// RowNum、ColNum 是单元格所在的行列，出错时用于提示。按字符串使用时取当前值。
    /// </summary>
    public class ExcelValue
    {
        private readonly List<string> _values;
        private int _currentIndex;

        /// <summary>
        /// Single-value form: the text is both the only import value and the original, and index 0
        /// is current.
        /// </summary>
        public ExcelValue(string value, int rowNum, int colNum)
            : this(new[] { value }, value, rowNum, colNum)
        {
        }

        public ExcelValue(IEnumerable<string> values, string originalValue, int rowNum, int colNum)
        {
            // A null sequence gives an empty list, so Count is 0 and Value is null.
            _values = new List<string>(values ?? new string[0]);
            OriginalValue = originalValue;
            RowNum = rowNum;
            ColNum = colNum;
        }

        /// <summary>
        /// 单元格原文
        /// </summary>
        public string OriginalValue { get; private set; }

        /// <summary>
        /// 单元格行号
        /// </summary>
        public int RowNum { get; private set; }

        /// <summary>
        /// 单元格列号
        /// </summary>
        public int ColNum { get; private set; }

        /// <summary>
        /// 导入值的个数
        /// </summary>
        public int Count
        {
            get { return _values.Count; }
        }

        /// <summary>
        /// 当前导入值的序号，从0开始
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            // Not range-checked. An index below 0, or at Count or beyond, makes Value null instead
            // of throwing.
            set { _currentIndex = value; }
        }

        /// <summary>
        /// 当前导入值；没有值时为 null
        /// </summary>
        public string Value
        {
            get { return _currentIndex >= 0 && _currentIndex < _values.Count ? _values[_currentIndex] : null; }
        }

        /// <summary>
        /// Lets an ExcelValue be used where a string is expected. A null ExcelValue converts to
        /// null.
        /// </summary>
        public static implicit operator string(ExcelValue value)
        {
            return value == null ? null : value.Value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
