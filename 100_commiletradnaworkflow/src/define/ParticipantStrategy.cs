namespace com.miletra.dna.workflow.define
{
    /// <summary> <p>
    /// 流程定义中的节点参与者类型
    /// </p>
    /// </p>
    /// 在流程定义中，每个节点都会定义自己的参与者，节点的参与者决定了当该节点被激活的时候通知给哪些用户处理。
    /// CaltaFen工作流管理系统支持的参与者类型包括：
    /// </p>
    /// </summary>
    public class ParticipantStrategy
    {
        /// <summary> 所有用户</summary>
        public const int ALL_USER = 1;

        /// <summary> 给定的用户（范例中配置的用户列表的用户）</summary>
        public const int GIVEN_USER = 2;

        /// <summary> 给定的部门下的所有用户（用户机构属性中的部门信息）</summary>
        public const int DEPT_USER = 3;

        /// <summary> 给定的岗位下的所有用户（用户机构属性中定义的岗位）</summary>
        public const int POST_USER = 4;

        /// <summary> 给定的角色下的所有用户</summary>
        public const int ROLE_USER = 5;

        /// <summary> 给定的部门的部门管理员</summary>
        public const int DEPT_MANAGER = 6;

        /// <summary> 给定的部门下的给定的角色中的用户</summary>
        public const int DEPT_ROLE = 7;

        /// <summary> 给定的用户所在部门的管理员</summary>
        public const int GIVEN_USER_DEPT_MANAGER = 8;

        /// <summary> 给定的用户所在部门下的给定的角色中的用户</summary>
        public const int GIVEN_USER_DEPT_ROLE = 9;

        /// <summary> 给定的用户所在部门下的给定的岗位中的用户</summary>
        public const int GIVEN_USER_DEPT_POST = 10;

        /// <summary> 当前流程的发起人所在部门下的给定的岗位中的用户</summary>
        public const int SPONSOR_USER_DEPT_POST = 11;
        /// <summary>
        /// Built-in codes run from 1 to 14 without a gap. SCRIPT is 100 and custom codes begin at
        /// CUSTOM_START, 1000, so each range stays apart from the others.
        /// </summary>
        public const int USERS_FROM_PARAM = 12; 
        /// <summary> 给定的用户所在的部门的上级部门下的给定的角色中的用户</summary>
        public const int GIVEN_USER_SUPERDEPT_ROLE = 13;
        /// <summary> 给定的用户所在的部门的上级部门下的给定的岗位中的用户</summary>
        public const int GIVEN_USER_SUPERDEPT_POST = 14;
        /// <summary> 自定义脚本</summary>
        public const int SCRIPT = 100;

        /// <summary> 自定义参与者类型开始值</summary>
        public const int CUSTOM_START = 1000;


        /// <summary> 所有用户的xml标识</summary>
        public const string XML_ALL_USER = "ALL_USER";

        /// <summary> 给定用户的xml标识</summary>
        public const string XML_GIVEN_USER = "GIVEN_USER";

        /// <summary> 部门下所有用户的xml标识</summary>
        public const string XML_DEPT_USER = "ALL_USRE_IN_DEPT";

        /// <summary> 给定岗位下的用户的xml标识</summary>
        public const string XML_POST_USER = "ALL_USER_IN_POST";

        /// <summary> 角色下所有用户的xml标识</summary>
        public const string XML_ROLE_USER = "ALL_USER_IN_ROLE";

        /// <summary> 给定部门的管理员</summary>
        public const string XML_DEPT_MANAGER = "MANAGER_USER_IN_DEPT";

        /// <summary> 部门下给定角色的用户</summary>
        public const string XML_DEPT_ROLE = "GIVEN_ROLE_IN_DEPT";

        /// <summary> 给定用户所在的部门的管理员</summary>
        public const string XML_GIVEN_USER_DEPT_MANAGER = "MANAGER_USER_IN_DEPT_OF_GIVEN_USRE";

        /// <summary> 给定用户所在的部门的给定角色的用户</summary>
        public const string XML_GIVEN_USER_DEPT_ROLE = "GIVEN_ROLE_IN_DEPT_OF_GIVEN_USER";

        /// <summary> 给定用户所在的部门的给定岗位的用户</summary>
        public const string XML_GIVEN_USER_DEPT_POST = "GIVEN_POST_IN_DEPT_OF_GIVEN_USER";
        /// <summary>
        /// Each XML_ identifier pairs with the int code of the same suffix, for example
        /// XML_DEPT_ROLE with DEPT_ROLE, 7. The identifier text does not always match the constant
        /// name, so pair them by constant, not by spelling.
        /// </summary>
        public const string XML_SPONSOR_USER_DEPT_POST = "SPONSER_USER_DEPT_POST";

        /// <summary>
        /// These pair with GIVEN_USER_SUPERDEPT_ROLE, 13, and GIVEN_USER_SUPERDEPT_POST, 14.
        /// </summary>
        public const string XML_GIVEN_USER_SUPERDEPT_ROLE = "GIVENUSER_SUPERDEPTROLE";
        public const string XML_GIVEN_USER_SUPERDEPT_POST = "GIVENUSER_SUPERDEPTPOST";

        /// <summary> 自定义脚本的xml标识</summary>
        public const string XML_SCRIPT = "SCRIPT";
    }
}
