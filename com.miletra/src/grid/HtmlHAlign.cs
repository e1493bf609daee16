namespace com.miletra.grid
{
    /// <summary>
    /// 单元格在网页中的水平对齐（写入单元格 HorzAlign，按 int 传给单元格）；取值与 ALIGN 的水平对齐相同。
    /// </summary>
    public static class HtmlHAlign
    {
        public const int Left = (int)ALIGN.A_LEFT;
        public const int Right = (int)ALIGN.A_RIGHT;
        public const int Center = (int)ALIGN.A_CENTER;
    }
}
