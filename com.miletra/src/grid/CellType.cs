namespace com.miletra.grid
{
    /// <summary>
    /// 单元格的数据类型（单元格 DataType 的取值）：0 自动，1 文本，2 数值，3 金额，4 逻辑，5 日期。
    /// 表格没有单独的整数类型，整数按数值显示。
    /// </summary>
    public enum CellType
    {
        General = 0,
        Char = 1,
        Number = 2,
        Int = 2,
        Currency = 3,
        Boolean = 4,
        Date = 5
    }
}
