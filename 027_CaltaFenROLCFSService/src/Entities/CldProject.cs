/*
 * Identifies the current consolidation project by system id and name, the task it runs under, and
 * its begin and end period codes. The class is partial, so other declarations of CldProject may
 * add members; this part only stores values.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 当前合并项目
    /// </summary>
	[Serializable]
    public partial class CldProject
    {
        private int _id;
        /// <summary>
        /// 合并体系编码
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _name;
        /// <summary>
        /// 合并体系名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _taskId;
        /// <summary>
        /// 任务编号
        /// </summary>
        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }
        /// <summary>
        /// Period codes are plain strings, and nothing here checks that BeginPeriod does not come
        /// after EndPeriod.
        /// </summary>
        private string _beginPeriod;
        /// <summary>
        /// 起始期间
        /// </summary>
        public string BeginPeriod
        {
            get { return _beginPeriod; }
            set { _beginPeriod = value; }
        }

        private string _endPeriod;
        /// <summary>
        /// 结束期间
        /// </summary>
        public string EndPeriod
        {
            get { return _endPeriod; }
            set { _endPeriod = value; }
        }
    }
}
