/*
 * Combines the form editor, grid and command contracts into one attachment editor model that adds
 * data saving and file preview.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.FormEditor {
    /// <summary>
    /// 附件报表编辑器代理接口
    /// </summary>
    [ModelAttribute]
    public interface IAttachmentsFormEditor : IFormEditor, IGrid, ICommand { 
        void SaveData();
        void PreviewFile();
    }
}
