/*
 * CaliberGroup is a serializable GroupDefine for grouping calibers. It validates its Title like
 * CaliberDefine, but uses the group heading, the group label and CaliberGroupTitleLen as the
 * bounds.
 */
using System;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Query.Caliber
{  
    /// <summary>
    /// 口径分组
    /// </summary>
    [Serializable]
    public class CaliberGroup : GroupDefine 
    {
        public CaliberGroup()
        {

        }
        public CaliberGroup(CaliberGroup caliberGroup)
        {
            CopyFrom(caliberGroup);
        }
       
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck(CaliberConst.ER_CaliberGroupCheck, CaliberConst.CaliberGroupTitle, this.Title);

            DefinitionCheck.StringLenCheck(CaliberConst.ER_CaliberGroupCheck, CaliberConst.CaliberGroupTitle, 1, CaliberConst.CaliberGroupTitleLen, this.Title);

        }


        /// <summary>
        /// Copies ID, Order, Title and ParentID. The group's parent link is ParentID, and there is
        /// no GroupId here.
        /// </summary>
        public void CopyFrom(CaliberGroup caliberGroup)
        {
            this.ID = caliberGroup.ID;
            this.Order = caliberGroup.Order;
            this.Title = caliberGroup.Title;
            this.ParentID = caliberGroup.ParentID;
        }
    }
}
