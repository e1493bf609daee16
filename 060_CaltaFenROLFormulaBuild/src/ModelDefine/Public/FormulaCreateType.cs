namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    /// <summary>
    /// 公式生成器的打开方式，放在域的 UserState["CreateType"] 中
    /// </summary>
    public enum FormulaCreateType
    {
        /// <summary>
        /// 添加（新建公式），即其他调用者写入的 0
        /// </summary>
        Create = 0,
    }
}
