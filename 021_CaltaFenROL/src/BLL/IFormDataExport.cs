using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;


namespace CaltaFen.ROL.BLL
{
	/// <summary>
	/// 文件名： FormDataExport.cs
	/// 创建日期：2007年8月19日
	/// 存储数据导出逻辑
	/// </summary>
    public interface IFormDataExport
    {
        /// <summary>
        /// 导出条件
        /// </summary>
        ExportCondition ExpCondition
        {
            // The export condition is read when ExportGridData runs, so it has to be set before
            // that call.
            set;
            get;
        }

        /// <summary>
        /// 返回表格数据
        /// </summary>
        /// <param name="isExpBackColor">是否导出背景颜色</param>
        /// <returns>表格数据</returns>
        GridData ExportGridData(int formId, IContext rolContext, NameValueSet entityKeys, bool isExpBackColor, bool isExpPrintLabel);
    }
}
