/*
 * Declares how grid data for a form and entity key is obtained under a context, data area and
 * task, with optional background colors and print labels, plus access to total messages, data-link
 * info and export settings.
 */
using System.Collections.Generic;
using com.miletra.grid;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Export
{
    public interface IParametersProvider
    {
        #region Public Methods

        GridData GetGridData(int formId, NameValueSet entityKey, IContext rolContext, bool isExpBackColor, bool isExpPrintLabel, string dataAreaCode, int taskId);

        Dictionary<int, string> TotalInfoMessage { get; }
        
        GridData SetGridDataBGColor(GridData gridData,int formId, int taskId, IContext rolContext);
        
        IDataLinkInfoInGridData DataLinkInfoInGridData { get; }

        /// <summary>
        /// 导出设置
        /// </summary>
        ExportCondition ExpCondition { get; set; }

        #endregion Public Methods
    }
}
