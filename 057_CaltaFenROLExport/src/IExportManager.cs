/*
 * Declares the export operations for grid data: ExportExcel overloads for one grid, ExportExcels
 * overloads for many, a stream variant, temporary directory lookups and label grid construction.
 * Overloads with a ref byte[] parameter can hand content back through that buffer as well as
 * returning a string. The form-and-entity batch overloads take a context, data area code, task id
 * and period, while the dictionary overloads take grids already built, keyed by string.
 * ExpCondition exposes the export settings as a settable property.
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Export
{
    public interface IExportManager
    {
        #region Public Methods

        string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData);

        string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, ref byte[] excelBuffer);

        string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, string excelPageName, ref byte[] excelBuffer);
        
        string ExportExcel(ExportExcelParameter exportExcelParameter, GridData gridData, string excelPageName);

        string ExportExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> formIds, List<EntityInfo> entityKeys, IContext rolContext, string dataAreaCode, int taskId, string period);
        
        string ExportExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> formIds, List<EntityInfo> entityKeys, IContext rolContext, string dataAreaCode, int taskId, string period, ref byte[] excelBuffer);
        
        /// <summary>
        /// Unlike the other batch overloads, this one returns a Guid instead of a string and takes
        /// no ref buffer.
        /// </summary>
        Guid ExportAsyncExcels(ExportExcelParameter exportExcelParameter, List<FormInfo> forms, List<EntityInfo> entityInfos, IContext rolContext, string dataAreaCode, int taskId, string period);
        
        string ExportExcels(ExportExcelParameter exportExcelParameter, Dictionary<string, GridData> exportData);

        string ExportExcels(ExportExcelParameter exportExcelParameter, Dictionary<string, GridData> exportData, ref byte[] excelBuffer);
        
        System.IO.Stream ExportExcelWithStream(GridData gridData);
        
        string GetTempDatDirectory(bool isCreate);

        string GetTempDirectory(bool isCreate);
        
        /// <summary>
        /// The ref expException parameter lets the implementation write an error string back to the
        /// caller alongside the returned GridData.
        /// </summary>
        GridData SetLabelGrid(GridData baseGrid, com.miletra.expression.common.NameValueSet masterKey, ExportManager.BaseParam baseParam, int formId, ExportCondition exportCondition, ref string expException);
        
        ExportCondition ExpCondition { get; set; }

        #endregion Public Methods
    }
}
