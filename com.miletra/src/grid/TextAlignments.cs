namespace com.miletra.grid
{
    /// <summary>
    /// 单元格文字的水平对齐（写入单元格 HorzAlign）：Fore 靠前（左），Back 靠后（右），Center 居中；
    /// 取值与 ALIGN 的水平对齐相同。
    /// </summary>
    public enum TextAlignments
    {
        Fore = 1,
        Back = 2,
        Center = 3
    }
}
