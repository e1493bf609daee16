using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.EntitySelector
{
    /// <summary>
    /// 实体选择框代理接口
    /// </summary>
    [ModelProvider(typeof(EntitySelectorProvider))]
    public interface IEntitySelectorProvider
    {
        /// <summary>
        /// 任务Id
        /// </summary>
        int TaskId { get; set; }
        /// <summary>
        /// 时期
        /// </summary>
        string Period { get; set; }
        /// <summary>
        /// 数据区域
        /// </summary>
        string DataAreaCode { get; set; }
        /// <summary>
        /// 实体组ID
        /// </summary>
        int EntityGroupId { get; }
        /// <summary>
        /// 视图ID
        /// </summary>
        int EntityViewId { get; }
        /// <summary>
        /// 实体键关系串
        /// </summary>
        string EntityKeys { get; set; }
        /// <summary>
        /// 实体标题内容
        /// </summary>
        string EntityTitle { get; set; }
        /// <summary>
        /// 实体表ID
        /// </summary>
        int EntityTableId { get; set; }

        /// <summary>
        /// 新实体Id
        /// </summary>
        Object NewEntityId { get; set; }
        /// <summary>
        /// 查询条件是否可用
        /// </summary>
        bool Disabled { get; set; }
        /// <summary>
        /// 是否是7H表
        /// </summary>
        bool Is7HTable { get; set; }
        /// <summary>
        /// 实体附加信息
        /// </summary>
        Dictionary<string, Object> EntityData { get; set; }

        /// <summary>
        /// Entity key string from before the current selection; kept separate from EntityKeys so
        /// both old and new are at hand during a switch.
        /// </summary>
        string OldEntityKeys { get; set; }

        /// <summary>
        /// View ids held apart from the main view given by EntityViewId.
        /// </summary>
        List<int> IsolatedViewIds { get; set; }


    }

}
