using System; 
using System.Xml.XPath; 
using System.Text; 
using CaltaFen.ROL.DataTransfer.Interface; 
using CaltaFen.ROL.Definitions; 

namespace CaltaFen.ROL.DataTransfer.PublicClass 
{
    /// <summary> 
    /// 上报XML文档结构 
    /// </summary> 
    public class ClientXmlNode 
    {
        /// <summary>
        /// 根节点
        /// </summary>
        public const string TagRoot = "root"; 
        /// <summary> 
        /// 实体节点 
        /// </summary> 
        public const string TagEntitys = "entitys"; 
        /// <summary>
        /// 实体
        /// </summary>
        public const string TagEntity = "E";
        /// <summary> 
        /// 传输实体节点 
        /// </summary> 
        public const string TagTransport = "transport"; 
        /// <summary> 
        /// 表节点 
        /// </summary> 
        public const string TagTables = "forms"; 
        /// <summary> 
        /// 任务标识属性 
        /// </summary>
        public const string AttrTask = "taskSign"; 
        /// <summary> 
        /// 期间属性 
        /// </summary> 
        public const string AttrPeriod = "period"; 
        /// <summary> 
        /// 编码格式 
        /// </summary> 
        public const string AttrEncodingName = "encoding"; 
        /// <summary> 
        /// 数据库区划属性 
        /// </summary> 
        public const string AttrDataAreaCode = "dataAreaCode"; 
        /// <summary> 
        /// 是否对报表数据做数据兼容性检测 
        /// </summary> 
        public const string AttrIsErrorCheck = "IsErrorCheck";
        /// <summary> 
        /// 分隔符属性
        /// </summary>
        public const string AttrSplit = "split";
        /// <summary>
        /// 强制存档
        /// </summary>
        public const string AttrIsEnforceReport = "isEnforceReport";
        /// <summary>
        /// 字段值属性
        /// </summary>
        public const string AttrFieldValue = "v";
        /// <summary> 
        /// 字段相关名属性 
        /// </summary> 
        public const string AttrRelationField = "r";
        /// <summary> 
        /// 代码域
        /// </summary> 
        public const string AttrDWZDMGC = "GC";
        /// <summary> 
        /// 代码域上级
        /// </summary> 
        public const string AttrDWZDMCDGC = "CDGC"; 
        /// <summary> 
        /// 数据块长度属性 
        /// </summary> 
        public const string AttrBlockLen = "blockLen";
        /// <summary> 
        /// 数据总长度属性 
        /// </summary> 
        public const string AttrTotalLen = "totalLen"; 
        /// <summary> 
        /// 等待时间 
        /// </summary> 
        public const string AttrWaitingTime = "waitingTime"; 
        /// <summary> 
        /// 实体键值属性 
        /// </summary> 
        public const string AttrClientEntityKey = "v";
        /// <summary>
        /// 斜线常量
        /// </summary>
        public const string XieXian = "/"; 
        /// <summary> 
        /// True 
        /// </summary> 
        public const string True = "1"; 
        /// <summary> 
        /// False 
        /// </summary> 
        public const string False = "0"; 
 
