/*
 * Gives the center-service login settings by reading appSettings on every access, with nothing
 * cached here. A missing key gives null.
 */
using System.Configuration;

namespace CaltaFen.ROL.Maintain
{
    /// <summary>
    /// 中心服务的登录信息，取自配置文件 appSettings：CenterService.Name、CenterService.Password、
    /// CenterService.Url（服务器地址，其下为 webservice/*.asmx）
    /// </summary>
    public static class CenterServiceConfig
    {
        /// <summary>
        /// 登录中心服务的用户名
        /// </summary>
        public static string Name
        {
            get { return ConfigurationManager.AppSettings["CenterService.Name"]; }
        }

        /// <summary>
        /// 登录中心服务的密码
        /// </summary>
        public static string Password
        {
            get { return ConfigurationManager.AppSettings["CenterService.Password"]; }
        }

        /// <summary>
        /// 中心服务的服务器地址
        /// </summary>
        public static string Url
        {
            get { return ConfigurationManager.AppSettings["CenterService.Url"]; }
        }
    }
}
