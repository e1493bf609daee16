using CaltaFen.ROL.UI.Plugin;
using System.Collections.Generic;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// 选中实体首层或最后一层选中的实体完成前后的数据请求事件
    /// </summary>
    /// <param name="allEntityKeys"></param>
    /// <param name="entityTableId"></param>
    /// <param name="newEntityKey"></param>
    /// <param name="title"></param>
    public delegate void EntitySelectNotify(NameValueSet allEntityKeys,
        int entityTableId, object newEntityKey, string title);
   
   
    /// <summary>
    /// Entity selector plugin; selection and task change go through priority events.
    /// </summary>
    public interface IEntitySelector : IPluginModel {
        /// <summary>
        /// 实体键值串
        /// </summary>
        NameValueSet EntityKeys { get; }

    
        /// <summary>
        /// 实体标题内容
        /// </summary>
        string EntityTitle { get;  }

        /// <summary>
        /// 实体拓展数据
        /// </summary>
        Dictionary<string, object> EntityData { get; }
        /// <summary>
        /// 禁用实体选择器
        /// </summary>
        void DisableEntitySelect();
        /// <summary>
        /// 开启实体选择器
        /// </summary>
        void EnableEntitySelect();
        /// <summary>
        /// 更改实体的状态
        /// 1：未提交 2：已提交 3、未上报 4、未汇总
        /// </summary>
        void UpdataEntityState(string entityKeyString, int state);
        /// <summary>
        /// 选择实体
        /// </summary>
        PriorityEvent<EntitySelectNotify> OnEntitySelect { get; }

        /// <summary>
        /// 选择任务
        /// </summary>
        PriorityEvent<TaskChangeNotify> OnTaskSelect { get; }
 
        /// <summary>
        /// 选择单位
        /// </summary>
        void Select();

        /// <summary>
        /// True when the entity has changed since it was last checked.
        /// </summary>
        bool IsEntityChanged();
    }
}
