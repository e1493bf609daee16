/*
 * Contract and data types for running parameter checks as jobs. A caller fills a ParamCheckInfo or
 * asks to check everything, receives a job Guid, and uses that Guid to poll JobStateWapper
 * progress, read the resulting CheckLogs, stop the job, ask whether publishing is allowed, or
 * handle repair results. CheckFormInfo names a single form by task, scheme and form id.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.ParamCheck.ParamCheck {
    [Flags]
    public enum ObjType {
        /// <summary>
        /// None is 1 rather than zero, and Form and Formula follow as 4 and 8, so each member is
        /// its own bit and members can be combined.
        /// </summary>
        None = 1,
        Field = 2,
        Form = Field << 1,
        Formula = Field << 2,
    }
    /// <summary>
    /// Each object kind has a check-all switch beside an explicit list; the empty constructor sets
    /// nothing, so every list starts null and every switch false until a caller assigns them.
    /// </summary>
    public class ParamCheckInfo {
        public Boolean IsCheckAllTables { get; set; }
        public List<TableDefine> CheckTables { get; set; }

        public Boolean IsCheckAllForms { get; set; }
        public List<FormDefine> CheckForms { get; set; }

        public Boolean IsCheckAllFormulaForms { get; set; }
        public List<CheckFormInfo> CheckFormulaForms { get; set; }

        public Boolean IsCheckAllPrintTemplet { get; set; }
        public List<CheckFormInfo> CheckPrintTempletForms { get; set; }
        public Enum.Serverity Serverity { get; set; }
        public ParamCheckInfo() { 
        
        }
    }

    public interface ICheckManager {

        Guid SendCheckRequest(ParamCheckInfo checkInfo);

        Guid SendCheckAllRequest();

        /// <summary>
        /// Overload of the check-everything request narrowed by ObjType, whose members are flags
        /// and can be combined.
        /// </summary>
        Guid SendCheckAllRequest(ObjType objtype);

        /// <summary>
        /// 获取当前作业状态
        /// </summary>
        /// <param name="jobID">任务ID</param>
        JobStateWapper GetJobState(Guid jobID);

        /// <summary>
        /// 从数据库里查找检查结果
        /// </summary>
        /// <param name="jobID">作业标识</param>
        /// <returns>检查结果</returns>
        List<CheckLog> GetCheckLogs(Guid jobID);

        /// <summary>
        /// 中断检查
        /// </summary>
        /// <param name="jobID">作业标识</param>
        void SendStopCheckRequest(Guid jobID);
        /// <summary>
        /// 获取该检查结果是否可发布
        /// </summary>
        /// <param name="jobID">作业标识</param>
        Boolean GetJobCanPublish(Guid jobID);

        /// <summary>
        /// Takes logs of one job and returns a list of CheckLog; ClearUpdateCheckResultByJobID
        /// below removes such repair results for a job.
        /// </summary>
        List<CheckLog> AutoUpdateCheckResultByLog(List<CheckLog> logs, Guid jobID);

        /// <summary>
        /// 清除指定jobid检查的修复结果
        /// </summary>
        /// <param name="jobID">作业标识</param>
        void ClearUpdateCheckResultByJobID(Guid jobID);
    }

    /// <summary>
    /// Identifies one form by its task, scheme and form ids; FormKey turns the three into a single
    /// string usable as a key.
    /// </summary>
    public class CheckFormInfo {
        private Int32 taskID;

        public Int32 TaskID {
            get { return taskID; }
            set { taskID = value; }
        }
        private Int32 sechemeID;

        public Int32 SechemeID {
            get { return sechemeID; }
            set { sechemeID = value; }
        }
        private Int32 formID;

        public Int32 FormID {
            get { return formID; }
            set { formID = value; }
        }
        /// <summary>
        /// Built on every read as task_scheme_form, e.g. TaskID 3, SechemeID 0 and FormID 12 give
        /// "3_0_12"; the ids are value types, so the key always holds three numbers.
        /// </summary>
        public String FormKey {
            get {
                return taskID + "_" + sechemeID + "_" + formID;
            }
        }
    }

    /// <summary>
    /// 作业状态的序列化对象
    /// </summary>
    [Serializable]
    public class JobStateWapper {
        /// <summary>
        /// Parameterless constructor and public setters let a serializer rebuild the object from
        /// its properties.
        /// </summary>
        public JobStateWapper() { }
        /// <summary>
        /// 作业标识
        /// </summary>
        public Guid Guid { get; set; }
        /// <summary>
        /// 作业名称
        /// </summary>
        public String Title { get; set; }
        /// <summary>
        /// 启动作业用户ID
        /// </summary>
        public Int32 OwnerUser { get; set; }
        /// <summary>
        /// 启动作业模块
        /// </summary>
        public String OwnerModule { get; set; }
        /// <summary>
        /// 作业的进度说明
        /// </summary>
        public String CurrentMessage { get; set; }
        /// <summary>
        /// 当前作业序号
        /// </summary>
        public Int32 CurrentStep { get; set; }
        /// <summary>
        /// 作业总数
        /// </summary>
        public Int32 TotalStepCount { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 是否结束
        /// </summary>
        public Boolean IsFinished { get; set; }
        /// <summary>
        /// 结束结果代码
        /// </summary>
        public Int32 ResultCode { get; set; }
        /// <summary>
        /// 结果消息
        /// </summary>
        public String ResultMessage { get; set; }
        /// <summary>
        /// 异常信息
        /// </summary>
        public String ErrorException { get; set; }
        /// <summary>
        /// 生成的附件内容
        /// </summary>
        public Byte[] ExportData { get; set; }
    }

}
