/*
 * Declares the read-only values the analysis range-option page takes from its client script: the
 * wizard step number, whether an entity is to be created, and the selected entity id, each
 * returned by the named client function.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    #region 分析选项
    /// <summary>
    /// 分析范围选项的Provider
    /// </summary>
    [ModelProvider(typeof(AnalysisOptionProvider))]
    public interface IAnalysisOptionProvider : IWebFormProvider
    {
        [ModelScriptGetter(@"return this.OnGetStepNum();")]
        int StepNum
        {
            get;
        }

        [ModelScriptGetter(@"return this.onGetIsCreateEntity();")]
        bool IsCreateEntity
        {
            get;
        }

        [ModelScriptGetter(@"return this.OnGetSelectEntityId();")]
        string SelectedEntity
        {
            get;
        }
    }
    #endregion
}
