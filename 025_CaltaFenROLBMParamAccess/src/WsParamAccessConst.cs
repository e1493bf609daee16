/*
 * Service names and the URL builder that turn a server base URL into a web service endpoint
 * address.
 */
namespace CaltaFen.ROL.BM.ParamAccess
{
    public class WsParamAccessConst
    {
        /// <summary>
        /// These are public static fields, not constants, so assigning one at runtime changes every
        /// URL built afterwards. FloatRegionSettingWSURL below is the only const.
        /// </summary>
        public static string FileExt = ".asmx";


        public static string DataServiceUrl = "DataService";

        public static string CommonServiceUrl = "CommonService";

        public static string EntityViewServiceUrl = "EntityViewService";

        public static string FormServiceUrl = "FormService";

        public static string FormulaServiceUrl = "FormulaService";

        public static string PrintTempletServiceUrl = "PrintTempletService";

        public static string TaskServiceUrl = "TaskService";

        public static string BMBusinessServiceUrl = "BMBusinessService";

        public static string TableAuthServiceUrl = "TableAuthService";

        public static string TaskLinkServiceUrl = "TaskLinkService";

        public static string WebserviceName = "webservice";

        public static string MakeUrl(string url, string serviceName)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (!url.EndsWith("/"))
                {
                    url += "/";
                }
                url = url + WebserviceName + "/" + serviceName + FileExt;
            }
            return url;
        }

        public const string FloatRegionSettingWSURL = "FloatRegionSettingWS";
    }
}
