/*
 * Exception raised by import and export code, carrying either a custom message or one of the fixed
 * message texts declared on it.
 */
using System;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    public class ImportExportException : Exception
    {
        #region 成员变量定义

        /// <summary>
        /// {0} is a placeholder for the missing table's name, to be filled in with string.Format.
        /// </summary>
        public const string TABLENOTEXIST = "数据表{0}不存在";

        public const string TABLEISNULL = "表集合参数为空";

        public const string FILEPATHNULL = "文件路径为空";

        public const string CONTEXTNOTEXISTS = "上下文信息为空";

        public const string ImportExport0 = "列集合为空";

        public const string ImportExport1 = "开始时期列不存在";
        #endregion

        #region 成员方法定义

        /// <summary>
        /// 带参数的构造方法
        /// </summary>
        /// <param name="msg"></param>
        public ImportExportException(string msg) : base(msg)
        { }

        public ImportExportException():base()
        { }
        #endregion
    }
}
