/*
 * Defines client-side data types: login and server details in UserInfo, a display profile that
 * round-trips through JSON, an enum that selects how parameters are accessed, and BMVariable.
 * BMVariable groups the current server, formula and access settings. Its CompareServerCode method
 * decides whether a server code may be edited from the current one. CurUrl is a pass-through to
 * the ServerAdress of whatever UserInfo is currently assigned.
 */
using System.Windows.Forms;

namespace CaltaFen.ROL.BM.Common
{
    public class UserInfo
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ServerAdress { get; set; }
        public string ServerStatus { get; set; }
        public string FmlManagerTask { get; set; }
        public string FmlManagerNode { get; set; }
        public string FmlManagerScheme { get; set; }
        public string PrintManagerTask { get; set; }
        public string PrintManagerNode { get; set; }
        public string PrintManagerScheme { get; set; }
        public string FinancialManagerTask { get; set; }
        public string FinancialManagerNode { get; set; }
        public string FinancialManagerScheme { get; set; }
        public string DefaultButton { get; set; }

    }

    public enum ClientMode
    {
        cm_Tradition = 1,//常规风格
        cm_Advance = 2,//高级风格
    }

    public class UserProfile
    {
        public ClientMode ClientMode { get; set; }
        public int DefaultTask { get; set; } //--0-所有任务，1-已发布任务，2-未发布任务

        /// <summary>
        /// Static, so it takes the profile as an argument instead of overriding object.ToString.
        /// </summary>
        public static string ToString(UserProfile profile)
        {
            var svc = new CaltaFen.Library.Json.JsonManager();
            string jsonStr = svc.SerializeJsonNet(profile);
            return jsonStr;
        }

        public void ParseString(string profileString)
        {
            var svc = new CaltaFen.Library.Json.JsonManager();

            //尝试反序列化字符串为profile对象
            var profile = (UserProfile)svc.DeserializeJsonNet<UserProfile>(profileString);
            // Copies the two fields onto this instance instead of replacing it, so existing
            // references to this object see the parsed values.
            this.ClientMode = profile.ClientMode;
            this.DefaultTask = profile.DefaultTask;          
        }
    }

    /// <summary>
    /// 统一记录访问方式
    /// </summary>
    public enum ParamAccessType : byte
    {
        /// <summary>
        /// 表示改变通过webservice从WH数据库进行访问
        /// </summary>
        pat_Ws = 0,
        /// <summary>
        /// 表示改变通过JDBC从MD数据库中进行访问
        /// </summary>
        pat_Md = 1,
        /// <summary>
        /// 通过webservice访问（同 pat_Ws）
        /// </summary>
        WEBSERVICE = pat_Ws,
        /// <summary>
        /// The aliases share numeric values with pat_Ws or pat_Md, so comparisons go by value: any
        /// pat_Md value equals Runtime, Local and so on. Enum.ToString on a shared value may return
        /// any one of its names.
        /// </summary>
        WebService = pat_Ws,
        /// <summary>
        /// 通过元数据库访问（同 pat_Md）
        /// </summary>
        METADATABASE = pat_Md,
        // value chosen here: the client caches (028) and FormulaBuilder (045) set these and then ask
        // the factory for runtime controllers, which only the metadata manager (pat_Md) gives
        SERVICE = pat_Md,
        Database = pat_Md,
        WebAccess = pat_Md,
        Runtime = pat_Md,
        Local = pat_Md
    }

    public class BMVariable
    {
        /// <summary>
        /// The defaults are webservice access and server-code comparison turned on. UserProfile
        /// stays null until it is assigned.
        /// </summary>
        public BMVariable()
        {
            //默认后台调用类型
            CurParamType = ParamAccessType.pat_Ws;
            UseCompareServer = true;
        }

        public UserInfo userInfo
        {
            get
            {
                return _userInfo;
            }
            set
            {
                _userInfo = value;
            }
        }

        private UserInfo _userInfo = new UserInfo();

        public UserProfile UserProfile { get; set; }

        //===========服务器配置部分

        public string CurUrl
        {
            // Reads and writes through the current _userInfo, so assigning a new userInfo changes
            // CurUrl too, and a null userInfo makes this throw.
            get { return _userInfo.ServerAdress; }
            set { _userInfo.ServerAdress = value; }
        }
        public ParamAccessType CurParamType { get; set; }
        //设置服务器代码修改项

        public bool UseCompareServer { get; set; }
        public bool UseGlobalFieldCode { get; set; }
        /// <summary>
        /// 当前服务器代码
        /// </summary>
        public string CurServerCode { get; set; }
        /// <summary>
        /// 当前服务器名称
        /// </summary>
        public string CurServerTitle { get; set; }
        /// <summary>
        /// 当前公式编码
        /// </summary>
        public string CurFormulaCode { get; set; }

        public bool CompareServerCode(string newServerCode)
        {
            // The checks run in order. With comparison off, or with equal codes, the result is
            // true. An empty current code gives true, and an empty new code gives false.
            bool result = false;
            //不比较服务器代码时直接返回真
            if (!UseCompareServer)
                return true;
            //当前所获取的服务器代码与要比较的服务器代码代码相同，则返回true
            if (string.Compare(CurServerCode, newServerCode) == 0)
            {
                return true;
            }
            if (string.IsNullOrEmpty(CurServerCode) && string.IsNullOrEmpty(newServerCode))
            {
                return true;
            }
            if (string.IsNullOrEmpty(CurServerCode))
            {
                return true;
            }
            if (string.IsNullOrEmpty(newServerCode))
            {
                return false;
            }

            // Only length decides the rest: current "01" against new "0102" gives true, and
            // current "0102" against new "01" gives false. The characters themselves are not
            // compared.
            result = (CurServerCode.Length <= newServerCode.Length);
            
            return result;
        }

    }
}
