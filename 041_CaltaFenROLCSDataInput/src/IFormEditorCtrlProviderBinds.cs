/*
 * Declares the binding contracts and the layered editor model used by the data-input client.
 * IStudioProviderBinds, ICsPfsToolBarBaseBinds and IGlobalProviderBinds are property sets bound to
 * plugin state, toolbar state and the global working context (task, period, data area, read-only
 * mode). IFormEditor carries load/save/clear/render and state. IFormGridEditor adds
 * initialization, cell colouring and an IGridDataRegions collection. That collection indexes
 * IGridDataRegion editors, and IFloatDataRegion extends these with record insert/delete, sorting,
 * gathering and paging through IPageSetting. IToolScripItemServer turns a ToolItem into a WinForms
 * ToolStripItem.
 */
using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.InformationViewer;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 全局数据绑定接口
    /// </summary>
    public interface IStudioProviderBinds
    {
        bool PluginInited { get; set; }
    }

    /// <summary>
    /// Five members are write-only, so the toolbar pushes them into the implementer: AlertMessage,
    /// ItemDataSet, ItemTitles, ItemIcons and Items. ItemDataGet and CommandName only flow back
    /// out. EnabledStates and VisibleStates go both ways, keyed by string.
    /// </summary>
    public interface ICsPfsToolBarBaseBinds
    {
        string AlertMessage { set; }
        Dictionary<string, object> ItemDataSet { set; }
        Dictionary<string, object> ItemDataGet { get; }
        Dictionary<string, bool> EnabledStates { get; set; }
        Dictionary<string, bool> VisibleStates { get; set; }
        string CommandName { get; }
        Dictionary<string, object> ItemTitles { set; }
        Dictionary<string, object> ItemIcons { set; }
        ToolItem[] Items { set; }
    }

    /// <summary>
    /// 程序框体绑定数据接口
    /// </summary>
    public interface IGlobalProviderBinds : IStudioProviderBinds
    {
        /// <summary>
        /// 状态栏消息
        /// </summary>
        string StatusText { set; }

        /// <summary>
        /// 用户数据
        /// </summary>
        Dictionary<string, object> UserData { get; set; }

        /// <summary>
        /// 当前处理模块引用
        /// </summary>
        string ModuleTabRef { get; }

        /// <summary>
        /// 当前处理模块引用
        /// </summary>
        string ModuleRef { get; }

        /// <summary>
        /// 当前工作任务
        /// </summary>
        int WorkingTaskId { get; set; }

        /// <summary>
        /// 当前工作时期
        /// </summary>
        string WorkPeriod { get; set; }

        /// <summary>
        /// 当前数据区域代码
        /// </summary>
        string DataAreaCode { get; set; }

        /// <summary>
        /// This flag and AllowEntityManage are read/write, unlike ModuleRef and ModuleTabRef, which
        /// are get-only.
        /// </summary>
        bool AllowPeriodSwitch { get; set; }

        bool AllowEntityManage { get; set; }

        /// <summary>
        /// 是否只读模式
        /// </summary>
        bool IsReadOnlyMode { get; set; }

    }

    /// <summary>
    /// 表格窗体编辑器接口（不负责保存数据）
    /// </summary>
    public interface IFormEditor
    {
        bool Loaded { get; }

        bool Modified { get; set; }

        /// <summary>
        /// The only way this interface takes data in is a whole FormData passed to Load. Save,
        /// Clear and Render take no data argument.
        /// </summary>
        void Load(FormData formData);

        void Save();

        void Clear();

        /// <summary>
        /// The forceRender flag lets a caller request a render regardless of the editor's own
        /// decision whether one is needed.
        /// </summary>
        void Render(bool forceRender);

        FormDefine FormDefine { get; }

        FormType FormType { get; }

        bool IsDeleteForm { get; set; }

        bool ReadOnly { get; set; }
    }

    /// <summary>
    /// 表格窗体编辑器接口
    /// </summary>
    public interface IFormGridEditor : IFormEditor
    {
        IGridDataRegions Regions { get; }
        /// <summary>
        /// Takes the task id, period, form id and data area code as separate values before any
        /// Load.
        /// </summary>
        void Init(int taskId, string period, int formid, string dataAreaCode);
        /// <summary>
        /// 设置单元格颜色
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="color"></param>
        void SetColor(int row, int col, Color color);

        /// <summary>
        /// 设置单元格颜色
        /// </summary>
        /// <param name="fieldList"></param>
        /// <param name="datalinkeList"></param>
        void SetColor(int[] fieldList, int[] datalinkeList, Color color, String extInfo);
    }

    /// <summary>
    /// 定义区域集
    /// </summary>
    public interface IGridDataRegions
    {

        int Count { get; }

        /// <summary>
        /// Indexed by position from 0 to Count - 1, each entry being a region editor that is itself
        /// an IFormEditor.
        /// </summary>
        IGridDataRegion this[int i] { get; }

        /// <summary>
        /// Lets callers test for a float region without walking the indexer.
        /// </summary>
        bool HasFloatRegion { get; }
    }

    /// <summary>
    /// 定义区域编辑器接口
    /// </summary>
    public interface IGridDataRegion : IFormEditor
    {
        /// <summary>
        /// Rect gives the region's area on the grid, and RowCount and ColCount report its size.
        /// </summary>
        Rect Range { get; set; }

        int RowCount { get; }

        int ColCount { get; }

        /// <summary>
        /// 获取单元格参数定义
        /// </summary>
        /// <param name="row">单元格行号</param>
        /// <param name="col">单元格列号</param>
        /// <returns></returns>
        ICellParaInfo GetCellParaInfo(int row, int col);

        /// <summary>
        /// 获取单元格定义
        /// </summary>
        /// <param name="row">单元格行号</param>
        /// <param name="col">单元格列号</param>
        /// <returns></returns>
        ICellInfo GetCellinfo(int row, int col);

        /// <summary>
        /// Together with GetDataRegion, exposes the definitions behind the region, while
        /// GetCellParaInfo and GetCellinfo work per cell.
        /// </summary>
        DataLinkDefine[] GetDataLinks();

        DataRegionDefine GetDataRegion();
    }

    /// <summary>
    /// 浮动定义区域编辑器接口
    /// </summary>
    public interface IFloatDataRegion : IGridDataRegion
    {
        /// <summary>
        /// Counts records in the float region, which is separate from RowCount on the base region.
        /// </summary>
        int RecCount { get; }

        /// <summary>
        /// Inserts count records starting at startIdx, while AppendRec adds them at the end.
        /// </summary>
        void InsertRec(int startIdx, int count);

        void AppendRec(int count);

        void DeleteRec(int startIdx, int count);

        /// <summary>
        /// Deletes by an explicit index list, for selections that are not one contiguous span.
        /// </summary>
        void DeleteRec(int[] idxList);

        /// <summary>
        /// Reports whether a sort is in effect, which CancelSort undoes.
        /// </summary>
        bool Sorted { get; }

        void Sort();

        void Sort(string sortExpression);

        void CancelSort();

        /// <summary>
        /// 记录集过滤
        /// </summary>
        bool Gathered { get; }

        /// <summary>
        /// Applies a record filter expression, so Gathered becomes true until CancelGather.
        /// </summary>
        void Gather(string gatherExpression);

        void CancelGather();

        /// <summary>
        /// 记录集分页设置
        /// </summary>
        IPageSetting PageSetting { get; set; }
    }

    /// <summary>
    /// Paging for a float region's records: PageCount is get-only and is derived by the
    /// implementer, while the navigation methods move between pages.
    /// </summary>
    public interface IPageSetting
    {
        bool Enabled { get; set; }

        int PageSize { get; set; }

        int PageCount { get; }

        void GoToPage(int pageIdx);

        void NextPage();

        void PrePage();

        void FirstPage();

        void LastPage();
    }



    public interface IToolScripItemServer
    {
        /// <summary>
        /// isMenu defaults to true, so callers wanting a non-menu item must pass false.
        /// OnToolItemClick is the click handler wired to the item.
        /// </summary>
        System.Windows.Forms.ToolStripItem CreateMenuItem(ToolItem toolItem, EventHandler OnToolItemClick, bool isMenu = true);
    }
}
