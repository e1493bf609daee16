/*
 * Storage names and the record type for parameter check results. CheckLogTableFieldConst holds the
 * log table, sequence and column names plus the SQL parameter prefix; CheckLog carries one finding
 * with its job, object, severity and repair state. A CheckLog can copy every property from another
 * log and trim its long text fields to fit their limits.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    public class CheckLogTableFieldConst
    {
        /// <summary>
        /// Prefix for bind parameter names in SQL text.
        /// </summary>
        public const String SQL_PARAM_MARK = ":";
        public const String CHECK_LOG_TABLE_NAME = "SYS_CHECKLOGTABLE";
        public const String CHECK_LOG_SEQ_NAME = "SEQ_CHECKLOG";
        public const String CL_JobId = "CL_JOBID";
        public const String CL_Id = "CL_ID";
        public const String CL_ObjectCode = "CL_OBJECTCODE";
        public const String CL_ObjectId = "CL_OBJECTID";
        public const String CL_ObjectTitle = "CL_OBJECTTITLE";
        public const String CL_ErrorInfo = "CL_ERRORINFO";
        public const String CL_Serverity = "CL_SERVERITY";
        public const String CL_EntityType = "CL_ENTITYTYPE";
        public const String CL_CheckTime = "CL_CHECKTIME";
        public const String CL_ObjectType = "CL_ObjectType";
        public const String CL_OwnerObjID = "CL_OwnerObjID";
        public const String CL_ExceptionNum = "CL_ExceptionNum";
        //记录该问题是否被修复
        public const String CL_ExceptionUpdateType = "CL_ExceptionUpdateType";
    }

    [Flags]
    public enum ExceptionUpdateType
    {
        /// <summary>
        /// There is no zero member, so a new CheckLog whose ExceptionUpdateType was never set holds
        /// 0, which matches none of these names.
        /// </summary>
        UnHandler = 1,
        Manual = 2,
        Auto = 4,
    }

    /// <summary>
    /// 检查日志的序列化对象
    /// </summary>
    [Serializable]
    public class CheckLog
    {
        #region 属性

        public Guid JobId { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public Int32 Id { get; set; }
        /// <summary>
        /// 异常对象编码
        /// </summary>
        public String ObjectCode { get; set; }
        /// <summary>
        /// 对象ID
        /// </summary>
        public Int32 ObjectId { get; set; }
        /// <summary>
        /// 异常对象名称
        /// </summary>
        public String ObjectTitle { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        public String ErrorInfo { get; set; }
        /// <summary>
        /// 异常级别
        /// </summary>
        public Enum.Serverity Serverity { get; set; }

        public Enum.MasterEntityType EntityType { get; set; }
        /// <summary>
        /// 异常时间
        /// </summary>
        public DateTime CheckTime { get; set; }


        public String ExceptionNum { get; set; }
        public String OwnerObjID { get; set; }

        /// <summary>
        /// 对象类型
        /// </summary>
        public ObjType ObjectType { get; set; }
        #endregion

        //添加异常问题的修复状态
        public ExceptionUpdateType ExceptionUpdateType { get; set; }

        #region Method
        /// <summary>
        /// 从源对象复制属性值
        /// </summary>
        /// <param name="log">源对象</param>
        public void CopyFrom(CheckLog log)
        {
            // Copies all thirteen properties one by one; strings are shared with the source, which
            // is harmless since they are immutable, and a null log throws NullReferenceException.
            Id = log.Id;
            JobId = log.JobId;
            ObjectId = log.ObjectId;
            ObjectTitle = log.ObjectTitle;
            ErrorInfo = log.ErrorInfo;
            Serverity = log.Serverity;
            ExceptionNum = log.ExceptionNum; 
            EntityType = log.EntityType;
            CheckTime = log.CheckTime;
            ObjectType = log.ObjectType;
            OwnerObjID = log.OwnerObjID;
            ObjectCode = log.ObjectCode;
            
            ExceptionUpdateType = log.ExceptionUpdateType;
        }
        /// <summary>
        /// 对字段字符长度进行检测，如果字符位数大于定义的大小，则截断，防止数据初始化失败
        /// </summary>
        public void CheckCompleted()
        {
            // Keeps only the first 300 characters of ObjectTitle, e.g. a 350-character title loses
            // its last 50; null or empty titles are left alone.
            if (!String.IsNullOrEmpty(this.ObjectTitle) && this.ObjectTitle.Length > 300)
            {
                this.ObjectTitle = this.ObjectTitle.Substring(0, 300);
            }
            // ErrorInfo is capped the same way at 1000 characters; a value of exactly 1000 is kept
            // whole.
            if (!String.IsNullOrEmpty(this.ErrorInfo) && this.ErrorInfo.Length > 1000)
            {
                this.ErrorInfo = this.ErrorInfo.Substring(0, 1000);
            }
        }
        #endregion
    }
}
