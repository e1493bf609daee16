/*
 * Holds one run-state record of a plan task: the plan task id, a numeric state, begin and end
 * times and a detail text, on top of the id from BaseDefine. Instances are built from a
 * DataReaderProxy by the implicit conversion, which reads at most one row. CopyFrom overwrites an
 * existing instance field by field.
 */
using System;
using System.Text;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TaskSetting
{

    /// <summary>
    /// 任务运行状态定义类
    /// </summary>
    public class TaskStateDefine : CaltaFen.ROL.Definitions.BaseDefine
    {
        private int _planTaskId;
        private int _taskState;
        private System.DateTime _taskBeginTime;
        private System.DateTime _taskEndTime;
        private string _taskDetail;

        public int PlanTaskID
        {
            get { return _planTaskId; }
            set
            {
                _planTaskId = value;
            }
        }

        public int TaskState
        {
            get { return _taskState; }
            set
            {
                _taskState = value;
            }
        }

        public System.DateTime TaskBeginTime
        {
            get { return _taskBeginTime; }
            set
            {
                _taskBeginTime = value;
            }
        }

        public System.DateTime TaskEndTime
        {
            get { return _taskEndTime; }
            set
            {
                _taskEndTime = value;
            }
        }

        public string TaskDetail
        {
            get { return _taskDetail; }
            set
            {
                _taskDetail = value;
            }
        }
        /// <summary>
        /// Adds no checks of its own; validation is whatever the base class does.
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
        }

        /// <summary>
        /// Overwrites ID and the five state fields with targetObj's values; a null targetObj throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(TaskStateDefine targetObj)
        {
			this.ID = targetObj.ID;
            PlanTaskID = targetObj.PlanTaskID;
            TaskState = targetObj.TaskState;
            TaskBeginTime = targetObj.TaskBeginTime;
            TaskEndTime = targetObj.TaskEndTime;
            TaskDetail = targetObj.TaskDetail;
        }

        #region 类型转换相关的方法

        /// <summary>
        /// 重载了类型转换操作符，使当前定义对象可以从数据读取代理的当前记录转换得到
        /// </summary>
        /// <param name="dr">数据读取代理</param>
        /// <returns>当前定义对象实例，无记录时为null</returns>
        public static implicit operator TaskStateDefine(DataReaderProxy dr)
        {
            TaskStateDefine result = null;
            // Only the next row is consumed; if Read returns false the conversion yields null, so
            // callers must check for null.
            if (dr.Read())
            {
                result = new TaskStateDefine();
                // Columns are read by position: 0 id, 1 plan task id, 2 state, 3 begin time, 4 end
                // time, 5 detail, so the query's select list must keep this order.
                result.ID = Convert.ToInt32(dr.GetDecimal(0));
            result.PlanTaskID = Convert.ToInt32(dr.GetDecimal(1));
            result.TaskState = Convert.ToInt32(dr.GetDecimal(2));
            result.TaskBeginTime = dr.GetDateTime(3);
            result.TaskEndTime = dr.GetDateTime(4);
            result.TaskDetail = dr.GetString(5);
            } return result;
        }

        #endregion
    }
}
