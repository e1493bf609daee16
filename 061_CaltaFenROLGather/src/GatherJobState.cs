/*
 * Extends MemJobState with one settable text property for a short summary of a gather result.
 */
using CaltaFen.ROL.DataAccess.State;
using System;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// The constructor only passes the guid and title to the base class, so GatherResultInfo stays
    /// null until set.
    /// </summary>
    public class GatherJobState : MemJobState
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public GatherJobState(Guid guid, string title)
            : base(guid, title)
        {

        }

        /// <summary>
        /// 采集结果简易信息
        /// </summary>
        public string GatherResultInfo { get; set; }
    }
}
