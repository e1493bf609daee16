/*
 * Publishes the login and password settings as static read-only properties. Each property carries
 * a SystemOptionAttribute with its option key, display title, group, a value typed like the
 * property and a running order number, and some also carry a numeric range or a list of choices.
 * Each getter reads the current value through SystemOptionManager.GetSystemOptionValue, using the
 * same key and the group held in LoginOptionGroupName. Nothing is cached here, so every property
 * read is a fresh call to the manager. The key string in an attribute and the one in its getter
 * must stay identical, or the getter asks for a key the attribute never declared.
 */
namespace CaltaFen.ROL.Authority
{
    using CaltaFen.ROL.SystemOption;

    /// <summary>
    /// 登录设置
    /// </summary>
    public class LoginOptions
    {
        /// <summary>
        /// Group name passed by every getter. The attributes spell the same group as the literal
        /// "登录" rather than using this constant, so changing one without the other makes the
        /// declared group and the looked-up group differ.
        /// </summary>
        private const string LoginOptionGroupName = "登录";

        /// <summary>
        /// The fourth attribute argument has the property's type (false for this bool). The fifth
        /// is a sequence number that runs from 0 here to 22 on the last option, in declaration
        /// order.
        /// </summary>
        [SystemOptionAttribute("UseLoginCheckCode", "登录时启用验证码", "登录", false, 0)]
        public static bool UseLoginCheckCode
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("UseLoginCheckCode", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("AllowRegistUser", "启用用户注册功能", "登录", false, 1)]
        public static bool AllowRegistUser
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("AllowRegistUser", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("AllowGetPwd", "启用密码取回功能", "登录", false, 2)]
        public static bool AllowGetPwd
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("AllowGetPwd", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// The only switch among the first five options that is declared with true rather than
        /// false.
        /// </summary>
        [SystemOptionAttribute("AllowAutoLogin", "允许自动登录", "登录", true, 3)]
        public static bool AllowAutoLogin
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("AllowAutoLogin", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("AccessDefaultPageBeforeLogin", "登录前访问首页", "登录", false, 4)]
        public static bool AccessDefaultPageBeforeLogin
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("AccessDefaultPageBeforeLogin", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// An int option bounded in the attribute by MinValue 0 and MaxValue 15, declared with 9.
        /// The getter itself does no range check and returns whatever the manager holds.
        /// </summary>
        [SystemOptionAttribute("AdminPasswordMinLength", "管理员密码最短长度", "登录", 9, 5, MinValue = 0, MaxValue = 15)]
        public static int AdminPasswordMinLength
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<int>("AdminPasswordMinLength", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Same 0 to 15 bounds as the administrator length, declared with 6 for ordinary users.
        /// </summary>
        [SystemOptionAttribute("CommonUserPasswordMinLength", "普通用户密码最短长度", "登录", 6, 6, MinValue = 0, MaxValue = 15)]
        public static int CommonUserPasswordMinLength
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<int>("CommonUserPasswordMinLength", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("AdminPasswordNeedNumAndLetter", "管理员密码必须包含字母和数字", "登录", true, 7)]
        public static bool AdminPasswordNeedNumAndLetter
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("AdminPasswordNeedNumAndLetter", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("CommonUserPasswordNeedNumAndLetter", "普通用户密码必须包含字母和数字", "登录", true, 8)]
        public static bool CommonUserPasswordNeedNumAndLetter
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("CommonUserPasswordNeedNumAndLetter", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Choices are written as left|right pairs, and the declared "50" matches the left side of
        /// the 50|50 entry. The property is a string, so a caller that needs a day count must parse
        /// it. The entry 0 is labelled 无期限, meaning no expiry.
        /// </summary>
        [SystemOptionAttribute("AdminPasswordActionDays", "管理员密码有效天数", "登录", "50", 9,
            ListItems = new string[] {"10|10","20|20","30|30","40|40","50|50","60|60",
                "70|70","80|80","90|90","100|100","110|110","120|120","130|130","140|140","150|150","0|无期限"})]
        public static string AdminPasswordActionDays
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("AdminPasswordActionDays", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("CommonUserPasswordActionDays", "普通用户密码有效天数", "登录", "100", 10,
            ListItems = new string[] {"10|10","20|20","30|30","40|40","50|50","60|60",
                "70|70","80|80","90|90","100|100","110|110","120|120","130|130","140|140","150|150","0|无期限" })]
        public static string CommonUserPasswordActionDays
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("CommonUserPasswordActionDays", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Left sides 0 to 20 count the days of warning before expiry, with 0 labelled 不提示 (no
        /// reminder); declared with "10".
        /// </summary>
        [SystemOptionAttribute("PasswordTimeOutAlertDays", "密码到期提醒时间", "登录", "10", 11,
            ListItems = new string[] {"0|不提示", "1|提前1天","2|提前2天","3|提前3天","4|提前4天","5|提前5天","6|提前6天","7|提前7天","8|提前8天","9|提前9天","10|提前10天",
                "11|提前11天","12|提前12天","13|提前13天","14|提前14天","15|提前15天","16|提前16天","17|提前17天","18|提前18天","19|提前19天","20|提前20天"})]
        public static string PasswordTimeOutAlertDays
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("PasswordTimeOutAlertDays", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("RefuseRecentPasswordNum", "不能使用最近几次密码", "登录", 3, 12, MinValue = 0, MaxValue = 10)]
        public static int RefuseRecentPasswordNum
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<int>("RefuseRecentPasswordNum", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Left sides are attempt counts 1 to 5, plus 0 labelled 无限制 (no limit). The value comes
        /// back as a string such as "3", not an int.
        /// </summary>
        [SystemOptionAttribute("MaxLoginErrorTimes", "允许最大连续登录失败次数", "登录", "3", 13,
            ListItems = new string[] {"1|1次","2|2次","3|3次","4|4次","5|5次","0|无限制"})]
        public static string MaxLoginErrorTimes
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("MaxLoginErrorTimes", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Left sides are minutes from 2 to 60, with gaps (6 to 9 are absent, for example). The
        /// entry 0 is labelled as lasting until an administrator unlocks the account.
        /// </summary>
        [SystemOptionAttribute("LoginLockLastTime", "登录失败锁定保持时间", "登录", "3", 14,
            ListItems = new string[] { "2|2分钟", "3|3分钟", "4|4分钟", "5|5分钟", "10|10分钟", "15|15分钟", "20|20分钟", "30|30分钟", "60|60分钟", "0|直到管理员解锁" })]
        public static string LoginLockLastTime
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("LoginLockLastTime", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Left sides are module keys and right sides their display names, used as they stand,
        /// including the lower-case entitymanage. The declared "Index" matches the first entry.
        /// </summary>
        [SystemOptionAttribute("ModuleViewAfterLogin", "登录后默认显示模块", "登录", "Index", 15, ListItems = new string[] 
        { 
        "Index|首页","DataInput|数据录入","BatchCheck|数据审核","BatchCalculate|数据运算","CheckResult|审核结果查看","DataState|批量上报","entitymanage|实体管理","AuthorityManager|权限管理", "RoleManager|角色管理", "UserProfile|个人信息管理","IndexManager|首页管理","PortalManager|门户管理","LogManager|系统日志","SysOptionManager|系统选项","FormulaManager|公式管理" 
        })]
        public static string ModuleViewAfterLogin
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("ModuleViewAfterLogin", LoginOptionGroupName);
            }
        } 

        /// <summary>
        /// A yes/no setting stored as the strings "0" and "1" rather than a bool, so callers
        /// compare text; declared with "0".
        /// </summary>
        [SystemOptionAttribute("UserProfileWarnning", "用户手机和邮箱信息必填", "登录", "0", 16, ListItems = new string[]
        {
            "0|否","1|是"
        })]
        public static string UserProfileWarnning
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("UserProfileWarnning", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("PortalTitle","系统标题","登录","示例报表", 17)]
        public static string PortalTitle 
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("PortalTitle", LoginOptionGroupName);
            }
        }

        [SystemOptionAttribute("PortalUseWithAuthority", "首页方案加入权限控制", "登录", false, 18)]
        public static bool PortalUseWithAuthority
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("PortalUseWithAuthority", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Free-text address with no list of choices; the attribute declares an empty string for
        /// it.
        /// </summary>
        [SystemOptionAttribute("CISSOCheckUrl", "CI单点登录令牌验证地址","登录","", 19)]
        public static string CISSOCheckUrl 
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("CISSOCheckUrl", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Free-text URL, declared empty. In ActionAfterModuleColse, choice "1" is the one labelled
        /// as jumping to a given URL, which is the choice that pairs with this value.
        /// </summary>
        [SystemOptionAttribute("ModuleViewAfterClose", "关闭模块后显示页面url", "登录", "", 20)]
        public static string ModuleViewAfterClose 
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("ModuleViewAfterClose", LoginOptionGroupName);
            }
        }
        /// <summary>
        /// Choice 0 closes the current page (labelled as effective only with single sign-on), 1
        /// jumps to a URL and 2 jumps to the default module; declared with "2". The key keeps the
        /// spelling Colse, which the getter must match exactly.
        /// </summary>
        [SystemOptionAttribute("ActionAfterModuleColse", "点击模块关闭按钮后动作", "登录", "2", 21,
                    ListItems = new string[] { "0|关闭当前页面（仅单点登录时有效）", "1|跳转到指定url", "2|跳转到默认显示模块" })]
        public static string ActionAfterModuleColse 
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<string>("ActionAfterModuleColse", LoginOptionGroupName);
            }
        }

        /// <summary>
        /// Its title asks the user to confirm that the home page contains a menu module before this
        /// is turned on; declared false.
        /// </summary>
        [SystemOptionAttribute("HidePortalMenu", "隐藏门户菜单(请确认首页中存在菜单模块)", "登录", false, 22)]
        public static bool HidePortalMenu
        {
            get
            {
                return SystemOptionManager.GetSystemOptionValue<bool>("HidePortalMenu", LoginOptionGroupName);
            }
        }
    }
}
