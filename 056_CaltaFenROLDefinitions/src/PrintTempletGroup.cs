using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Definitions
{
    [Serializable]
    public class PrintTempletGroup : GroupDefine
    {
        /// <summary>
        /// 描述 
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 是否是当前打印模板
        /// </summary>
        public bool CurGroup { get; set; }

        /// <summary>
        /// 当前可用用条件： "ActiveCondition" 
        /// </summary>
        public string ActiveCondition { get; set; }

        /// <summary>
        /// 打印设置关联任务 TaskId
        /// 打印设置和打印模板联合导出使用
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 检查并补全定义
        /// </summary>
        public override void CheckAndComplete()
        {
            // No template-specific checks are added here; completion is left entirely to the base
            // definition.
            base.CheckAndComplete();
        }
        
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 打印模板数据 - 因为打印模板的数据存储区过大
        /// </summary>
        public string PrintData { get; set; }
        /// <summary>
        /// 大字段数据有变更
        /// </summary>
        public bool BigDataChanged { get; set; }

        /// <summary>
        /// 打印致密数据
        /// </summary>
        public string GatherCoverData { get; set; }


        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="obj"></param>
        public void CopyFrom(PrintTempletGroup obj)
        {
            // Copies the base identity fields and the template fields; TaskId and GatherCoverData
            // are not copied, so they keep whatever this instance already held.
            this.ID = obj.ID;
            this.Title = obj.Title;
            this.Order = obj.Order;
            this.ParentID = obj.ParentID;
            this.CurGroup = obj.CurGroup;
            this.Description = obj.Description;
            this.Version = obj.Version;
            this.ServerCode = obj.ServerCode;
            this.UpdateTime = obj.UpdateTime;
            this.PrintData = obj.PrintData;
            this.ActiveCondition = obj.ActiveCondition;
            this.BigDataChanged = obj.BigDataChanged;
        }
        /// <summary>
        /// 重写Tostring方法
        /// </summary>
        /// <returns>返回打印模板组名称</returns>
        public override string ToString()
        {
            // Returns the group title so list controls show the template group by name; a null
            // Title gives a null string.
            return this.Title;
        }
    }
}
