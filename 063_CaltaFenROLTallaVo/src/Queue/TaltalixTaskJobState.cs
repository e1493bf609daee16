/*
 * Re-exposes JobState's EndTime, IsFinished, ErrorException, CurrentMessage and ResultCode through
 * public properties, each get and set forwarding to the base member. It adds a warning dictionary.
 * TaltalixTaskManager writes into an instance of this class when a polled task reaches an outcome.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.TallaVo.Queue
{
    /// <summary>
    /// 作业状态
    /// </summary>
    public class TaltalixTaskJobState : JobState
    {
        #region 属性

        /// <summary>
        /// Both accessors go through base, so the value is the same whether the object is read as
        /// this type or as JobState.
        /// </summary>
        public new DateTime EndTime
        {
            get
            {
                return base.EndTime;
            }

            set
            {
                base.EndTime = value;
            }
        }

        public new bool IsFinished
        {
            get
            {
                return base.IsFinished;
            }

            set
            {
                base.IsFinished = value;
            }
        }

        public new Exception ErrorException
        {
            get
            {
                return base.ErrorException;
            }

            set
            {
                base.ErrorException = value;
            }
        }

        public new string CurrentMessage
        {
            get
            {
                return base.CurrentMessage;
            }

            set
            {
                base.CurrentMessage = value;
            }
        }

        public new int ResultCode
        {
            get
            {
                return base.ResultCode;
            }

            set
            {
                base.ResultCode = value;
            }
        }

        /// <summary>
        /// Null until a successful outcome fills it from the Warning section of the order's log
        /// file; stays null when that file is absent.
        /// </summary>
        public Dictionary<string, string> GenerateTaltalixErrorEntitys;

        #endregion

        /// <summary>
        /// Only StartTime is set here; the other values keep their defaults until the manager
        /// records an outcome.
        /// </summary>
        public TaltalixTaskJobState(DateTime startTime)
        {
            this.StartTime = startTime;
        }
    }
}
