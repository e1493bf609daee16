namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// Stored as a byte.
    /// </summary>
    public enum ActionType : byte
    {
        Add,
        Mul,
    }
    /// <summary>
    /// 数据显示方式
    /// </summary>
    internal enum CellShowType
    {
        /// <summary>
        /// 隐藏编码枚举
        /// </summary>
        cs_Default = 0,
        /// <summary>
        /// 产品显示
        /// </summary>
        cs_Formated = 1,
        cs_Code = 2,
        /// <summary>
        /// Implicitly 3, and cs_CodeTitle is 4. Inserting a member before them shifts these values.
        /// </summary>
        cs_Title,
        cs_CodeTitle
    }
}
