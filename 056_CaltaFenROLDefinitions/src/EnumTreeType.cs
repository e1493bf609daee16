namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Chooses how a tree hierarchy is worked out: from a code prefix, or from an explicit parent
    /// reference.
    /// </summary>
    public enum EnumTreeType
    {
        /// <summary>
        /// 前置代码控制
        /// </summary>
        et_Code = 0,
        /// <summary>
        /// 上级控制
        /// </summary>
        et_Parent = 1,
        /// <summary>
        /// code rule tree (DataParamDesignControl)
        /// </summary>
        CodeRuleTree = 2,
        /// <summary>
        /// dep tree (DataParamDesignControl)
        /// </summary>
        DepTree = 3,
    }
}
