namespace com.miletra.grid
{
    /// <summary>
    /// 单元格的数据类型（写入单元格 DataType，按 int 传给单元格）；取值与 CellType 相同。
    /// </summary>
    public static class TDataType
    {
        /// <summary>文本</summary>
        public const int Str = (int)CellType.Char;
    }
}
