/*
 * Defines the workspace provider state, a block selection callback, a title display mode and a
 * hook that decides which panel buttons show. Panels are read as one full define list and changed
 * through write-only sets for deletions, additions and updates.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.QueryPanel.Plugin;
using CaltaFen.ROL.UI.QueryPanel.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    public delegate void OnQueryBlockSelect(QueryBlockItem blockItem);
    /// <summary>
    /// Default is an alias of OverFlowUp, so both hold 1, and the members are not listed in numeric
    /// order.
    /// </summary>
    public enum TitleViewMode
    {
        /// <summary>
        /// 向上溢出
        /// </summary>
        Default = OverFlowUp,

        /// <summary>
        /// 插入
        /// </summary>
        Insert = 2,

        /// <summary>
        /// 不显示
        /// </summary>
        None = 3,

        /// <summary>
        /// 向下溢出
        /// </summary>
        OverFlowUp2 = 4,

        /// <summary>
        /// 只显示标题
        /// </summary>
        OnlyTitle = 5,

        /// <summary>
        /// 向上溢出
        /// </summary>
        OverFlowUp = 1
    }

    public interface IPanelBtnsProvider
    {
        bool IsViewCloseButton(QueryBlockItem blockItem);
        bool IsViewSettingButton(QueryBlockItem blockItem);
    }

    [ModelProvider(typeof(QueryWorkspaceProvider))]
    public interface IQueryWorkspaceProvider
    {
        /// <summary>
        /// A non-empty message opens a client alert, while ShowInfo instead goes to the parent of
        /// the entry element.
        /// </summary>
        [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
        string AlertMessage { set; }

        [ModelScriptSetter("if(value){this.entry.parent().showInfo(value);}")]
        string ShowInfo { set; }

        bool ReadOnly { get; set; }
        PanelDefine[] AllPanelsDefine { get; }
        string[] DeletePanelsName { set; }
        PanelDefine[] AddPanelDefines { set; }
        PanelDefine[] UpdatePanelDefines { set; }

        string SelectedName { get; }

        string CommandPanelName { get; }

        string CommandName { get; }

        TitleViewMode TitleViewMode { get; set; }
    }
}