        /// <summary> 
        /// Root元素 
        /// </summary> 
        /// <returns></returns> 
        public static string GetRootPath() 
        {
            // The resulting path is "/root".
            StringBuilder sbPath = new StringBuilder("/"); 
            sbPath.Append(TagRoot); 
            return sbPath.ToString(); 
        }
        /// <summary> 
        /// Tables元素路径 
        /// </summary> 
        /// <returns>数据表元素路径</returns> 
        public static string GetTablesPath() 
        { 
            // The resulting path is "/root/forms". The client format names the tables element
            // "forms", while the server format uses "tables".
            StringBuilder sbPath = new StringBuilder(ClientXmlNode.GetRootPath()); 
            sbPath.Append("/").Append(TagTables); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// Entitys元素路径 
        /// </summary> 
        /// <returns>Entitys元素路径</returns> 
        public static string GetEntitysPath() 
        { 
            StringBuilder sbPath = new StringBuilder(ClientXmlNode.GetRootPath()); 
            sbPath.Append("/").Append(TagEntitys); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// 获取某表路径数据 
        /// </summary> 
        /// <param name="tableCode">表编码</param> 
        /// <returns>第一个匹配的表结构</returns> 
        public static string GetTablePath(string tableCode) 
        { 
            // For example, "T01" gives "/root/forms/T01".
            return string.Format("{0}{1}{2}", GetTablesPath(), XieXian, tableCode); 
        } 

    }

    /// <summary> 
    /// 数据中心XML路径格式 
    /// </summary> 
    public class ServerXmlNode
    {
        /// <summary> 
        /// 根元素名称 
        /// </summary> 
        public const string TagRoot = "root"; 
        /// <summary> 
        /// 数据包标识 
        /// </summary> 
        public const string TagFd = "fd"; 
        /// <summary> 
        /// 数据路径 
        /// </summary> 
        public const string TagTables = "tables"; 
        /// <summary> 
        /// 报表标识 
        /// </summary> 
        public const string TagTable = "table"; 
        /// <summary> 
        /// 实体标识 
        /// </summary> 
        public const string TagEntitys = "entitys"; 
        /// <summary> 
        /// 实体标识 
        /// </summary> 
        public const string TagEntity = "E"; 
        /// <summary> 
        /// 实体传输路径 
        /// </summary> 
        public const string TagTransport = "transport"; 
        /// <summary> 
        /// 标识属性 
        /// </summary> 
        public const string AttrTaskSign = "taskSign"; 
        /// <summary>
        /// 任务标识前缀代码
        /// </summary>
        public const string AttrTaskPrefix = "taskPrefix";
        /// <summary> 
        /// 数据区划标识属性 
        /// </summary> 
        public const string AttrDataAreaCode = "dataAreaCode"; 
        /// <summary> 
        /// 编码属性
        /// </summary>
        public const string AttrEncodingName = "encoding";
        /// <summary> 
        /// 期间标识属性 
        /// </summary>
        public const string AttrPeriod = "period";
        /// <summary>
        /// 分割符属性
        /// </summary>
        public const string AttrSplit = "split";
        /// <summary>
        /// 封装
        /// </summary>
        public const string AttrEnclose = "enclose";
        /// <summary> 
        /// 是否对报表数据做数据兼容性检测 
        /// </summary> 
        public const string AttrIsErrorCheck = "IsErrorCheck"; 
        /// <summary> 
        /// 日期格式 
        /// </summary> 
        public const string AttrDateFormat = "dateFormat"; 
        /// <summary> 
        /// 组合主键标识符 
        /// </summary> 
        public const string AttrPrimarySplit = "primarySplit";
        /// <summary> 
        /// 数据库表名属性 
        /// </summary> 
        public const string AttrDbTableName = "dbTableName";
        /// <summary> 
        /// 配置表名属性 
        /// </summary> 
        public const string AttrDbTempTableName = "dbTempTableName"; 
        /// <summary> 
        /// 表类型属性 
        /// </summary> 
        public const string AttrTableType = "t";
        /// <summary> 
        /// 数据名称属性 
        /// </summary> 
        public const string AttrDataName = "dataName";
        /// <summary> 
        /// 主键属性 
        /// </summary> 
        public const string AttrPrimary = "primary";
        /// <summary> 
        /// 单位主键 
        /// </summary> 
        public const string AttrDwzdmPrimary = "dwzdm";
        /// <summary> 
        /// 时期主键 
        /// </summary> 
        public const string AttrPeriodPrimay = "sq";
        /// <summary> 
        /// 字段代码属性 
        /// </summary> 
        public const string AttrFieldCode = "v";
        /// <summary>
        /// 字段相关属性
        /// </summary>
        public const string AttrRelationField = "r";
        /// <summary> 
        /// 是否为枚举内容 
        /// </summary> 
        public const string AttrIsEnumContent = "em"; 
        /// <summary> 
        /// 枚举文件名属性 
        /// </summary> 
        public const string AttrEnumFileName = "emf"; 
        /// <summary> 
        /// 列名 
        /// </summary> 
        public const string AttrTitle = "t"; 
        /// <summary> 
        /// 长度 
        /// </summary> 
        public const string AttrLen = "l";
        /// <summary> 
        /// 数据库表字段名 
        /// </summary> 
        public const string AttrDbFieldName = "dbf";
        /// <summary> 
        /// 唯一属性 
        /// </summary> 
        public const string AttrUnique = "U";
        /// <summary> 
        /// 是否可空属性 
        /// </summary> 
        public const string AttrCanNull = "N";
        /// <summary> 
        /// 主键属性 
        /// </summary> 
        public const string AttrFieldPrimary = "p";
        /// <summary> 
        /// 类型属性 
        /// </summary> 
        public const string AttrType = "T";
        /// <summary> 
        /// 客户端实体键值属性 
        /// </summary> 
        public const string AttrClientEntityValue = "v";
        /// <summary>
        /// 标题
        /// </summary>
        public const string AttrEntityTitle = "t";
        /// <summary> 
        /// 上级元素 
        /// </summary> 
        public const string AttrEntityParent = "p"; 
        /// <summary>
        /// 实体键值属性 
        /// </summary> 
        public const string AttrServerEntityKey = "s"; 
        /// <summary> 
        /// 实体键值属性 
        /// </summary> 
        public const string AttrClientEntityKey = "v";
        /// <summary>
        /// True
        /// </summary>
        public const string True = "1"; 
        /// <summary> 
        /// False 
        /// </summary> 
        public const string False = "0"; 
        /// <summary> 
        /// 斜线 
        /// </summary> 
        public static char XieXian = '/'; 
        /// <summary> 
        /// 星号 
        /// </summary> 
        public static char Star = '*'; 
        /// <summary> 
        /// 中括号 
        /// </summary> 
        public static char[] ZhongKuoHao = new char[] { '[', ']' };
        /// <summary> 
        /// 字段属性个数 
        /// </summary> 
        public const int FieldAttrCount = 7; 
        /// <summary> 
        /// 实体状态属性 
        /// </summary> 
        public const string AttrEntityStatus = "entityStatus"; 
        /// <summary> 
        /// 数据块长度属性 
        /// </summary> 
        public const string AttrBlockLen = "blockLen"; 
        /// <summary> 
        /// 数据总长度属性 
        /// </summary> 
        public const string AttrTotalLen = "totalLen"; 
        /// <summary> 
        /// 等待时间 
        /// </summary> 
        public const string AttrWaitingTime = "waitingTime"; 
        /// <summary> 
        /// 精度属性 
        /// </summary> 
        public const string AttrPrecise = "precise";
        /// <summary> 
        /// 默认值属性 
        /// </summary> 
        public const string AttrDefaultValue = "dv"; 
        /// <summary> 
        /// 强制存档 
        /// </summary> 
        public const string AttrIsEnfoceLoad = "isEnforceReport";
        /// <summary> 
        /// 代码域
        /// </summary>
        public const string AttrDWZDMGC = "GC";
        /// <summary> 
        /// 代码域上级 
        /// </summary> 
        public const string AttrDWZDMCDGC = "CDGC";
        /// <summary> 
        /// 正则表达式使用的 
        /// </summary> 
        public const string AttrFlag = "@"; 
        /// <summary> 
        /// Root元素 
        /// </summary> 
        /// <returns></returns> 
        public static string GetRootPath() 
        { 
            // A char argument would pick the StringBuilder(int capacity) overload, so the separator
            // char is converted to a string here. The resulting path is "/root".
            StringBuilder sbPath = new StringBuilder(ServerXmlNode.XieXian.ToString()); 
            sbPath.Append(TagRoot); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// Tables元素路径 
        /// </summary> 
        /// <returns>数据表元素路径</returns> 
        public static string GetTablesPath() 
        { 
            // The resulting path is "/root/tables".
            StringBuilder sbPath = new StringBuilder(ServerXmlNode.GetRootPath()); 
            sbPath.Append(XieXian).Append(TagTables); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// Entitys元素路径 
        /// </summary> 
        /// <returns>Entitys元素路径</returns> 
        public static string GetEntitysPath() 
        { 
            StringBuilder sbPath = new StringBuilder(ServerXmlNode.GetRootPath()); 
            sbPath.Append(XieXian).Append(TagEntitys); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// 获取某表路径数据 
        /// </summary> 
        /// <param name="tableCode">表编码</param> 
        /// <returns>第一个匹配的表结构</returns> 
        public static string GetTablePath(string tableCode) 
        { 
            // For example, "T01" gives "/root/tables/T01".
            return string.Format("{0}{1}{2}", GetTablesPath(), XieXian, tableCode); 
        }
 
        /// <summary> 
        /// 获取数据包标示路径 
        /// </summary>
        /// <returns>数据包标示路径</returns>
        public static string GetTagField()
        {
            return string.Format("{0}{1}{2}{3}{4}", GetTablesPath(), XieXian, Star, XieXian, ServerXmlNode.TagFd);
        }
    }

    /// <summary> 
    /// 误码过滤Xml文档 
    /// </summary> 
    public class ErrorFilterXmlNode 
    {
        /// <summary> 
        /// 错误节点 
        /// </summary> 
        public const string TagErrors = "Error";
        /// <summary>
        /// 用户名属性
        /// </summary>
        public const string AttrUserName = "userName";
        /// <summary> 
        /// 任务标识属性 
        /// </summary> 
        public const string AttrTaskSign = "taskSign";
        /// <summary> 
        /// 期间标识属性 
        /// </summary>
        public const string AttrPeriod = "period";
        /// <summary>
        /// 上报时间 UpLoadTime
        /// </summary>
        public const string AttrUpLoadTime = "upLoadTime";
        /// <summary> 
        /// 表节点 
        /// </summary> 
        public const string TagTables = "tables";
        /// <summary> 
        /// 实体节点 
        /// </summary> 
        public const string TagEntitys = "entitys";
        /// <summary>
        /// Root元素 
        /// </summary>
        /// <returns></returns> 
        public static string GetRootPath()
        {
            // The root element of this document is "Error", so its path is "/Error".
            StringBuilder sbPath = new StringBuilder("/"); 
            sbPath.Append(TagErrors); 
            return sbPath.ToString(); 
        }
 
        /// <summary> 
        /// Tables元素路径 
        /// </summary> 
        /// <returns>数据表元素路径</returns> 
        public static string GetTablesPath() 
        { 
            StringBuilder sbPath = new StringBuilder(GetRootPath()); 
            sbPath.Append("/").Append(TagTables); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// Entitys元素路径 
        /// </summary> 
        /// <returns>Entitys元素路径</returns> 
        public static string GetEntitysPath() 
        { 
            StringBuilder sbPath = new StringBuilder(GetRootPath()); 
            sbPath.Append("/").Append(TagEntitys); 
            return sbPath.ToString(); 
        } 
        /// <summary> 
        /// 斜线常量 
        /// </summary> 
        public const string XieXian = "/"; 
    }
 
    /// <summary> 
    /// 数据加载错误信息 
    /// </summary> 
    public class DataLoadError 
    { 
 
        /// <summary> 
        /// 用户名或密码错误 
        /// </summary> 
        public const string UserInfoError = "用户名或密码错误"; 
    }

    /// <summary> 
    /// 时间操作
    /// </summary>
    public class DateTimeOper
    {
        /// <summary>
        /// 统一日期格式
        /// </summary>
        public const string DateFormatString = "yyyy-MM-dd HH:mm:ss"; 
        /// <summary> 
        /// 获取当前时间字符串 
        /// </summary> 
        /// <returns></returns> 
        public static string GetNowDateTimeString() 
        { 
            // This uses local time with a 24-hour clock, e.g. "2024-01-05 14:03:09". The output
            // follows the current culture's digits and separators.
            return DateTime.Now.ToString(DateFormatString); 
        }
        /// <summary> 
        /// 获取时间字符串
        /// </summary> 
        public static string GetDateTimeString(DateTime time) 
        { 
            return time.ToString(DateFormatString); 
        }

    }

    /// <summary> 
    /// 实体XML文档中获取属性键值 
    /// </summary> 
    public class EntityValueParseForXml 
    { 
        /// <summary>
        /// 强制前缀
        /// </summary>
        public const string PrefixEntity = "E"; 
        /// <summary> 
        /// 通过实体键值获取xml节点名 
        /// </summary> 
        /// <param name="entityValue">实体键值</param> 
        /// <returns>节点名称</returns> 
        public static string GetXmlNodeByEntityValue(string entityValue) 
        { 
            // The node name and the entity key are currently the same string in both directions.
            // PrefixEntity is not applied.
            return entityValue; 
        }
        /// <summary> 
        /// 通过xml节点名获取实体键值 
        /// </summary> 
        /// <param name="nodeName">节点名</param> 
        /// <returns>实体键值</returns> 
        public static string GetEntityValueByXmlNode(string nodeName) 
        { 
            return nodeName; 
        } 
    } 
} 
