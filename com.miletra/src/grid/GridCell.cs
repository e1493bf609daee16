using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 表格的一个单元格：所在的列与行、所属的合并区域（左上右下）、显示的文本与输入设置。
    /// 区域由所属的 <see cref="GridData"/> 在取出单元格时填写；未合并的单元格区域即其自身。
    /// </summary>
    [Serializable]
    public class GridCell
    {
        public GridCell()
        {
            CanModify = true;
            CanInput = true;
        }

        public int ColNum { get; set; }

        public int RowNum { get; set; }

        public int CellLeft { get; set; }

        public int CellTop { get; set; }

        public int CellRight { get; set; }

        public int CellBottom { get; set; }

        /// <summary>单元格的文本。</summary>
        public string CellData { get; set; }

        /// <summary>没有文本的单元格为空单元格。</summary>
        public bool EmptyCell
        {
            get { return string.IsNullOrEmpty(CellData); }
        }

        /// <summary>标题（表头）单元格。</summary>
        public bool SilverHead { get; set; }

        public bool CanModify { get; set; }

        public bool CanInput { get; set; }

        public EditMode EditMode { get; set; }

        /// <summary>单元格属性的序列化数据。</summary>
        public byte[] PropData { get; set; }
    }
}
