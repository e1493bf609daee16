namespace com.miletra.authority
{
    /// <summary>
    /// 中间层参与者（职责）的 key，供 ActorManager.existLink 判断用户是否属于该职责
    /// </summary>
    public static class ActorItermediateType
    {
        /// <summary>
        /// 结点（机构）管理员职责：ThreeMgerAuthorityMode 为每个实体建的系统管理员所属的职责 10，
        /// 其用户与所管实体相关联，新建的实体也关联给他
        /// </summary>
        public const int iNode = 10;
    }
}
