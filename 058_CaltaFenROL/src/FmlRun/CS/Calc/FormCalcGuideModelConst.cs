/*
 * Defines string constants for the calculation guide model. They are the model's name and type,
 * keys for the values it passes (task selection, entity view and keys, formula scheme, form
 * choice, the two auto/non-auto formula flags, title, step, alert, job id), action names, and a
 * default title text.
 */
using CaltaFen.Framework.Logger;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.UI2.DefaultBinding;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.FmlRun.CS.Calc
{
    public static class FormCalcGuideModelConst
    {
        public const string ModelName = "ModelNFormCalcGuide";
        public const string ModelType = "ModelTFormCalcGuide";


        public const string TaskSelectInfo = "TaskSelectInfo";

        public const string EntityViewId = "EntityViewId";
        public const string EntitySelectKeyDatas = "EntitySelectKeyDatas";

        public const string FormulaSchemeId = "FormulaSchemeId";

        public const string FormSelectResult = "FormSelectResult";

        /// <summary>
        /// Two separate keys hold two separate flags, so a run can ask for auto formulas, non-auto
        /// formulas, both, or neither.
        /// </summary>
        public const string ExcuteAutoFml = "ExcuteAutoFml";
        public const string ExcuteUnAutoFml = "ExcuteUnAutoFml";

        public const string ExcuteCalTitle = "ExcuteCalTitle";

        public const string CurStep = "CurStep";

        public const string AlertMessage = "AlertMessage";

        public const string JobGuid = "JobGuid";

        /// <summary>
        /// The value drops the Action prefix, so a caller comparing action strings must use
        /// "EntityCheck", not the constant's name.
        /// </summary>
        public const string ActionEntityCheck = "EntityCheck";
        public const string ActionSubmit = "Submit";
        public const string ActionTaskCheck = "TaskCheck";

        public const string CalcTitle = "逻辑有效性运算";
    }
}
