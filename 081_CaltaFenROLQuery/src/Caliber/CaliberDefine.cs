/*
 * CaliberDefine is a serializable definition that extends BaseDefine with a group id and a Mutual
 * flag. CheckAndComplete runs the base check first, then passes Title to DefinitionCheck for an
 * empty check and a length check with bounds 1 and CaliberTitleLen. CopyFrom fills the copy
 * constructor's new instance field by field.
 */
using System;
using CaltaFen.ROL.Definitions;
namespace CaltaFen.ROL.Query.Caliber
{
    /// <summary>
    /// 口径，每一个数据区域都有一个口径
    /// </summary>
    [Serializable]
    public class CaliberDefine : BaseDefine
    {
        public CaliberDefine()
        {

        }
        public CaliberDefine(CaliberDefine caliberDefine)
        {
            CopyFrom(caliberDefine);
        }
        private int _GroupId;
        public int GroupId
        {
            get
            {
                return _GroupId;
            }
            set
            {
                _GroupId = value;
            }
        }
        /// <summary>
        /// 是否加入互斥运算(有queryTaskId)
        /// </summary>
        public bool Mutual { get; set; }
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck(CaliberConst.ER_CaliberCheck, CaliberConst.CaliberTitle, this.Title);

            DefinitionCheck.StringLenCheck(CaliberConst.ER_CaliberCheck, CaliberConst.CaliberTitle, 1, CaliberConst.CaliberTitleLen, this.Title);

        }

        /// <summary>
        /// Copies exactly ID, Title, Order, GroupId and Mutual. A member added to this class must
        /// also be added here, or copies made through the constructor will lose it.
        /// </summary>
        public void CopyFrom(CaliberDefine caliberDefine)
        {
            this.ID = caliberDefine.ID;
            this.Title = caliberDefine.Title;
            this.Order = caliberDefine.Order;
            this.GroupId = caliberDefine.GroupId;
            this.Mutual = caliberDefine.Mutual;
        }
    }
}
