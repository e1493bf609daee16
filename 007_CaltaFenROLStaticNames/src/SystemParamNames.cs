namespace CaltaFen.ROL.StaticNames
{
    /// <summary>
    /// 域 UserState 中的参数名
    /// </summary>
    public static class SystemParamNames
    {
        /// <summary>审核运算的有权限实体（CheckCalInfo.DomainUserStateEntitys）</summary>
        public const string CheckCalWriteEntitys = "CheckCalWriteEntitys";

        /// <summary>窗口的打开方式</summary>
        public const string CreateType = "CreateType";
    }
}
