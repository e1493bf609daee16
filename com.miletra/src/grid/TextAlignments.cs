namespace com.miletra.grid
{
    /// <summary>
    /// 单元格文字的水平对齐（写入单元格 HorzAlign，按 int 传给单元格）：Fore 靠前（左），Back 靠后（右），Center 居中；
    /// 取值与 ALIGN 的水平对齐相同。
    /// </summary>
    public static class TextAlignments
    {
        public const int Fore = 1;
        public const int Back = 2;
        public const int Center = 3;
    }
}
