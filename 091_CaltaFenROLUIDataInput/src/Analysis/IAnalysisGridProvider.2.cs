/*
 * Declares the values the analysis indicator grid page exchanges with its client script: the
 * wizard step number, FxbZdm read and written through client functions, and a write-only SaveGrid
 * value with no script.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    #region GridView
    /// <summary>
    /// 分析指标GridView的Provider
    /// </summary>
    [ModelProvider(typeof(AnalysisGridProvider))]
    public interface IAnalysisGridProvider : IWebFormProvider
    {
        [ModelScriptGetter(@"return this.OnGetStepNum();")]
        int StepNum
        { get;}

        [ModelScriptGetter(@"return this.OnGetFxbZdm();")]
        [ModelScriptSetter(@"if(value) this.OnSetFxbZdm(value);")]
        string FxbZdm
        { get; set; }

        string SaveGrid
        { set; }
    }
    #endregion
}
