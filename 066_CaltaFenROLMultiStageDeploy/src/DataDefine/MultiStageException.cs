/*
 * Exception with a message, plus message constants for common import and export failures.
 * TABLENOTEXIST has a {0} slot for a table name, so it needs string.Format before it is passed to
 * the constructor.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class MultiStageException : Exception
    {
        public const string TABLENOTEXIST = "数据表{0}不存在";
        public const string TABLEISNULL = "表集合参数为空";
        
        public const string FILEPATHNULL = "文件路径为空";

        public const string CONTEXTNOTEXISTS = "上下文信息为空";

        public const string ImportExport0 = "列集合为空";

        public const string ImportExport1 = "开始时期列不存在";
       
        public MultiStageException(string msg)
            : base(msg)
        {
            
        }

        public MultiStageException()
            : base()
        { }
    }
}
