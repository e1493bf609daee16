/*
 * Specializes the form editor for survey forms: it gets the grid and command contracts through
 * IFormEditor, lists ICommand again, and adds saving the form data.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.Actions;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Common;
using com.miletra.grid;
using CaltaFen.ROL.UI.DataInput.Plugin;


namespace CaltaFen.ROL.UI.DataInput.FormEditor {
	[ModelAttribute]
    public interface ISurveyFormEditor : IFormEditor, ICommand {
        /// <summary>
        /// 保存调查表数据
        /// </summary>
        void SaveFormData();
    }
}
