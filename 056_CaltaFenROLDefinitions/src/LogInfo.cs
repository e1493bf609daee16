/*
 * Log record that extends the framework LogInfo, implements ISystemLog and names its log manager
 * through UsingLogManager. Its setters validate as values arrive: text longer than its limit (300
 * characters, 1000 for LogDetail) throws ArgumentException carrying the value, and the
 * length-checked fields and OperatorTime turn null into an empty string. OperateUser and
 * CurrentTask must parse as integers only while checking is on and TaskId is zero or less, so
 * TaskId has to be set before them to skip that test.
 */
using System;
using System.Web;
using CaltaFen.Framework.Objects;
using CaltaFen.Nep.DataAccess.Objects;
using CaltaFen.Nep.Log;
using CaltaFen.Nep.SAL;
using CaltaFen.Nep.Utility;


namespace CaltaFen.ROL.Definitions
{
    [UsingLogManager("CaltaFen.ROL.dll", "CaltaFen.ROL.DefinitionImpl.RoLogManager")]
    public class LogInfo : CaltaFen.Nep.Log.LogInfo, ISystemLog
    {
        /// <summary>
        /// 日志所属任务
        /// </summary>
        public Int32 TaskId
        {
            get; set;
        }

       /// <summary>
       /// Private auto-properties serve as backing storage for the validated public properties.
       /// </summary>
       private string _logType { get; set; }
       /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType
        {
            get
            {
                return _logType;
            }
            set
            {
                // A 301-character type throws; exactly 300 characters is accepted.
                if (value != null && value.Length > 300)
                {
                    throw new ArgumentException("日志创建异常：日志类型超出字段最大长度！信息：" + value);
                }
                _logType = value ?? "";
            }
        }

        private string _parentModule { get; set; }
       /// <summary>
        /// 模块名称
        /// </summary>
        public string ParentModule
        {
            get
            {
                return _parentModule;
            }
            set
            {
                if (value != null && value.Length > 300)
                {
                    throw new ArgumentException("日志创建异常：模块名称超出字段最大长度！信息：" + value);
                }
                _parentModule = value ?? "";
            }
        }

        private string _logDetail { get; set; }
       /// <summary>
        /// 日志信息
        /// </summary>
        public string LogDetail
        {
            get
            {
                return _logDetail;
            }
            set
            {
                // Detail allows up to 1000 characters, more than the 300 the other text fields
                // allow.
                if (value != null && value.Length > 1000)
                {
                    throw new ArgumentException("日志创建异常：日志描述超出字段最大长度！信息：" + value);
                }
                _logDetail = value ?? "";
            }
        }
        private string _operateUser{get;set;}
       /// <summary>
        /// 操作用户
        /// </summary>
        public string OperateUser
        {
            get
            {
                return _operateUser;
            }
            set
            {
                // A null value skips the parse and is stored as null, not as an empty string the
                // way the text fields store it.
                if (value != null && _isCheck && TaskId <= 0)
                {
                    try
                    {
                        // Only FormatException is translated; a numeric string too large for an
                        // int, such as "99999999999", raises OverflowException from int.Parse
                        // unchanged.
                        int a = int.Parse(value);
                    }
                    catch (FormatException)
                    {
                        throw new ArgumentException("日志创建异常：操作用户值格式违法，应为数字！信息：" + value);
                    }
                }
                _operateUser = value;
            }
        }
        private string _computeName { get; set; }
       /// <summary>
        /// 计算机名称
        /// </summary>
        public string ComputerName
        {
            get
            {
                return _computeName;
            }
            set
            {
                if (value != null && value.Length > 300)
                {
                    throw new ArgumentException("日志创建异常：计算机名称超出字段最大长度！信息：" + value);
                }
                _computeName = value ?? "";
            }
        }
        private string _operatorTime{get;set;}
       /// <summary>
        /// 操作时间
        /// </summary>
        public string OperatorTime
        {
            get
            {
                return _operatorTime;
            }
            set
            {
                if (value != null)
                {
                    try
                    {
                        // DateTime.Parse uses the current culture, and the parsed value serves
                        // only as a check: the original string is what gets stored.
                        DateTime a = DateTime.Parse(value);
                    }
                    catch (FormatException)
                    {
                        throw new ArgumentException("日志创建异常：日志记录时间值格式违法，应为日期！信息：" + value);
                    }
                }
                // A null value skips the parse above and is stored as an empty string.
                _operatorTime = value ?? "";
            }
        }
        /// <summary>
        /// 额外信息
        /// </summary>
        public string Information{get;set;}
                   
        private string _filtertag { get; set; }
      /// <summary>
       /// 内部过滤标签
       /// </summary>
       public string filtertag
       {
           get
           {
               return _filtertag;
           }
           set
           {
               if (value != null && value.Length > 300)
               {
                   throw new ArgumentException("日志创建异常：内部过滤标签超出字段最大长度！信息：" + value);
               }
               _filtertag = value ?? "";
           }
       }
        private string _currentTask { get; set; }
      /// <summary>
       /// 操作任务
        /// </summary>
       public string CurrentTask
       {
           get
           {
               return _currentTask;
           }
           set
           {
               // LogUtils sets this from an int's string form, so that path always passes the
               // integer test.
               if (value != null && _isCheck && TaskId <= 0)
               {
                   try
                   {
                       int a = int.Parse(value);
                   }
                   catch (FormatException)
                   {
                       throw new ArgumentException("日志创建异常：操作任务值格式违法，应为数字！信息：" + value);
                   }
               }
               _currentTask = value;
           }
       }

        private string _currentDataArea { get; set; }
      /// <summary>
       /// 数据区域
        /// </summary>
       public string CurrentDataArea
       {
           get
           {
               return _currentDataArea;
           }
           set
           {
               if (value != null && value.Length > 300)
               {
                   throw new ArgumentException("日志创建异常：数据区域超出字段最大长度！信息：" + value);
               }
               _currentDataArea = value ?? "";
           }
       }

       /// <summary>
       /// Defaults to true, so the parameterless constructor keeps the integer checks on;
       /// LogInfo(false) turns off only the OperateUser and CurrentTask checks, while length and
       /// date checks still run.
       /// </summary>
       bool _isCheck = true;
       /// <summary>
       /// 是否需要检查日志的合法性
       /// </summary>
       /// <param name="isCheck">是否检查日志合法性</param>
       public LogInfo(bool isCheck)
       {
           _isCheck = isCheck;
       }


       public LogInfo()
        {            
        }

        /// <summary>
        /// Lists every field on one line; long LogDetail values appear in full.
        /// </summary>
        public override string ToString()
        {
            return string.Format("TaskId: {0}, LogType: {1}, ParentModule: {2}, LogDetail: {3}, OperateUser: {4}, ComputerName: {5}, OperatorTime: {6}, Information: {7}, filtertag: {8}, CurrentTask: {9}, CurrentDataArea: {10}",
                TaskId, LogType, ParentModule, LogDetail, OperateUser, ComputerName, OperatorTime, Information, filtertag, CurrentTask, CurrentDataArea);
        }
    }
}
