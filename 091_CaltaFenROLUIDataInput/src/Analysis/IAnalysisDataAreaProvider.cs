/*
 * Declares the values the analysis data-area (unit domain) page exchanges with its client script.
 * Getters tagged with a script take their value from the named client function, while DataAreaCode
 * and EntityGroup carry no script and are plain values.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    #region 单位域
    /// <summary>
    /// 单位域的Provider
    /// </summary>
    [ModelProvider(typeof(AnalysisDataAreaProvider))]
    public interface IAnalysisDataAreaProvider : IWebFormProvider
    {
        [ModelScriptGetter(@"return this.OnGetStepNum();")]
        int StepNum
        { get; }

        string DataAreaCode
        { get; }

        /// <summary>
        /// The setter script calls DataAreaOptionHtml only when the value is truthy, so assigning
        /// null or an empty string leaves the client options unchanged.
        /// </summary>
        [ModelScriptSetter(@"if(value) this.DataAreaOptionHtml(value);")]
        string DataAreaOptionHtml
        { set; }

        string EntityGroup
        { get; set; }

        [ModelScriptGetter(@"return this.onGetSelectedGroup();")]
        string SelectedGroup
        { get; }

        [ModelScriptGetter(@"return this.onGetEntityViewId();")]
        string EntityViewId
        { get; }

        [ModelScriptGetter(@"return this.onGetIsSelectGroup();")]
        bool IsSelectGroup
        { get;}

        [ModelScriptGetter(@"return this.onGetIsGrouping();")]
        bool IsGrouping
        { get;}

        [ModelScriptGetter(@"return this.onGetIsAutoAuthorizing();")]
        bool IsAutoAuthorizing
        { get; }
    }
    #endregion
}
