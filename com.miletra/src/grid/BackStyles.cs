namespace com.miletra.grid
{
    /// <summary>
    /// 单元格背景风格（单元格 BackStyle 的取值），与表格控件的背景风格取值相同：
    /// 0 自动，1 实色，2 透明，28 凸起（表头）。
    /// </summary>
    public static class BackStyles
    {
        public const int Auto = 0;
        public const int Solid = 1;
        public const int Clear = 2;
        public const int TLRaised = 28;
    }
}
