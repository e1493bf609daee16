namespace CaltaFen.ROL.Client.FormulaMaker
{
    /// <summary>
    /// 公式生成器的调用入口类型
    /// </summary>
    enum CallInType
    {
        /// <summary>
        /// 默认调用，即作为控件嵌入检查公式中，编辑公式时调用
        /// </summary>
        Ct_Default = -1,

        /// <summary>
        /// 作为窗体，在公式管理界面中调用（可修改其他界面）
        /// </summary>
        Ct_FormulaManager = 1,       
    }
}
