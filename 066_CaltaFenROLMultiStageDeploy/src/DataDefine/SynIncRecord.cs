/*
 * Holds one row of synchronization bookkeeping as a plain mutable object: which task and record
 * were synchronized, in which direction, with what result, against which target server and server
 * code, when, with which synchronization type, whether it was incremental, for which period and
 * with which entity keys. Each public property reads and writes exactly one private field, with no
 * checks or conversion, so callers fill an instance property by property after constructing it.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// The parameterless constructor assigns nothing. A new instance has null strings, TaskID 0,
    /// IsIncrement false, DateTime.MinValue for SynTime and UpdateTime, and the zero value of each
    /// enum until a caller sets them.
    /// </summary>
    public class SynIncRecord
    {
        #region 变量定义，对应数据库表就SynIncRecord
        private string _id;
        private int _taskid;
        private string _recordid;
        private SynDirection _syndirection;
        private SynResult _synresult;
        private string _targetserver;
        private string _servercode;
        private DateTime _syntime;
        private SynchType _syntype;
        private bool isIncrement;
        private string period;
        private DateTime _updatetime;
        private string _entitykeys;
        #endregion

        #region 属性设置
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public int TaskID
        {
            set { _taskid = value; }
            get { return _taskid; }
        }
        public string RecordID
        {
            set { _recordid = value; }
            get { return _recordid; }
        }
        public SynDirection SynDirection
        {
            set { _syndirection = value; }
            get { return _syndirection; }
        }
        public SynResult SynResult
        {
            set { _synresult = value; }
            get { return _synresult; }
        }
        public string TargetServer
        {
            set { _targetserver = value; }
            get { return _targetserver; }
        }
        public string ServerCode
        {
            set { _servercode = value; }
            get { return _servercode; }
        }
        public DateTime SynTime
        {
            set { _syntime = value; }
            get { return _syntime; }
        }
        public SynchType SynType
        {
            set { _syntype = value; }
            get { return _syntype; }
        }
        public bool IsIncrement
        {
            set { isIncrement = value; }
            get { return isIncrement; }
        }
        public string Period
        {
            get { return period; }
            set { period = value; }
        }
        public DateTime UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }

        public string EntityKeys
        {
            set { _entitykeys = value; }
            get { return _entitykeys; }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public SynIncRecord()
        {
        }
    }


}
