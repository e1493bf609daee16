/*
 * Defines the contract for a grid form editor control. It covers the control's state (loaded,
 * modified, read-only, delete form, alert), which form and data regions it edits, the FormData and
 * parameter package it holds, and ten handler slots. The slots form before/after pairs for load,
 * save, clear, export and import. The handlers are settable delegate properties rather than
 * events, so assigning one with = replaces whatever handler was already stored.
 */
namespace CaltaFen.ROL.CS.DataInput
{
    using CaltaFen.ROL.Client.GridEditor;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.PageModel;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.ROL.UI.DataInput.New.FormEditor;
    using CaltaFen.ROL.UI.DataInput.Plugin;

    /// <summary>
    /// 表格窗体编辑器接口
    /// </summary>
    public interface IFormEditorCtrlBase
    {
        /// <summary>
        /// Get-only here, so callers can read whether data is loaded but cannot set it through this
        /// interface.
        /// </summary>
        bool Loaded { get; }

        bool Modified { get; set; }

        /// <summary>
        /// 表格编辑器接口编号
        /// </summary>
        int FormId { get; set; }

        /// <summary>
        /// Holds one id per data region, unlike the single FormId.
        /// </summary>
        int[] DataRegionIds { get; set; }


        bool ReadOnly { get; set; }

        bool IsDeleteForm { get; set; }

        /// <summary>
        /// 是否提示
        /// </summary>
        bool IsAlert { get; set; }

        /// <summary>
        /// 窗体数据
        /// </summary>
        FormData FormData { get; set; }

        FormParaPackage ParaHelper { get; set; }


        /// <summary>
        /// Before-slots take the cancel-capable handler type, and the matching After slot takes the
        /// plain one.
        /// </summary>
        EventFormEditCancelHandler BeforeDataLoad
        {
            get;
            set;
        }

        EventFormEditHandler AfterDataLoad
        {
            get;
            set;
        }

        EventFormEditCancelHandler BeforeSaveData
        {
            get;
            set;
        }

        EventFormEditHandler AfterSaveData
        {
            get;
            set;
        }

        EventFormEditCancelHandler BeforeClearData
        {
            get;
            set;
        }

        EventFormEditHandler AfterClearData
        {
            get;
            set;
        }

        EventFormEditCancelHandler BeforeExportData
        {
            get;
            set;
        }

        EventFormEditHandler AfterExport
        {
            get;
            set;
        }

        EventFormEditCancelHandler BeforeImportData
        {
            get;
            set;
        }

        EventFormEditHandler AfterImport
        {
            get;
            set;
        }
    }
}
