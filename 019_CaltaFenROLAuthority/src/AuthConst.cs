namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 常量定义
    /// </summary>
    public class AuthConst
    {
        /// <summary>
        /// settingshow配置中 使用的树形控件
        /// </summary>
        public const string RoleTreeModelName = "RoleTree";
        /// <summary>
        /// 设置显示使用的table控件
        /// </summary>
        public const string UserTableModelName = "UserTable";
        /// <summary>
        /// 全部用户的根节点编号
        /// </summary>
        public const string AllUsers = "$root_0AZ$";
        /// <summary>
        /// 没有绑定人员实体的用户
        /// </summary>
        public const string UsersWithoutEntity = "-1";
        /// <summary>
        /// 没有任何角色的用户
        /// </summary>
        public const string UsersWithoutRole = "-2";
        /// <summary>
        /// 单位编码表代码
        /// </summary>
        public const string EntityTableCode = "DW";
        /// <summary>
        /// 默认单位范围
        /// </summary>
        public const string EntityScopeDefault = "Current";
        /// <summary>
        /// 单位范围:当前单位和直接下级
        /// </summary>
        public const string EntityScopeCads = "CurrentAndDirectSubordinate";
        /// <summary>
        /// 单位范围:当前单位和全部下级
        /// </summary>
        public const string EntityScopeCaas = "CurrentAndAllSubordinate";
        /// <summary>
        /// 不需要搜索，从小查到大
        /// </summary>
        public const string SearchNoNeed = "SearchNoNeed";
        /// <summary>
        /// 只搜索直接相连关系
        /// </summary>
        public const string SearchCurrent = "SearchCurrent";
        /// <summary>
        /// 全部搜索
        /// </summary>
        public const string SearchAll = "SearchAll";
        /// <summary>
        /// 权限种类：移除
        /// </summary>
        public const string Remove = "remove";
        /// <summary>
        /// 权限种类：选定
        /// </summary>
        public const string Select = "select";
        /// <summary>
        /// 过滤对象种类：用户
        /// </summary>
        public const string KindUser = "user";
        /// <summary>
        /// 过滤对象种类：单位
        /// </summary>
        public const string KindEntity = "entity";
    }


}
