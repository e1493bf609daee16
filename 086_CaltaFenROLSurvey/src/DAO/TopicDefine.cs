/*
 * Holds the topic and topic-group objects that the DAO layer stores, with the checks each must
 * pass before saving and copy methods that fill one object from another.
 */
using System;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Survey.DAO
{
    #region Define

    [Serializable]
    public class TopicDefine : BaseDefine
    {
        private string _Description;
        private int _TopicType;
        private byte[] _TopicData;
        #region GetSet


        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public int TopicType
        {
            get { return _TopicType; }
            set { _TopicType = value; }
        }
        public byte[] TopicData
        {
            get { return _TopicData; }
            set { _TopicData = value; }
        }
        
        //更新日期
        public DateTime UpdateTime { get; set; }
        //创建服务节点代码
        public string ServerCode { get; set; }
        //唯一编号，用作审核，被审核的期数能被改变，该字段在被更改时不能改变
        public int VerifyCode { get; set; }

        #endregion

        /// <summary>
        /// Runs the base checks, then requires a non-empty title of 1 to 300 characters and a
        /// description of at most 1000. TopicDAO calls this before building its insert and update
        /// statements.
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("题目信息检查错误", "题目标题", this.Title);
            DefinitionCheck.StringLenCheck("题目信息检查错误", "题目标题", 1, 300, this.Title);
            DefinitionCheck.StringLenCheck("题目信息检查错误", "题目描述信息", 0, 1000, this.Description);
        }

        /// <summary>
        /// Copies every field and writes the ID through the base field _ID. TopicData is an array,
        /// so both objects then share the same byte array.
        /// </summary>
        public void CopyFrom(TopicDefine topicDefine)
        {
            this.Description = topicDefine.Description;
            this._ID = topicDefine.ID;
            this.Title = topicDefine.Title;
            this.Order = topicDefine.Order;                
            this.ServerCode = topicDefine.ServerCode;
            this.UpdateTime = topicDefine.UpdateTime;
            this.TopicType = topicDefine.TopicType;
            this.TopicData = topicDefine.TopicData;
            this.VerifyCode = topicDefine.VerifyCode;
        }
    }

    [Serializable]
    public class TopicGroupDefine : GroupDefine
    {
        private string _Description;
        #region GetSet
        
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        /// <summary>
        /// Fills this group from a FormGroup, including ParentID, and sets the ID through the base
        /// field _ID.
        /// </summary>
        public void CopyFrom(FormGroup group)
        {
            this.Description = group.Description;
            this._ID = group.ID;
            this.Title = group.Title;
            this.Order = group.Order;
            this.ParentID = group.ParentID;
            this.ServerCode = group.ServerCode;
            this.UpdateTime = group.UpdateTime;
        }
        //更新日期
        public DateTime UpdateTime { get; set; }
        //创建服务节点代码
        public string ServerCode { get; set; }     

        #endregion

        /// <summary>
        /// Unlike a topic, a group's description must have at least 1 character. ParentID is
        /// checked against a lower bound of 0 with no upper bound.
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("题目分组检查错误", "题目分组标题", this.Title);
            DefinitionCheck.StringLenCheck("题目分组检查错误", "题目分组标题", 1, 300, this.Title);
            DefinitionCheck.StringLenCheck("题目分组检查错误", "题目分组描述信息", 1, 1000, this.Description);
            DefinitionCheck.IntValueCheck("题目分组检查错误", "上级分组主键", 0, null, this.ParentID);
        }
    }

    #endregion
}
