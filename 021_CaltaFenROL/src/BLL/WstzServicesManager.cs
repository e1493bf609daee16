namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 网速服务供应商服务
    /// </summary>
    public class WstzServicesManager
    {
        /// <summary>
        /// 用户登陆接口
        /// </summary>
        /// <returns></returns>
        public static WstzUserLoginCheck UserLoginServices()
        {
            return new WstzUserLoginCheck();
        }

        /// <summary>
        /// 数据接口
        /// </summary>
        /// <returns></returns>
        public static czreport DataServices()
        {
            return new czreport();
        }

        /// <summary>
        /// 往单位编码上添加前缀、后缀等信息
        /// </summary>
        /// <param name="compid"></param>
        /// <param name="region"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string FormatDwzdm(string compid, string region, int type)
        {
            // Builds region + compid without its first four characters + type. Example: region
            // "R", compid "ABCD123", type 1 gives "R1231". Throws if compid is shorter than four
            // characters.
            if (string.IsNullOrEmpty(compid))
            {
                return null;
            }

            return region + compid.Substring(4) + type;
        }

    }
}
