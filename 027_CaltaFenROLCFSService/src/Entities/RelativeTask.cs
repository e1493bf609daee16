/*
 * Serializable record of a task and the span of periods it covers. Each period is kept both as a
 * code string and as a display title, with plain properties over private fields.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class RelativeTask
    {
        private int _taskId;
        private string _taskTitle;
        /// <summary>
        /// Periods are plain strings, so this class does not check that BeginPeriod comes before
        /// EndPeriod or that the codes are well formed.
        /// </summary>
        private string _beginPeriod;
        private string _beginPeriodTitle;
        private string _endPeriod;
        private string _endPeriodTitle;

        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }
        public string TaskTitle
        {
            get { return _taskTitle; }
            set { _taskTitle = value; }
        }
        /// <summary>
        /// 开始期间
        /// </summary>
        public string BeginPeriod
        {
            get { return _beginPeriod; }
            set { _beginPeriod = value; }
        }
        public string BeginPeriodTitle
        {
            get { return _beginPeriodTitle; }
            set { _beginPeriodTitle = value; }
        }
        /// <summary>
        /// 实际结束期间
        /// </summary>
        public string EndPeriod
        {
            get { return _endPeriod; }
            set { _endPeriod = value; }
        }
        public string EndPeriodTitle
        {
            get { return _endPeriodTitle; }
            set { _endPeriodTitle = value; }
        }
    }
}
