/*
 * Declares the values the analysis fill-in page exchanges with its client script. PeriodInfo,
 * DataAreaInfo and DwRangeInfo are string arrays read and written through paired client functions.
 * ClassicDiameterOptions and AlertMessage only push values to the client, ClassicResult is
 * read-only, and the txt properties carry no script.
 */
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.ResourceManager;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    #region 填报页面
    /// <summary>
    /// 经营分析填报页面所依赖的Privider
    /// </summary>
    [ModelProvider(typeof(AnalysisTableResultProvider))]
    public interface IAnalysisTableResultProvider : IWebFormProvider
    {
        [ModelScriptGetter(@"return this.OnGetTaskId();")]
        int TaskId {get;}

        /// <summary>
        /// In JavaScript an empty array is truthy, so these setter scripts skip null but still pass
        /// an empty array on to the client function.
        /// </summary>
        [ModelScriptGetter(@"return this.OnGetPeriodInfo();")]
        [ModelScriptSetter(@"if(value) this.OnSetPeriodInfo(value);")]
        string[] PeriodInfo
        { get; set; }

        [ModelScriptSetter(@"if(value) this.OnSetDataAreaInfo(value);")]
        [ModelScriptGetter(@"return this.OnGetDataAreaInfo();")]
        string[] DataAreaInfo
        { get; set; }

        [ModelScriptSetter(@"if(value) this.OnSetDwRangeInfo(value);")]
        [ModelScriptGetter(@"return this.OnGetDwRangeInfo();")]
        string[] DwRangeInfo
        { get; set; }

        [ModelScriptSetter(@"if(value) this.OnSetClassicDiameterOption(value);")]
        string ClassicDiameterOptions
        { set; }

        string ClassicResult
        { get;}

        string txtAnalysisRange
        { set; }

        string txtRangeDesc
        { set; }

        string txtResultCode
        { get; set; }

        string txtAnalysisTime
        { get; set; }

        string txtResultName
        { get; set; }

        [ModelScriptSetter(@"if(value) this.onAlertMessage(value);")]
        string AlertMessage
        { set; }
    }
    #endregion
}
