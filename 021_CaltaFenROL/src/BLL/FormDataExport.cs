/*
 * Turns one form's data for one entity into grid data by handing the form, context, entity keys,
 * export flags, DataAreaCode and TaskId to FromDataToGridData. DataAreaCode, TaskId and
 * ExpCondition must be set before ExportGridData. ExpExceptionMessage and DataLinkInfoInGridData
 * are overwritten by each call, so read them after the call that produced the grid.
 */
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 表单数据导出：按导出条件把一个实体的一张表单的数据生成表格数据（FromDataToGridData），
    /// 任务与数据分区在导出前设置。
    /// </summary>
    public class FormDataExport : IFormDataExport
    {
        /// <summary>
        /// 导出条件
        /// </summary>
        public ExportCondition ExpCondition { get; set; }

        /// <summary>
        /// 数据分区编码
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 最近一次生成表格数据时的异常提示
        /// </summary>
        public string ExpExceptionMessage { get; private set; }

        /// <summary>
        /// 最近一次生成的表格数据中数据链接的位置
        /// </summary>
        public IDataLinkInfoInGridData DataLinkInfoInGridData { get; private set; }

        /// <summary>
        /// 返回表格数据
        /// </summary>
        public GridData ExportGridData(int formId, IContext rolContext, NameValueSet entityKeys, bool isExpBackColor, bool isExpPrintLabel)
        {
            var fromDataToGridData = new FromDataToGridData(formId, rolContext, entityKeys, isExpBackColor, isExpPrintLabel, DataAreaCode, TaskId);
            // With no condition, the generator keeps its own IsExportEnumTitle value; the null
            // condition is still passed on below.
            if (ExpCondition != null)
            {
                fromDataToGridData.IsExportEnumTitle = ExpCondition.IsExportEnumTitle;
            }
            fromDataToGridData.ExpCondition = ExpCondition;
            GridData gridData = fromDataToGridData.GetGridData();
            ExpExceptionMessage = fromDataToGridData.ExpExceptionMessage;
            // The generator itself is kept as the link-position source, so the positions refer to
            // the grid returned by this call.
            DataLinkInfoInGridData = fromDataToGridData;
            return gridData;
        }
    }
}
