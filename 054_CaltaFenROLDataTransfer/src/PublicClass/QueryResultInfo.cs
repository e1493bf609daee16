/*
 * Holds the outcome of one query as plain settable values: a completion flag, raw extra bytes, a
 * duration text and start and end times, with no logic tying them together.
 */
using System;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class QueryResultInfo
    {   
       //是否还有数据
        private bool _isFinish;
      //其他信息
        private byte[] _otherInfo;
        //耗时
        private string _timeSpan;
        //开始时间
        private DateTime _startTime;
        //结束时间
       private DateTime _endTime;
        /// <summary>
        /// 是否还有数据
        /// </summary>
        public bool IsFinish
        {
            get { return _isFinish; }
            set { _isFinish = value; }
        }
        public byte[] otherInfo
        {
            get { return _otherInfo; }
            set { _otherInfo = value; }
        }
        /// <summary>
        /// 耗时
        /// </summary>
        public string TimeSpan
        {
            // TimeSpan is stored as the text it is given and is never computed from StartTime and
            // EndTime, so callers must set all three themselves.
            get { return _timeSpan; }
            set { _timeSpan = value; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
    }
}
