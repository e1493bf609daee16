/*
 * Model contract for the query studio's global commands, such as ranking values, levels, sorting,
 * condition windows and validation, field settings and text export, alongside a read-only function
 * type.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Query;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.QueryPanel.Global
{
    [Model]
    public interface IQueryGlobalBase : IStudio
    {
        int FunType { get; }
        void LoadMingCiValue();
        void ChangeModalId();
        void SetLevels();
        void SetSort();
        void PopConditionWindow();
        void CheckFormulaValidate();
        void OnConditionDragsChanged();
        void OnFieldSet();
        void HotFieldSetForm();
        void ExportToTxt();
        void SurveyGridSetting();
    }
}
