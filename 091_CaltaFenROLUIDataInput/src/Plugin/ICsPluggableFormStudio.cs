using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.New.FormSelector;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    /// <summary>
    /// 可插入的界面组
    /// </summary>
    public interface ICsPluggableFormStudio : IStudio {
        /// <summary>
        /// 服务
        /// </summary>
        new ICsPFSServices Services { get; }
        /// <summary>
        /// 实体选择器
        /// </summary>
        ICsEntitySelector EntitySelector { get; }
        /// <summary>
        /// 工具条
        /// </summary>
        IPFSToolBar ToolBar { get; }
        /// <summary>
        /// 表单选择器
        /// </summary>
        new ICsFormSelector FormSelector { get; }
        /// <summary>
        /// 当前表单编辑器
        /// </summary>
        ICsPFSFormEditor CurFormEditor { get; }
        /// <summary>
        /// 信息查看器
        /// </summary>
        IInformationViewer InfoViewer { get; }

        /// <summary>
        /// 右健菜单栏
        /// </summary>
        ICsMenuScriptBase ContextMenuBase { get; }
        
    }
}
