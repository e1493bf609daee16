namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 公式函数分类
    /// </summary>
    public enum FormulaFunType:byte
    {
        /// <summary>
        /// 未初始化
        /// </summary>
        fft_None=0,
        /// <summary>
        /// 常用
        /// </summary>
        fft_Common=1,
        /// <summary>
        /// 函数
        /// </summary>
        fft_Function=2,
        /// <summary>
        /// 操作符
        /// </summary>
        fft_Operation=3,
        /// <summary>
        /// 系统变量
        /// </summary>
        fft_SystemVar=4,
        /// <summary>
        /// 其他
        /// </summary>
        fft_Other=5

    }
}
