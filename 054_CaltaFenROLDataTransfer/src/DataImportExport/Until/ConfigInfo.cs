/*
 * Carries the settings for one intermediate database: import type, user name, password, host,
 * service name, schema, Manufacturers and a data operation mode. DbDataImport reads UserName,
 * PassWord, Ip and DataBase when it creates its database link. The mode that DbDataImport switches
 * on comes from the import parameters' ImportMode, not from DoDataType here.
 */
namespace CaltaFen.ROL.DataTransfer.DataImportExport.Until
{
    /// <summary>
    /// 金税三期中间库配置参数实体类.
    /// </summary>
    public class ConfigInfo
    {
        /// <summary>
        /// 导入类型.
        /// </summary>
        public ImportType ImportType { get; set; }

        /// <summary>
        /// 用户名称.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码.
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// Ip地址.
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 数据库实例.
        /// </summary>
        public string DataBase { get; set; }

        /// <summary>
        /// 用户方案名.
        /// </summary>
        public string Schema { get; set; }

        /// <summary>
        /// 厂商.
        /// </summary>
        public string Manufacturers { get; set; }

        /// <summary>
        /// 数据操作方式.
        /// </summary>
        public DoDataType DoDataType { get; set; }

        /// <summary>
        /// 构造方法.
        /// </summary>
        public ConfigInfo(ImportType ImportType,string UserName,string PassWord,string Ip, string DataBase,string Schema,string manu,DoDataType dataType)
        {
            // Arguments are copied one to one; manu fills Manufacturers and dataType fills
            // DoDataType.
            this.ImportType = ImportType;
            this.UserName = UserName;
            this.PassWord = PassWord;
            this.Ip = Ip;
            this.DataBase = DataBase;
            this.Schema = Schema;
            this.Manufacturers = manu;
            this.DoDataType = dataType;
        }

        /// <summary>
        /// 构造方法.
        /// </summary>
        public ConfigInfo()
        {
        }
    }
}
