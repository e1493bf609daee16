namespace com.miletra.grid
{
    /// <summary>
    /// 单元格的对齐方式（单元格 HorzAlign 与 VertAlign 的取值；0 为按数据类型自动对齐）。
    /// 水平：1 左，2 右，3 居中；垂直：1 顶端，2 底端，3 居中，4 分散。
    /// </summary>
    public enum ALIGN
    {
        A_LEFT = 1,
        A_RIGHT = 2,
        A_CENTER = 3,
        A_TOP = 1,
        A_BOTTOM = 2,
        A_VCENTER = 3,
        A_VDIST = 4
    }
}
