/*
 * Builds GridData for one form and entity through FromDataToGridData, configured from
 * ExpCondition. It also fills TotalInfoMessage from DataInputCommon.PrepareTotalInfo. When
 * background colour export is on, it marks every auto-calculated data link in
 * ExpCondition.DataLinkColor with a fixed colour before the grid is built. ExpCondition must be
 * set before GetGridData is called. DataLinkInfoInGridData is only available after a successful
 * GetGridData call. SetGridDataBGColor picks a formula scheme and passes it to
 * ReturnGridDataWithColor, which returns its grid unchanged.
 */
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System.Linq;
using System.Collections.Generic;
using System;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 此类名字命名错误，应该改为导出GridData的参数的设置，用来解耦导出GridData中与Web的联系。
    /// </summary>
    public class ParametersProvider : IParametersProvider
    {
        public ExportCondition ExpCondition { get; set; }

        //公式阻止灰底效果
        public GridData SetGridDataBGColor(GridData gridData, int formId, int taskId, IContext rolContext)
        {
            // A scheme id of 0 means none was picked yet. A matching scheme whose ID is 0
            // therefore still falls back to the first scheme.
            int fmlSchemeId = 0;
            var fmlSchemeDefines = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext).GetAllFormulaSchemeDefines(taskId);
            if (fmlSchemeDefines != null && fmlSchemeDefines.Count > 0)
            {
                foreach (var item in fmlSchemeDefines)
                {
                    // The first scheme that has both UseCalculate and UseCheck wins. If none has
                    // both, the first scheme in the list is used.
                    if (item.UseCalculate && item.UseCheck)
                    {
                        fmlSchemeId = item.ID;
                        break;
                    }
                }
                if (fmlSchemeId == 0)
                {
                    fmlSchemeId = fmlSchemeDefines.ElementAt<CaltaFen.ROL.Definitions.FormulaSchemeDefine>(0).ID;
                }
                // Nothing happens when there are no schemes, and the grid is returned as it was
                // passed in.
                gridData = ReturnGridDataWithColor(formId, fmlSchemeId, taskId, rolContext, gridData);
            }
            return gridData;
        }

        private IDataLinkInfoInGridData _dataLinkInfoInGridData;

        public IDataLinkInfoInGridData DataLinkInfoInGridData
        {
            get
            {
                if (_dataLinkInfoInGridData == null)
                {
                    // Thrown before the first GetGridData call, and also while a build is running,
                    // because the field is reset at the start of each build.
                    throw new NullReferenceException("请先生成GridData。");
                }
                return _dataLinkInfoInGridData;
            }
        }

        private Dictionary<int, string> _totalInfoMessage;

        public Dictionary<int, string> TotalInfoMessage { get { return _totalInfoMessage; } }

        public GridData GetGridData(int formId, NameValueSet entityKey, IContext rolContext, bool isExpBackColor, bool isExpPrintLabel, string dataAreaCode, int taskId)
        {
            // Cleared first so that a build that throws does not leave the builder from an earlier
            // call exposed.
            _dataLinkInfoInGridData = null;

            var fromDataToGridData = new FromDataToGridData(formId, rolContext, entityKey, isExpBackColor, isExpPrintLabel, dataAreaCode, taskId);
            // Reading ExpCondition here throws a NullReferenceException if it was never set.
            fromDataToGridData.IsExportEnumTitle = this.ExpCondition.IsExportEnumTitle;
            // A new dictionary is made for each call, and PrepareTotalInfo fills it through the
            // ref parameter.
            _totalInfoMessage = new Dictionary<int, string>();

            DataInputCommon.PrepareTotalInfo(this.ExpCondition, rolContext, formId, ref _totalInfoMessage);

            fromDataToGridData.ExpCondition = this.ExpCondition;//ExpCondition现在用来双向传递数据，要先设置此数据。

            if (isExpBackColor)
            {
                int fmlSchemeId = 0;
                var imlSchemeDefines = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext).GetAllFormulaSchemeDefines(taskId);
                if (imlSchemeDefines != null && imlSchemeDefines.Count > 0)
                {
                    foreach (var item in imlSchemeDefines)
                    {
                        // Here the first scheme with AutoExecute is chosen, with the same fallback
                        // to the first scheme as above.
                        if (item.AutoExecute)
                        {
                            fmlSchemeId = item.ID;
                            break;
                        }
                    }
                    if (fmlSchemeId == 0)
                    {
                        fmlSchemeId = imlSchemeDefines.ElementAt<CaltaFen.ROL.Definitions.FormulaSchemeDefine>(0).ID;
                    }
                    var service = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
                    {
                        // The service must implement IDataAssist, or the cast throws an
                        // InvalidCastException.
                        List<int> dataLinkIds = ((IDataAssist)service).GetAutoCalcDataLinks(taskId, fmlSchemeId, formId);

                        string backColorStr = "#00FF00";

                        foreach (var item in dataLinkIds)
                        {
                            // Keys are data link ids as strings. An existing entry for the same id
                            // is overwritten with the fixed hex colour string.
                            this.ExpCondition.DataLinkColor[item.ToString()] = backColorStr;
                        }
                    }
                }
            }

            var gridData = fromDataToGridData.GetGridData();
            // Stored only after the build succeeds, so DataLinkInfoInGridData reflects the grid
            // that was just returned.
            _dataLinkInfoInGridData = fromDataToGridData;
            return gridData;
        }

        /// <summary>
        /// The value 0 marks the colour as not yet computed, and CalColor fills it on first use.
        /// </summary>
        private int _calColor = 0;

        private int CalColor
        {
            get
            {
                if (_calColor == 0)
                {
                    int r = 0;
                    int g = 0xFF00;
                    int b = 0x0000;
                    // r | g | b gives 0xFF00, and that result is cached in _calColor.
                    _calColor = r | g | b;
                }
                return _calColor;
            }
        }

        private GridData SetColorToGridData(GridData gridData, int col, int row)
        {
            // The cell is fetched, changed and then written back with setCell, so the new
            // BackColor is stored in the grid.
            GridCell cell = gridData.getCellEx(col, row);
            cell.BackColor = CalColor;
            gridData.setCell(cell);
            return gridData;
        }

        public GridData ReturnGridDataWithColor(int formId, int fmlSchemeId, int taskId, IContext rolContext, GridData gridData)
        {
            // Returns the passed grid as it is, without changing any colours.
            return gridData;

        }
    }
}
