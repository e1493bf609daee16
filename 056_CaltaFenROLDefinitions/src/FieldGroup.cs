/*
 * Defines a field group within a tree of groups. Each group's own resource key and its parent's
 * key share a common prefix, and CheckAndComplete validates the title.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class FieldGroup : GroupDefine
    {
        
        private string _Description;
        //指标Key的前缀
        public const string FieldGroupResourceKeyPrefix = "fgd_";

        /// <summary>ResKey
        /// 
        /// </summary>
        public override object ResKey
        {
            get
            {
                // For ID 12 the key is "fgd_12". ParentGroupKey builds the parent's key the same
                // way, so a child's ParentGroupKey equals its parent's ResKey.
                return FieldGroupResourceKeyPrefix+ID.ToString();
            }
        }
        
        /// <summary>ParentGroupKey
        /// 
        /// </summary>
        public override object ParentGroupKey
        {
            get
            {
                return FieldGroupResourceKeyPrefix+ParentID.ToString();
            }
        }

        /// <summary>
        /// 所属于任务ID
        /// </summary>
        [Obsolete("请勿使用，可能会导致结果不对。")]
        public int TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description=value;
            }
        }
        
        /// <summary>
        /// 检查和修正定义
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            // The base check runs first; the title must then be present and 1 to 255 characters
            // long.
            DefinitionCheck.StringEmptyCheck("指标分组检查错误", "标题", Title);
            DefinitionCheck.StringLenCheck("指标分组检查错误", "标题", 1, 255, Title);
        }


        /// <summary>
        /// 此定义的更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode
        {
            get;
            set;
        }

        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <param name="targetObj"></param>
        public void CopyFrom(FieldGroup targetObj)
        {
            // Copies the obsolete TaskId as well as the identity, tree position, text, order,
            // server code and update time.
            this.TaskId = targetObj.TaskId;
            this.ID = targetObj.ID;
            this.ParentID = targetObj.ParentID;
            this.Title = targetObj.Title;
            this.Description = targetObj.Description;
            Order = targetObj.Order;
            this.ServerCode = targetObj.ServerCode;
            this.UpdateTime = targetObj.UpdateTime;
        }
    }
}
