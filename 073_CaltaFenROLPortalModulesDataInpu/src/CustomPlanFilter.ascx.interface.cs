/*
 * Declares the provider contracts of the form and grid models. The ModelProvider attribute ties
 * each interface to its concrete provider class, which CustomPlanFilter's models reach through
 * Provider.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

using System.Collections.Generic;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public partial class CustomPlanFilter
    {
        #region 表单
        [ModelProvider(typeof(CustomPlanFilterFormProvider))]
        public interface ICustomPlanFilterFormProvider : IWebFormProvider
        {
            int CurRegionId { get; set; }
        }
        #endregion

        #region 网格
        [ModelProvider(typeof(CustomPlanFilterGridProvider))]
        public interface ICustomPlanFilterGridProvider : IGridProvider
        {
            string FormulaExpr { get; set; }

            bool IsFormulaSet { get; set; }

            string SortExpr { get; set; }

            bool IsSortSet { get; set; }

            Dictionary<string, UserFormulaItem> PlanFormulaDic { get; set; }

            /// <summary>
            /// Maps a plan id, such as plan_0, to its definition.
            /// </summary>
            Dictionary<string, PlanFilterItemDef> PlanFilterItemDic { get; set; }

            bool IsDataChange { get; set; }

            List<int> ErrorCellRowNumList { get; set; }

            /// <summary>
            /// Maps a grid row index to a plan id, and is used once per save to renumber the plans.
            /// </summary>
            Dictionary<int, string> OrderedPlanDic { get; set; }

            string FocusCellPosition { get; set; }

            Dictionary<string, string> FieldDicInRegion { get; set; }
        }
        #endregion
    }
}
