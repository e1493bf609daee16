/*
 * Holds one synchronization run toward a target server: id, title, type, mode, increment flag,
 * time span, state and operator, with Check validating it before it is stored. OnlyUploadedData
 * and EntitySelect report their stored value only for data synchronization. AllowReAct is derived
 * from State rather than stored.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 服务器同步记录
    /// </summary>
    [Serializable]
    public class SynchRecord
    {
        #region 属性
        /// <summary>
        /// 是本表的不产生同步记录的数据，所有服务器无需记录此条数据
        /// </summary>
        public const string NoRecordId = "SYS";
        private string _id;
        /// <summary>
        /// 同步Id
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private SynchType _synchType;
        /// <summary>
        /// 同步类型
        /// </summary>
        public SynchType SynchType
        {
            get { return _synchType; }
            set { _synchType = value; }
        }

        /// <summary>
        /// 同步方式
        /// </summary>
        public SynchMode SynchMode { get; set; }

        private bool _isIncrement;
        /// <summary>
        /// 是否增量
        /// </summary>
        public bool IsIncrement
        {
            get { return _isIncrement; }
            set { _isIncrement = value; }
        }

        private bool _onlyUploadedData;
        /// <summary>
        /// 只处理上报数据
        /// </summary>
        public bool OnlyUploadedData
        {
            get
            {
                // The setter always stores the value, but the getter hides it outside Data type.
                // Example: with SynchType Parameter, setting this to true still reads false, and
                // switching SynchType back to Data makes it read true again.
                if (SynchType == SynchType.Data)
                {
                    return _onlyUploadedData;
                }
                return false;
            }
            set { _onlyUploadedData = value; }
        }

        private bool _entitySelect;
        /// <summary>
        /// 选单位
        /// </summary>
        public bool EntitySelect
        {
            get
            {
                if (SynchType == SynchType.Data)
                {
                    return _entitySelect;
                }
                return false;
            }
            set { _entitySelect = value; }
        }

        private ServerCode _targetServer;
        /// <summary>
        /// 目标服务器
        /// </summary>
        public ServerCode TargetServer
        {
            get { return _targetServer; }
            set { _targetServer = value; }
        }

        private DateTime _startTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        private DateTime _endTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }

        private SynchState _state;
        /// <summary>
        /// 同步状态
        /// </summary>
        public SynchState State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Starts at -1, so Check rejects a record whose operator was never set.
        /// </summary>
        private int _userId = -1;
        /// <summary>
        /// 操作人Id
        /// </summary>
        public int UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// 是否能够重新进行操作
        /// </summary>
        public bool AllowReAct
        {
            get
            {
                // Only Failure allows a rerun; every other state, Unknown included, gives false.
                if ((State == SynchState.Failure))
                {
                    return true;
                }

                return false;
            }
        }

        #endregion
        #region 方法

        /// <summary>
        /// 校验,若不通过会抛出异常
        /// </summary>
        public void Check()
        {
            // Check fills an empty title with a default, so it can change the record. The
            // remaining rules throw MultiStageException at the first one that fails, in the order
            // written.
            if (string.IsNullOrEmpty(Title))
            {
                Title = "新建同步记录";
            }
            if (SynchType == SynchType.UnKnow)
            {
                throw new MultiStageException("不能保存未知类型的同步记录");
            }
            if (TargetServer == null)
            {
                throw new MultiStageException("不能保存未知目标服务器的同步记录");
            }
            if (State == SynchState.Unknown)
            {
                throw new MultiStageException("不能保存未知状态的同步记录");
            }
            // Rejects any negative id, including the -1 default.
            if (UserId < 0)
            {
                throw new MultiStageException("不能保存未知操作者的同步记录");
            }
        }

        #endregion
    }
}
