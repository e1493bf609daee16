/*
 * Holds one configuration record: three unit values as strings, a task ID, a timestamp and a data
 * area code. Each property reads or writes its own backing field without checks, so any value,
 * including null strings, is accepted and stored as given. Sys_EvaluatevalueConfiginfoExt builds
 * on it by adding a name for each unit.
 */
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Formatter-based serialization writes the private fields rather than the properties, so
    /// renaming or retyping a field breaks reading data that was serialized before the change.
    /// </summary>
    [Serializable]
    public class Sys_EvaluatevalueConfiginfo
    {
        /// <summary>
        /// 决算责任人员单位配置表
        /// </summary>
        public Sys_EvaluatevalueConfiginfo()
        { }
        private string _euConfigid;
        private string _uniteunit;
        private string _evaluateunit;
        private string _unEvaluateunit;
        /// <summary>
        /// A record whose values were never set keeps the type defaults: 0 here and
        /// DateTime.MinValue for the timestamp below.
        /// </summary>
        private int _taskId;
        private DateTime _euTimestamp;
        private string _dataAreaCode;
        /// <summary>
        /// 配置ID
        /// </summary>
        public string EuConfigid
        {
            set { _euConfigid = value; }
            get { return _euConfigid; }
        }
        /// <summary>
        /// 被评估负责人单位
        /// </summary>
        public string Uniteunit
        {
            set { _uniteunit = value; }
            get { return _uniteunit; }
        }
        /// <summary>
        /// 评估单位
        /// </summary>
        public string Evaluateunit
        {
            set { _evaluateunit = value; }
            get { return _evaluateunit; }
        }
        /// <summary>
        /// 未评估单位
        /// </summary>
        public string UnEvaluateunit
        {
            set { _unEvaluateunit = value; }
            get { return _unEvaluateunit; }
        }
        /// <summary>
        /// 工作ID
        /// </summary>
        public int TaskID
        {
            set { _taskId = value; }
            get { return _taskId; }
        }
        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime Eu_timestamp
        {
            set { _euTimestamp = value; }
            get { return _euTimestamp; }
        }
        /// <summary>
        /// Like the other properties, it stores the value unchanged.
        /// </summary>
        public string DataAreaCode
        {
            set { _dataAreaCode = value; }
            get { return _dataAreaCode; }
        }
        #region ModelEx
        #endregion ModelEx
    }
}
