/*
 * Extends the form editor provider with a unit code and name, the data link IDs used by survey
 * auto-calculation, and a flag that marks a save made while the form closes.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;
namespace CaltaFen.ROL.UI.DataInput.FormEditor {
	[ModelProvider(typeof(SurveyFormEditorProvider))]
    public interface ISurveyFormEditorProvider : IFormEditorProvider {
        /// <summary>
        /// 单位代码
        /// </summary>
        string DWZDM { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        string DWMC { get; set; }


        /// <summary>
        /// 调查表自动计算所引用的数据链接ID
        /// </summary>
        int[] AutoCalcLinks { get; set; }

        //关闭表单时是否保存的标记，用于区分表单被台账修改数据，正在保存表单时被台账新增记录
        bool IsSaving { get; set; }
    }
}
