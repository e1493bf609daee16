/*
 * Holds one entry of an entity's upload history: a sequence number kept as text, the upload mode,
 * per-form and whole-entity comments, the operation time, group tag and user name. Each
 * constructor sets the upload mode from the comments it is given. A whole comment alone means
 * UploadWholly, a form-to-comment map alone means UploadEachForm, and both together mean
 * UploadBothByEntityAndForm. Every value is set once in a constructor and exposed through getters
 * only.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataState.UploadFlowJudger;

namespace CaltaFen.ROL.DataState.Type
{
    /// <summary>
    /// 操作历史记录
    /// </summary>
    public class OperateHistoryRecord
    {
        private readonly string _order;
		/// <summary>
		/// 操作序号
		/// </summary>
        public string Order
        {
            get { return _order; }
        }

        private readonly UploadFlowJudger.UploadFlowType _uploadType;
		/// <summary>
		/// 上报方式
		/// </summary>
        public UploadFlowJudger.UploadFlowType UploadType
        {
            get { return _uploadType; }
        }

        /// <summary>
        /// Never null when built by the whole-entity constructor, which supplies an empty map; the
        /// other two constructors keep whatever map the caller passes, null included.
        /// </summary>
        private readonly Dictionary<int ,string> _formsAndComments;
		/// <summary>
		/// 每张表对应的批注（主要用于表间上报及确认记录）
		/// </summary>
        public Dictionary<int ,string> FormAndComment
        {
            // Returns the stored dictionary itself, so callers can change its contents even though
            // the field is readonly.
            get { return _formsAndComments; }
        }

        /// <summary>
        /// Left null by the form-by-form constructor.
        /// </summary>
        private readonly string _whollyComment;
		/// <summary>
        /// 整体批注（主要用于整体上报及确认记录）
		/// </summary>
        public string WhollyComment
        {
            get { return _whollyComment; }
        }

        private readonly DateTime _operateTime;
		/// <summary>
		/// 操作时间
		/// </summary>
        public DateTime OperateTime
        {
            get { return _operateTime; }
        }

        private readonly string _groupTag;
		/// <summary>
		/// 操作组标签
		/// </summary>
        public string GroupTag
        {
            get { return _groupTag; }
        }

        /// <summary>
        /// Not marked readonly, but only the constructors assign it.
        /// </summary>
        private string _userName;
		/// <summary>
		/// 操作人名
		/// </summary>
        public string UserName
        {
            get { return _userName; }
        }

        /// <summary>
        /// 构造函数 用于整体上报
        /// </summary>
        /// <param name="order"></param>
        /// <param name="whollyComment"></param>
        /// <param name="operateTime"></param>
        /// <param name="groupTag"></param>
        /// <param name="userName"></param>
        public OperateHistoryRecord(int order, string whollyComment, DateTime operateTime, string groupTag, string userName)
        {
            // The int order is kept as its text, e.g. 3 becomes "3".
            _order = order.ToString();
            _whollyComment = whollyComment;
            _uploadType = UploadFlowJudger.UploadFlowType.UploadWholly;
            _formsAndComments = new Dictionary<int, string>();
            _operateTime = operateTime;
            _groupTag = groupTag;
            _userName = userName;
        }

        /// <summary>
        /// 构造函数 用于表间上报
        /// </summary>
        /// <param name="order"></param>
        /// <param name="formsAndComments"></param>
        /// <param name="operateTime"></param>
        /// <param name="groupTag"></param>
        /// <param name="userName"></param>
        public OperateHistoryRecord(int order, Dictionary<int, string> formsAndComments, DateTime operateTime, string groupTag, string userName)
        {
            _order = order.ToString();
            _uploadType = UploadFlowJudger.UploadFlowType.UploadEachForm;
            // Stores the caller's dictionary reference, so later changes made through that
            // reference show up in FormAndComment.
            _formsAndComments = formsAndComments;
            _operateTime = operateTime;
            _groupTag = groupTag;
            _userName = userName;
        }

        /// <summary>
        /// 构造函数 用于整体表间上报均支持
        /// </summary>
        /// <param name="order"></param>
        /// <param name="whollyComment"></param>
        /// <param name="formsAndComments"></param>
        /// <param name="operateTime"></param>
        /// <param name="groupTag"></param>
        /// <param name="userName"></param>
        public OperateHistoryRecord(int order, string whollyComment, Dictionary<int, string> formsAndComments, DateTime operateTime, string groupTag, string userName)
        {
            _order = order.ToString();
            _whollyComment = whollyComment;
            _uploadType = UploadFlowJudger.UploadFlowType.UploadBothByEntityAndForm;
            _formsAndComments = formsAndComments;
            _operateTime = operateTime;
            _groupTag = groupTag;
            _userName = userName;
        }
    }
}
