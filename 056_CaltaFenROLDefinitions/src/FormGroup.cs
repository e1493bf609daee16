/*
 * Defines a form group within a task, adding a description, task key, server code, update time and
 * fetch condition to the base group definition. ParentGroupKey resolves the parent of a top-level
 * group to its task's resource key. CheckAndComplete adds title, description and parent rules
 * after the base checks.
 */
using System;
using System.Data.Common;


namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 表单分组定义, 建议用属性形式进行读写
    /// </summary>
    [Serializable]
    public class FormGroup : GroupDefine
    {
        private string _Description;
        private int _TaskId;

        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public int TaskId
        {
            get { return _TaskId; }
            set { _TaskId = value; }
        }

        public void CopyFrom(FormGroup group)
        {
            this.Description = group.Description;
            // The identity comes from the source's _ID, so the copy stands for the same group.
            // ParentID and TaskId are copied as well, so ParentGroupKey resolves the same way for
            // both.
            this._ID = group._ID;
            this.Title = group.Title;
            this.Order = group.Order;
            this.ParentID = group.ParentID;
            this.TaskId = group.TaskId;

            this.ServerCode = group.ServerCode;
            this.UpdateTime = group.UpdateTime;
            this.FetchCondition = group.FetchCondition;
        }

        /// <summary>
        /// 取得或设置表单分组的更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 取得或设置表单分组的服务器编码
        /// </summary>
        public String ServerCode { get; set; }

        public String FetchCondition { get; set; }

        /// <summary>
        /// 取得上级分组的资源键
        /// </summary>
        public override object ParentGroupKey
        {
            get
            {
                // ParentID 0 marks a group with no parent group; its parent is then looked up as
                // the task itself.
                if (this.ParentID == 0)
                {
                    // Goes through a new factory instance on every read of this property, so the
                    // task lookup is repeated each time.
                    TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(this.TaskId);
                    if (task != null)
                    {
                        // This is TaskDefine.ResKey, that is, TaskKeyOffset plus the task ID: task
                        // 5 gives 1879048197.
                        return task.ResKey;
                    }
                }
                // Groups that have a parent group, and top-level groups whose task is not found,
                // use the base key.
                return base.ParentGroupKey;
            }
        }

        /// <summary>
        /// 检查和补全
        /// </summary>
        public override void CheckAndComplete()
        {
            base.CheckAndComplete();
            DefinitionCheck.StringEmptyCheck("表单分组检查错误", "表单分组标题", this.Title);
            DefinitionCheck.StringLenCheck("表单分组检查错误", "表单分组标题", 1, 300, this.Title);
            // The description's minimum length is 1, whereas the task description allows 0.
            DefinitionCheck.StringLenCheck("表单分组检查错误", "表单分组描述信息", 1, 1000, Description);
            DefinitionCheck.IntValueCheck("表单分组检查错误", "上级分组主键", 0, null, this.ParentID);
        }

    }
}
