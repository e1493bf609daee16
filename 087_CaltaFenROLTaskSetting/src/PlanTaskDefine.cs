/*
 * Holds one plan task's settings and maps them from query rows. PlanTaskDefine adds the task's
 * code, group, type, schedule window, account, cycle, retry and delayed-abort fields to
 * BaseDefine's ID, Title and Order. CheckAndComplete enforces the required code and title, and
 * CopyFrom overwrites every field from another instance. Two implicit conversions from
 * DataReaderProxy build entities: the single-entity one reads at most one row, and the list one
 * drains the reader. Both expect the same column layout, ordinals 0 to 17 plus the named columns
 * PT_IsDelayAbort and PT_DelayTime, so a change to the query must be matched in both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.TaskSetting
{
    public class PlanTaskDefine : BaseDefine
    {
        private string _taskCode;
        /// <summary>
        /// Required: CheckAndComplete rejects a null or empty value.
        /// </summary>
        public string TaskCode
        {
            get { return _taskCode; }
            set { _taskCode = value; }
        }

        private string _taskDescription;
        public string TaskDescription
        {
            get { return _taskDescription; }
            set { _taskDescription = value; }
        }

        private int _taskGroupId;
        public int TaskGroupID
        {
            get { return _taskGroupId; }
            set { _taskGroupId = value; }
        }

        private int _taskTypeId;
        public int TaskTypeID
        {
            get { return _taskTypeId; }
            set { _taskTypeId = value; }
        }

        private string _taskTypeSetInfo;
        public string TaskTypeSetInfo
        {
            get { return _taskTypeSetInfo; }
            set { _taskTypeSetInfo = value; }
        }

        private DateTime _taskStartTime;
        public DateTime TaskStartTime
        {
            get { return _taskStartTime; }
            set { _taskStartTime = value; }
        }

        private DateTime _taskStopTime;
        public DateTime TaskStopTime
        {
            get { return _taskStopTime; }
            set { _taskStopTime = value; }
        }

        private string _taskAccount;
        public string TaskAccount
        {
            get { return _taskAccount; }
            set { _taskAccount = value; }
        }

        private string _accountPassword;
        public string AccountPassword
        {
            get { return _accountPassword; }
            set { _accountPassword = value; }
        }

        private string _cycleType;
        public string CycleType
        {
            get { return _cycleType; }
            set { _cycleType = value; }
        }

        private string _cycleTypeSetInfo;
        public string CycleTypeSetInfo
        {
            get { return _cycleTypeSetInfo; }
            set { _cycleTypeSetInfo = value; }
        }

        private int _isUse;
        public int IsUse
        {
            get { return _isUse; }
            set { _isUse = value; }
        }

        private int _isRetry;
        public int IsRetry
        {
            get { return _isRetry; }
            set { _isRetry = value; }
        }

        private int _retryCount;
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryCount
        {
            get { return _retryCount; }
            set { _retryCount = value; }
        }

        private int _retryTime;
        /// <summary>
        /// 重试间隔时间
        /// </summary>
        public int RetryTime
        {
            get { return _retryTime; }
            set { _retryTime = value; }
        }
        
        /// <summary>
        ///  是否延期中止
        /// </summary>
        private int _isDelayAbort;

        public int IsDelayAbort
        {
            get { return _isDelayAbort; }
            set { _isDelayAbort = value; }
        }
        /// <summary>
        /// 延期时长
        /// </summary>
        private int _delayMinute;

        public int DelayMinute
        {
            get { return _delayMinute; }
            set { _delayMinute = value; }
        }

        /// <summary>
        /// Throws a plain Exception with a Chinese message when TaskCode or Title is null or empty;
        /// no other field is checked and nothing is filled in.
        /// </summary>
        public override void CheckAndComplete()
        {
            if (string.IsNullOrEmpty(this.TaskCode))
                throw new Exception("计划任务代码不能为空！");
            if (string.IsNullOrEmpty(this.Title))
                throw new Exception("计划任务名称不能为空！");
        }

        /// <summary>
        /// Copies every property, including ID, Title and Order from BaseDefine, so this object
        /// becomes a full copy of targetObj and not just of its editable fields; a null targetObj
        /// throws NullReferenceException on the first assignment.
        /// </summary>
        public void CopyFrom(PlanTaskDefine targetObj)
        {
            this.ID = targetObj.ID;
            this.TaskCode = targetObj.TaskCode;  
            this.Title = targetObj.Title;
            this.TaskDescription = targetObj.TaskDescription;
            this.TaskGroupID = targetObj.TaskGroupID;
            this.TaskTypeID = targetObj.TaskTypeID;
            this.TaskTypeSetInfo = targetObj.TaskTypeSetInfo;
            this.Order = targetObj.Order;
            this.TaskStartTime = targetObj.TaskStartTime;
            this.TaskStopTime = targetObj.TaskStopTime;
            this.TaskAccount = targetObj.TaskAccount;
            this.AccountPassword = targetObj.AccountPassword;
            this.CycleType = targetObj.CycleType;
            this.CycleTypeSetInfo = targetObj.CycleTypeSetInfo;
            this.IsUse = targetObj.IsUse;
            this.IsRetry = targetObj.IsRetry;
            this.RetryCount = targetObj.RetryCount;
            this.RetryTime = targetObj.RetryTime;
            this.IsDelayAbort = targetObj.IsDelayAbort;
            this.DelayMinute = targetObj.DelayMinute;
        }

        /// <summary>
        /// Advances the reader by one row and maps it, or returns null when there is no row; any
        /// further rows stay unread. Columns are taken by ordinal, so the select list must keep
        /// this order: id, code, title, description, group id, type id, type settings, order,
        /// start, stop, account, password, cycle type, cycle settings, use flag, retry flag, retry
        /// count, retry interval.
        /// </summary>
        public static implicit operator PlanTaskDefine(DataReaderProxy dr)
        {
            PlanTaskDefine role = null;

            if (dr.Read())
            {
                role = new PlanTaskDefine();
                // Numeric columns are read as decimal, with NULL becoming 0. Convert.ToInt32
                // rounds halves to even, so 2.5 maps to 2 and 3.5 maps to 4, and values beyond the
                // int range throw OverflowException.
                role.ID = Convert.ToInt32(dr.GetDecimal(0));
                role.TaskCode = dr.GetString(1);
                role.Title = dr.GetString(2);
                role.TaskDescription = dr.GetString(3);
                role.TaskGroupID = Convert.ToInt32(dr.GetDecimal(4));
                role.TaskTypeID = Convert.ToInt32(dr.GetDecimal(5));
                role.TaskTypeSetInfo = dr.GetString(6);
                role.Order = dr.GetString(7);
                // NULL start or stop times arrive as DateTime.MinValue.
                role.TaskStartTime = dr.GetDateTime(8);
                role.TaskStopTime = dr.GetDateTime(9);
                role.TaskAccount = dr.GetString(10);
                role.AccountPassword = dr.GetString(11);
                role.CycleType = dr.GetString(12);
                role.CycleTypeSetInfo = dr.GetString(13);
                role.IsUse = Convert.ToInt32(dr.GetDecimal(14));
                role.IsRetry = Convert.ToInt32(dr.GetDecimal(15));
                role.RetryCount = Convert.ToInt32(dr.GetDecimal(16));
                role.RetryTime = Convert.ToInt32(dr.GetDecimal(17));
                // The two delayed-abort columns are read by name and parsed as text. NULL or an
                // empty value gives 0 and "15" gives 15, while text that is not a plain integer,
                // such as "1.0", makes int.Parse throw FormatException.
                string IsDelayAbort = dr["PT_IsDelayAbort"].ToString();
                if (IsDelayAbort == "")
                {
                    role.IsDelayAbort = 0;
                }else
                {
                    role.IsDelayAbort = int.Parse(dr["PT_IsDelayAbort"].ToString());
                }
                // The same local variable is reused here to hold the delay-time text.
                IsDelayAbort = dr["PT_DelayTime"].ToString();
                if (IsDelayAbort == "")
                {
                    role.DelayMinute = 0;
                }
                else
                {
                    role.DelayMinute = int.Parse(dr["PT_DelayTime"].ToString());
                }
            }

            // Null here means the reader had no row; mapping errors surface as exceptions instead.
            return role;
        }

    }

    /// <summary>
    /// Collection type whose conversion maps every remaining row of a reader.
    /// </summary>
    public class PlanTaskDefineList : List<PlanTaskDefine>
    {
        /// <summary>
        /// Reads until the reader is exhausted and applies the same per-row mapping as the
        /// single-entity conversion; an empty result yields an empty list, never null.
        /// </summary>
        public static implicit operator PlanTaskDefineList(DataReaderProxy dr)
        {
             PlanTaskDefineList TaskDList = new PlanTaskDefineList() ;
            // Each row gets a fresh PlanTaskDefine, so list entries never share an instance.
            while (dr.Read())
            {
                PlanTaskDefine role = new PlanTaskDefine();
                role.ID = Convert.ToInt32(dr.GetDecimal(0));
                role.TaskCode = dr.GetString(1);
                role.Title = dr.GetString(2);
                role.TaskDescription = dr.GetString(3);
                role.TaskGroupID = Convert.ToInt32(dr.GetDecimal(4));
                role.TaskTypeID = Convert.ToInt32(dr.GetDecimal(5));
                role.TaskTypeSetInfo = dr.GetString(6);
                role.Order = dr.GetString(7);
                role.TaskStartTime = dr.GetDateTime(8);
                role.TaskStopTime = dr.GetDateTime(9);
                role.TaskAccount = dr.GetString(10);
                role.AccountPassword = dr.GetString(11);
                role.CycleType = dr.GetString(12);
                role.CycleTypeSetInfo = dr.GetString(13);
                role.IsUse = Convert.ToInt32(dr.GetDecimal(14));
                role.IsRetry = Convert.ToInt32(dr.GetDecimal(15));
                role.RetryCount = Convert.ToInt32(dr.GetDecimal(16));
                role.RetryTime = Convert.ToInt32(dr.GetDecimal(17));
                string IsDelayAbort = dr["PT_IsDelayAbort"].ToString();
                if (IsDelayAbort == "")
                {
                    role.IsDelayAbort = 0;
                }
                else
                {
                    role.IsDelayAbort = int.Parse(dr["PT_IsDelayAbort"].ToString());
                }
                IsDelayAbort = dr["PT_DelayTime"].ToString();
                if (IsDelayAbort == "")
                {
                    role.DelayMinute = 0;
                }
                else
                {
                    role.DelayMinute = int.Parse(dr["PT_DelayTime"].ToString());
                }
                TaskDList.Add(role);
            }
            return TaskDList;
        }
        
    }
}
