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
        /// Code rule tree: the value DataParamDesignControl.CreateTableDefineForEnum and DataParamDesignControl.UpdateTableStructureForEnum use.
        /// </summary>
        CodeRuleTree = 2,
        /// <summary>
        /// Dep tree: the value DataParamDesignControl.CreateTableDefineForEnum and DataParamDesignControl.UpdateTableStructureForEnum use.
        /// </summary>
        DepTree = 3,
    }
}
