/*
 * Holds the serializable definition of a task: title, description, period range, run options,
 * working guide, business signs, master entity IDs, and settings for analysis and grouping. The
 * master entity IDs live in a single array. AddMasterEntitiesID, InsertMasterEntitiesID and
 * DelMasterEntitiesID rebuild that array through a List on each call, and EntitiesID exposes the
 * same array as a semicolon-separated string. The implicit conversion from DataReaderProxy reads
 * one row with a fixed 20-column layout into a new task, and ResKey shifts the ID by
 * TaskKeyOffset. CheckAndComplete adds length rules and, when both periods are set, requires the
 * start period to be earlier than the end period and of the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;

using com.miletra.period;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务定义
    /// </summary>
    [Serializable]
    public class TaskDefine : BaseDefine
    {

        private string _Description;
        /// <summary>
        /// Null means no master entities have been set, and MasterEntitiyCount reports 0 for it.
        /// The add, insert and delete methods replace this array with a new one rather than
        /// changing it in place.
        /// </summary>
        protected int[] _MasterEntitiesID;
        /// <summary>
        /// 首期
        /// </summary>
        private string _FromPeriod;

        /// <summary>
        /// 末期
        /// </summary>
        private string _ToPeriod;

        /// <summary>
        /// 运行时选项
        /// </summary>
        private TaskRunOptions _RunOptions;

        /// <summary>
        /// 作业指导
        /// </summary>
        private string _WorkingGuide;
        private string _taskSign;          //启用业务标志
        /// <summary>
        /// 本任务的业务主键-业务标识，临时放置
        /// </summary>
        private string _taskFileFix;    //业务标识

        /// <summary>
        /// 任务资源键偏移量
        /// </summary>
        public const int TaskKeyOffset = 1879048192; //0x70000000

        /// <summary>
        /// Read from column 12 of a data row and copied by CopyFrom; nothing validates it.
        /// </summary>
        private int _taskPeriodOffset;

        /// <summary>
        /// 任务描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public int MasterEntitiyCount
        {
            get
            {
                // A null array counts as zero entities, so callers need no null check for the
                // count.
                return _MasterEntitiesID == null ? 0 : _MasterEntitiesID.Length;
            }
        }

        public int[] MasterEntitiesID
        {
            // Returns the stored array itself, not a copy, so element writes by a caller change
            // this task; the result may be null.
            get { return _MasterEntitiesID; }
        }

        /// <summary>
        /// 是否支持版本，T_BIL_TASK 没有此字段
        /// </summary>
        public bool IsSupportVersion { get; set; }

        /// <summary>
        /// 任务开始时期
        /// </summary>
        public string FromPeriod
        {
            get { return _FromPeriod; }
            set { _FromPeriod = value; }
        }

        /// <summary>
        /// 任务结束时期
        /// </summary>
        public string ToPeriod
        {
            get { return _ToPeriod; }
            set { _ToPeriod = value; }
        }

        /// <summary>
        /// 任务运行时选项
        /// </summary>
        public TaskRunOptions RunOptions
        {
            get { return _RunOptions; }
            set { _RunOptions = value; }
        }

        /// <summary>
        /// 作业指导信息
        /// </summary>
        public string WorkingGuide
        {
            get { return _WorkingGuide; }
            set { _WorkingGuide = value; }
        }

        /// <summary>
        /// 汇总提交时的错误等级
        /// </summary>
        public TaskSubmitCheckLevel SubmitCheckLevel { get; set; }

        /// <summary>
        /// 启用业务标识
        /// </summary>
        public string TaskSign
        {
            get { return _taskSign; }
            set
            {
                // Null or empty is kept as given, and any other sign is upper-cased, so 'ab' is
                // stored as 'AB'.
                if (String.IsNullOrEmpty(value)) _taskSign = value;
                else _taskSign = value.ToUpper();
            }
        }

        /// <summary>
        /// 业务标识
        /// </summary>
        public string TaskFileFix
        {
            get { return _taskFileFix; }
            set { _taskFileFix = value; }
        }

        /// <summary>
        /// 任务的时点偏移值
        /// </summary>
        public int TaskPeriodOffset
        {
            get { return _taskPeriodOffset; }
            set { _taskPeriodOffset = value; }
        }

        /// <summary>
        /// 取得或设置任务定义的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 取得或设置任务定义的服务器编码
        /// </summary>
        public String ServerCode { get; set; }

        /// <summary>
        /// 是否使用分析资料集
        /// </summary>
        public bool UseAnal { get; set; }
        /// <summary>
        /// 依赖任务ID
        /// </summary>
        public int AnalSoureTaskId { get; set; }

        /// <summary>
        /// 运行时菜单的分组
        /// </summary>
        public String GroupName{get;set;}

        /// <summary>
        /// 任务的资源键
        /// </summary>
        public override object ResKey
        {
            // Adds the ID to TaskKeyOffset and returns the sum as a boxed int: ID 5 gives
            // 1879048197. The sum stays within the int range only for IDs up to 268435455.
            get { return TaskKeyOffset + this.ID; }
        }

        /// <summary>
        /// 任务拓展属性
        /// </summary>
        public String TaskExtensionProperty { get; set; }

        /// <summary>
        /// 任务数据是否表中
        /// </summary>
        public bool BigDataChanged { get; set; }

        ///<summary>
        ///检查和补全
        ///</summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // Description, title and working guide may all be empty here, unlike the form and
            // region titles, which require at least one character.
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_TaskCheck, DefinitionResConst.taskDescription, 0, 1000, Description);
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_TaskCheck, DefinitionResConst.taskTitle, 0, 300, Title);
            DefinitionCheck.StringLenCheck(DefinitionResConst.ER_TaskCheck, DefinitionResConst.taskWorkingGuide, 0, 1000, WorkingGuide);
            
            // Checks the raw _ID with 0 as its minimum.
            DefinitionCheck.IntValueCheck(DefinitionResConst.ER_TaskCheck, DefinitionResConst.taskID, 0, null, _ID);

            // The period rules apply only when both periods are set; a task with just one of them
            // skips them.
            if (!String.IsNullOrEmpty(_ToPeriod) && !String.IsNullOrEmpty(_FromPeriod))
            {
                PeriodWrapper fromPeroid = new PeriodWrapper(this.FromPeriod);
                PeriodWrapper toPeroid = new PeriodWrapper(this.ToPeriod);
                // A start equal to or later than the end fails, so a range whose start and end are
                // the same period is rejected.
                if (fromPeroid.CompareTo(toPeroid) >= 0)
                {
                    throw new TaskCheckException(DefinitionResConst.ER_TaskCheck + ":" + ResourceRefConst.taskFromPeriodGEToPeriod);
                }
                // Runs only after the ordering test passes, so a pair that breaks both rules is
                // reported as an ordering error.
                if (fromPeroid.Type != toPeroid.Type)
                {
                    throw new TaskCheckException(DefinitionResConst.ER_TaskCheck + ":" + ResourceRefConst.taskPeriodTypeDiffrent);
                }
            }

        }

        /// <summary>
        /// 拷贝属性
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(TaskDefine targetObj)
        {
            // Uses the ID setter, which writes the base _ID, so the copy takes on the source's
            // identity.
            this.ID = targetObj.ID;
            this.Title = targetObj.Title;
            this.Order = targetObj.Order;
            this.Description = targetObj.Description;
            this.FromPeriod = targetObj.FromPeriod;
            this.ToPeriod = targetObj.ToPeriod;
            // The master entity IDs are copied as an array, so a source with no master entities
            // also leaves the target with none.
            this._MasterEntitiesID = targetObj._MasterEntitiesID == null ? null : (int[])targetObj._MasterEntitiesID.Clone();
            this.FromPeriod = targetObj.FromPeriod;
            this.ToPeriod = targetObj.ToPeriod;
            // TaskFileFix and IsSupportVersion are not among the copied values, so the target
            // keeps its own.
            this.RunOptions = targetObj.RunOptions;
            this.WorkingGuide = targetObj.WorkingGuide;
            // Passes through the TaskSign setter, which re-applies upper-casing.
            this.TaskSign = targetObj.TaskSign;
            this.SubmitCheckLevel = targetObj.SubmitCheckLevel;
            this.TaskPeriodOffset = targetObj.TaskPeriodOffset;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
            this.UseAnal = targetObj.UseAnal;
            this.AnalSoureTaskId = targetObj.AnalSoureTaskId;
            this.GroupName = targetObj.GroupName;
            
            this.TaskExtensionProperty = targetObj.TaskExtensionProperty;

            this.BigDataChanged = targetObj.BigDataChanged;

        }

        public void AddMasterEntitiesID(int id)
        {
            List<int> list;
            // A null array starts an empty list, so the first add yields a one-element array.
            if (_MasterEntitiesID == null)
                list = new List<int>();
            else
                list = _MasterEntitiesID.ToList();

            list.Add(id);
            // Replaces the array with a new one that holds all the old IDs plus id at the end.
            // Duplicates are not filtered, so adding 4 twice gives two entries of 4.
            _MasterEntitiesID = list.ToArray();
        }

        public void InsertMasterEntitiesID(int index, int id)
        {
            List<int> list;
            if (_MasterEntitiesID == null)
                list = new List<int>();
            else
                list = _MasterEntitiesID.ToList();

            // Indexes outside 0..Count are clamped: with two IDs, index 7 appends at position 2
            // and index -3 inserts at position 0.
            if (index >= 0 && index <= list.Count)
            {
                list.Insert(index, id);
            }
            else if (index > list.Count)
            {
                list.Insert(list.Count, id);
            }
            else if (index < 0)
            {
                list.Insert(0, id);
            }
            _MasterEntitiesID = list.ToArray();
        }
        public void DelMasterEntitiesID(int id)
        {
            List<int> list;
            if (_MasterEntitiesID == null)
                list = new List<int>();
            else
                list = _MasterEntitiesID.ToList();

            // List.Remove drops only the first matching ID and does nothing when the ID is absent:
            // removing 4 from [4,9,4] gives [9,4].
            list.Remove(id);
            // Even when there were no entities before, this stores an empty array rather than
            // null, so EntitiesID then returns an empty string instead of null.
            _MasterEntitiesID = list.ToArray();
        }

        public TaskDefine()
        {

        }

        /// <summary>
        /// Reads and writes the base _ID directly; the data-row conversions and CopyFrom set the
        /// identity through this property.
        /// </summary>
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        /// <summary>
        /// 主实体ID，以分号分隔
        /// </summary>
        public string EntitiesID
        {
            get
            {
                // No array gives null, while an empty array gives an empty string.
                if (MasterEntitiesID == null)
                    return null;

                string ids = string.Empty;
                foreach (int id in MasterEntitiesID)
                {
                    // Builds a string with a trailing separator and then trims it: [3,7] becomes
                    // '3;7;' and then '3;7'.
                    ids = ids + id + ";";
                }
                return ids.TrimEnd(';');
            }
            set
            {
                // A null or empty string leaves the current IDs untouched instead of clearing
                // them.
                if (String.IsNullOrEmpty(value))
                    return;

                // A trailing separator is dropped before splitting, so '3;7;' yields the parts '3'
                // and '7'.
                string[] parts = value.TrimEnd(';').Split(';');
                int[] ids = new int[parts.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    // Each part must be an integer. A blank part, as in '3;;7', or a non-numeric
                    // part makes Convert.ToInt32 throw FormatException before anything is stored.
                    ids[i] = Convert.ToInt32(parts[i]);
                }
                _MasterEntitiesID = ids;
            }
        }
        
        public static implicit operator TaskDefine(DataReaderProxy dr)
        {
            TaskDefine TaskDefine = null;
            // Only the first row is read; when there is no row, the result is null.
            if (dr.Read())
            {
                TaskDefine = new TaskDefine();
                // Numeric columns arrive as decimal and are narrowed to int. Columns 0 to 19 are
                // read in a fixed order, the same one TaskDefineList uses.
                TaskDefine.ID = (Int32)dr.GetDecimal(0);
                TaskDefine.Order = dr.GetString(1);
                TaskDefine.Title = dr.GetString(2);
                TaskDefine.Description = dr.GetString(3);
                // Goes through the EntitiesID setter, so the semicolon list is parsed into the ID
                // array; an empty value leaves the array null.
                TaskDefine.EntitiesID = dr.GetString(4);
                TaskDefine.FromPeriod = dr.GetString(5);
                TaskDefine.ToPeriod = dr.GetString(6);
                // Narrowed through int and then byte before the enum cast: a stored 3 becomes the
                // TaskRunOptions value 3.
                TaskDefine.RunOptions = (TaskRunOptions)(byte)(Int32)dr.GetDecimal(7);
                TaskDefine.WorkingGuide = dr.GetString(8);
                // TaskSign passes through its setter and is stored upper-cased.
                TaskDefine.TaskSign = dr.GetString(9);
                TaskDefine.TaskFileFix = dr.GetString(10);
                TaskDefine.SubmitCheckLevel = (TaskSubmitCheckLevel)(Int32)dr.GetDecimal(11);
                TaskDefine.TaskPeriodOffset = (Int32)dr.GetDecimal(12);
                TaskDefine.ServerCode = dr.GetString(13);
                TaskDefine.UpdateTime = dr.GetDateTime(14);
                // Columns 15 and 16 may be DBNull, in which case they fall back to false and 0;
                // the other columns are read without such a test.
                TaskDefine.UseAnal = (dr[15] is DBNull) ? false : dr.GetBoolean(15);
                TaskDefine.AnalSoureTaskId = (dr[16] is DBNull) ? 0 : (Int32)dr.GetDecimal(16);
                TaskDefine.GroupName = dr.GetString(17);
                TaskDefine.TaskExtensionProperty = dr.GetString(18);

                TaskDefine.BigDataChanged = dr.GetBoolean(19);
            }

            return TaskDefine;
        }
    }
}
