/*
 * Defines the exception type raised by the data upload and download code, together with a
 * catalogue of fixed Chinese message strings that callers pass to its constructors. The constants
 * carry no behaviour of their own. One static helper builds a message from a table definition and
 * a count, which the caller then passes to the exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    /// <summary>
    /// Adds no fields, codes or overrides to ApplicationException, so the only things that tell one
    /// failure from another are the message text and any inner exception.
    /// </summary>
    public class DataUpDownLoadException : ApplicationException
    {
        /// <summary>
        /// These are const fields, so their text is copied into every assembly that references
        /// them. Editing a message therefore has no effect on another assembly until that assembly
        /// is recompiled.
        /// </summary>
        public const string FindEntityViewFailed = "实体视图查找失败";
        public const string ModifyMaxCountError = "count值小于原有的请求管理器的请求最大数，修改错误！";
        public const string CanntCreateRequest = "线程数已达到上限，创建失败！";
        public const string CanntFindClientRootNode = "无法找到客户端XML的根节点";
        public const string ClientRootNodeCountWrong = "客户端根节点异常（个数不止一个）";
        public const string CanntFindAttrTaskPeriod = "无法找到根节点中的任务和时期属性";
        public const string CanntFindNode = "节点没有找到";
        public const string CanntLoadXml = "加载Xml字符串或文件出错";
        public const string CanntInsertNode = "不能插入节点！";
        public const string FileIsOpened = "文件已经打开!";
        public const string NoFileOrDirectory = "文件夹或文件不存在";
        public const string CanntCreateFile = "文件无法创建！";
        public const string CanntWriteFile = "无法向文件中写入信息";
        public const string CanntCloseFile = "无法关闭文件";
        public const string FileOperWrong = "文件操作错误！";
        public const string OrderError = "数据传输顺序错误";
        public const string NullReference = "传入的对象为Null！";
        public const string CanntFindTable = "查找表单失败";
        public const string BatchExcuteError = "执行命令行批处理文件出错！";
        public const string GuidEmptyError = "GUID为空";
        public const string FilePathOperIsNull = "缺少参数FileOper，或者FileOper为空";
        public const string FilterOperIsNull = "缺少参数FilterOper，或者FilterOper对象为空";
        public const string ConstraintTransportIsNull = "缺少参数ConstraintTransport,或者ConstraintTransport对象为空";
        public const string QueryTableError = "查询表出错";
        public const string CompareTableError = "对比表出错";
        public const string UserInfoError = "登录异常，请重试";
        public const string NoUserName = "请输入用户名";
        public const string GuidError = "查询不到此Guid值";
        public const string String2ByteError = "字符串转换成字节错误！";
        public const string Byte2StringError = "字节转换成字符串错误！";
        public const string CanntFindForm = "表单没有找到";
        public const string AllFormIsFiltered = "所有的表单由于没有权限或者不存在都被过滤";
        public const string AllEntityIsFiltered = "所有的实体都被过滤，没有实体可以上传";
        public const string NoEntity = "没有传入任何实体，请检查";
        public const string FieldFullNameParseWrong = "指标全名称解析错误";
        public const string NoTableDefines = "没有存储表";
        public const string NoDwTableDefine = "没有单位这张存储表";
        public const string NoFormInfos = "没有任何表单";
        public const string NoTempTableNames = "没有传入临时存储表名";
        public const string TableNumberDiffTempNames = "传入的需创建的存储表和临时存储表名数目不一致";
        public const string NoFilterEntityFiles = "没有找到传入的实体过滤文件";
        public const string IllegalFilterEntityFiles = "传入的实体过滤文件过多";
        public const string IllegalEntitys = "传入的实体节点部分不存在";
        public const string ApplyTempAreaFailure = "申请临时分区失败，请重试";
        public const string CanntFindDataAreaInfo = "没有查找到正确的临时分区";
        public const string NoFormType = "此种表单类型不存在!";
        public const string IllegalData = "传入的数据不合法";
        public const string TableIsExist = "表单已经存在，检查是否有错误";
        public const string TableIsNotExist = "表单不存在，请先建立表单";
        public const string TablesIsNotExist = "表单列表不存在，请检查";
        public const string EntityIsExist = "实体在缓存中已经存在，检查是否有错误";
        public const string EntityIsNotExist = "实体不存在，请检查";
        public const string FieldTypeError = "指标类型错误";
        public const string NoFieldInTableInfo = "没有找到任何指标，请检查TableInfo";
        public const string DbUserIdIsNull = "数据库用户名异常，请检查";
        public const string DbDataSourceIsNull = "数据库数据源异常，请检查";
        public const string NoEntityTableCode = "没有设置实体表Code，请先设置！";
        public const string DeleteFileError = "delete文件异常,请检查!";
        public const string CancelGuidError = "没有此项上传信息，请检查";

        /// <summary>
        /// Use with one of the constants above or with a message built by LackPrimaryKey.
        /// </summary>
        public DataUpDownLoadException(string errorMsg)
            : base(errorMsg)
        {
        }

        /// <summary>
        /// Keeps the caught exception as InnerException, so its stack trace and type stay available
        /// alongside the catalogue message.
        /// </summary>
        public DataUpDownLoadException(string errorMsg, Exception e)
            : base(errorMsg, e)
        {
        }

        /// <summary>
        /// Returns message text only and does not throw; the caller decides whether to raise it. A
        /// null tableDefine throws NullReferenceException as soon as Code is read. For example,
        /// Code "T1", BizKeyFieldCount 3 and primaryCount 2 give "表T1的主键个数为3，大于2".
        /// </summary>
        public static string LackPrimaryKey(TableDefine tableDefine, int primaryCount)
        {
            StringBuilder sb = new StringBuilder();
            // The integers are appended using their default string form. Both counts appear only
            // in the message; nothing here compares them.
            sb.Append("表").Append(tableDefine.Code).Append("的主键个数为").Append(tableDefine.BizKeyFieldCount).Append("，大于").Append(primaryCount);
            return sb.ToString();
        }
    }
}
