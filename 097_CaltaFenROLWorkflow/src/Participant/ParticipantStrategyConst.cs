namespace CaltaFen.ROL.Workflow.Participant
{
    /// <summary>
    /// 参与者策略常量定义
    /// <para>1000以内的ID为系统保留,ID不能重复</para>
    /// <para>新策略ID起始值为1000</para>
    /// </summary>
    public class ParticipantStrategyConst
    {
        /// <summary>
        /// 新策略ID起始值为1000
        /// </summary>
        public const int CUSTOM_START = 1000;

        #region system

        /// <summary>
        /// 所有人
        /// </summary>
        public const int ALLUSER = 1001;

        /// <summary>
        /// 指定用户
        /// </summary>
        public const int GIVENUSERS = 1002;

        /// <summary>
        /// 指定职务
        /// </summary>
        public const int GIVENROLES = 1003;

        #endregion system

        #region custom

        /// <summary>
        /// 单位编码对象职务用户
        /// </summary>
        public const int ENTITY_ROLE = 1004;

        /// <summary>
        /// 参数指定用户对应的单位编码对象职务用户
        /// </summary>
        public const int ENTITYBYGIVENUSER_ROLE = 1005;

        /// <summary>
        /// 流程参数指定的单位编码对应的单位编码对象职务用户
        /// </summary>
        public const int PENTITYBYGIVENUSER_ROLE = 1006;

        /// <summary>
        /// 多职务的有内容权限的用户
        /// </summary>
        public const int ROLES_WRITEUSERS = 1007;

        /// <summary>
        /// 单位编码对象职务用户的权限用户集合
        /// </summary>
        public const int ENTITY_ROLE_CHECKUSERS = 1008;

        /// <summary>
        /// 工作流单位对象角色用户
        /// </summary>
        public const int WORKFLOWENTITY_ROLE = 1009;

        /// <summary>
        /// 工作流单位对象的角色用户权限用户集合
        /// </summary>
        public const int WORKFLOWENTITY_ROLES_WRITEUSERS = 1010;

        /// <summary>
        /// 工作流单位对象的父对象角色用户
        /// </summary>
        public const int WORKFLOWPARENTENTITY_ROLE = 1011;

        #endregion
    }
}
