/*
 * Selects which user columns an export includes, and converts that choice to and from a string of
 * six parts separated by ";".
 */
namespace CaltaFen.ROL.Authority.ImportExport
{
    /// <summary>
    /// 用户导出列配置
    /// </summary>
    public class UserColConfig
    {
        /// <summary>
        /// 登录名
        /// </summary>
        public bool ShowLoginName { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public bool ShowUserName { get; set; }

        /// <summary>
        /// 是否显示关联职责
        /// </summary>
        public bool ShowLinkedRole { get; set; }

        /// <summary>
        /// 是否显示关联单位
        /// </summary>
        public bool ShowLinkedEntity { get; set; }

        /// <summary>
        /// 是否显示手机号码
        /// </summary>
        public bool ShowPhone { get; set; }


        /// <summary>
        /// 是否显示邮箱地址
        /// </summary>
        public bool ShowEmail { get; set; }

        /// <summary>
        /// 默认构造函数，默认显示登录名跟姓名
        /// </summary>
        public UserColConfig()
        {
            ShowLoginName = true;
            ShowUserName = true;
            ShowLinkedRole = false;
            ShowLinkedEntity = false;
            ShowPhone = false;
            ShowEmail = false;
        }

        /// <summary>
        /// Phone and email are not set here and stay at their default, false.
        /// </summary>
        public UserColConfig(bool showLoginName, bool showUserName, bool showLinkedRole, bool showLinkedEntity)
        {
            ShowLoginName = showLoginName;
            ShowUserName = showUserName;
            ShowLinkedRole = showLinkedRole;
            ShowLinkedEntity = showLinkedEntity;
        }

        public UserColConfig(bool showLoginName, bool showUserName, bool showLinkedRole, bool showLinkedEntity, bool showPhone, bool showEmail)
        {
            ShowPhone = showPhone;
            ShowEmail = showEmail;
            ShowLoginName = showLoginName;
            ShowUserName = showUserName;
            ShowLinkedRole = showLinkedRole;
            ShowLinkedEntity = showLinkedEntity;
        }

        /// <summary>
        /// 字符串序列化
        /// </summary>
        public string AsString()
        {
            // bool.ToString writes True or False, for example "True;True;False;True;False;False".
            // AsUserColConfig lowercases before comparing, so the string converts back to the same
            // settings.
            return string.Format("{0};{1};{2};{3};{4};{5}", ShowLoginName,ShowUserName, ShowLinkedRole, ShowLinkedEntity, ShowPhone, ShowEmail);
        }

        /// <summary>
        /// 字符串反序列化
        /// </summary>
        public static UserColConfig AsUserColConfig(string uccString)
        {
            // uccString must not be null. Parts are not trimmed, so "true; false" fails the check
            // and the method returns null.
            var uccArray = uccString.ToLower().Split(';');
            if (!CheckUccArray(uccArray))
                return null;
            // The parts map to the six-argument constructor in the same order that AsString writes
            // them.
            return new UserColConfig(uccArray[0] == "true", uccArray[1] == "true", uccArray[2] == "true", uccArray[3] == "true", uccArray[4] == "true", uccArray[5] == "true");
        }

        private static bool CheckUccArray(string[] uccArray)
        {
            // Requires exactly six parts, each exactly "true" or "false" after lowercasing;
            // anything else makes AsUserColConfig return null.
            if (uccArray.Length != 6)
                return false;
            foreach (var str in uccArray)
            {
                if (str != "true" && str != "false")
                    return false;
            }
            return true;
        }
    }
}
