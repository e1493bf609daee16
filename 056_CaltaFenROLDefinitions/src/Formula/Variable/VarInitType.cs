namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    /// <summary>
    /// 变量初始化类型
    /// </summary>
    public enum VarInitType : byte
    {
        /// <summary>
        /// 使用指定的常数初始化
        /// </summary>
        Const = 0x00,
        /// <summary>
        /// 使用类型的默认值来初始化
        /// </summary>
        TypeDefault = 0x01,
        /// <summary>
        /// 使用用户定义的处理器进行初始化
        /// </summary>
        CustomerSupport = 0x02,
        /// <summary>
        /// Fixed: the value CustomVariableManagerEx.InitCustomVariables uses.
        /// </summary>
        FIXED = 3,
        /// <summary>
        /// None: the value CustomVariableManagerEx.InitCustomVariables uses.
        /// </summary>
        NONE = 4,
        /// <summary>
        /// Select at run: the value DataQueryImpl.GetVariablesForSetted uses.
        /// </summary>
        SelectAtRun = 5,
        /// <summary>
        /// User difference: the value CustomVariableManagerEx.GetVarCodesForSetting and CustomVariableManagerEx.SetVariablesValues use.
        /// </summary>
        USER_DIFFERENCE = 6,
    }
}
