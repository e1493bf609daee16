namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体操作权限的操作号（DataAuthority.CanOperateEntity 的 operationId）；与实体维护 EntityManage 的 UpdateOperation 同值
    /// </summary>
    public static class DataOperation
    {
        /// <summary>
        /// 实体操作权限:修改
        /// </summary>
        public const int Edit = 2;
    }
}
