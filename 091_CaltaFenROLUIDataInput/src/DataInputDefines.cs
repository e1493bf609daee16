/*
 * Declares the provider interfaces for the form-upload progress page, the upload status panel, the
 * batch-adjust type picker, the attachment batch download, the data-input unit chart and the
 * data-input timer. Most properties carry a client script. A getter returns what a client function
 * or page option gives, and a setter forwards the value to a client function behind an if(value)
 * guard, so falsy values such as 0, an empty string or null do nothing. IDataInputChartProvider
 * has no base interface and no scripts, and IDataInputChartModel only exposes RefreshChart.
 */
using System;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls.Timer;
using CaltaFen.ROL.UI.Common.Menu;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Chart;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using System.Web.Script.Serialization;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.JavaLib.Utils;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput
{
    #region 表单上报
    [ModelProvider(typeof(UploadProcessCtrlProvider))]
    public interface IUploadProcessCtrlProvider : IWebFormProvider
    {
        [ModelScriptSetter(@"if(value) this.onShowMessage(value);")]
        string ShowMessage
        { set;}

        /// <summary>
        /// SchemeId comes from the page options, not from a client function. UploadProcessCtrlForm
        /// converts it to an int and uses 0 when it is empty.
        /// </summary>
        [ModelScriptGetter(@"return this.options['SchemeId'];")]
        string SchemeId
        { get; }

        [ModelScriptSetter(@"if(value) this.onAlertMsg(value);")]
        string AlertMsg
        { set; }

    }
    #endregion

    #region 表单上报状态
    /// <summary>
    /// 采用表单上报的状态变化表格界面所依赖的Provider
    /// </summary>
    [ModelProvider(typeof(CheckProcessProvider))]
    public interface ICheckProcessProvider : IWebFormProvider
    {
        /// <summary>
        /// Because of the if(value) guard, setting processRate to 0 never reaches
        /// onChangeProcessRate, and the same holds for currentStep and totalStep.
        /// </summary>
        [ModelScriptSetter(@"if(value) this.onChangeProcessRate(value);")]
        int processRate
        { set; }

        [ModelScriptSetter(@"if(value) this.onSetCurrentStep(value);")]
        int currentStep
        { set; }

        [ModelScriptSetter(@"if(value) this.onSetTotalStep(value);")]
        int totalStep
        { set; }

        [ModelScriptSetter(@"if(value) this.onSetStatus(value);")]
        string Status
        { set; }

        [ModelScriptSetter(@"if(value) this.onCloseWindow(value);")]
        string closeWindow
        { set; }

        /// <summary>
        /// The array is read as message then caption: value[0] is the alert text and value[1] its
        /// title.
        /// </summary>
        [ModelScriptSetter(@"if(value) jAlert(value[0],value[1],function(){});")]
        string[] alertMsg
        { set; }

        /// <summary>
        /// Only truthiness matters here: any non-empty string hides the progress display, and its
        /// content is ignored.
        /// </summary>
        [ModelScriptSetter(@"if(value) this.onHideProcess();")]
        string hideProcess
        { set; }

    }
    #endregion

    #region 批量调整
    /// <summary>
    /// 批量调整选择类型界面所依赖的Provider
    /// </summary>
    [ModelProvider(typeof(BatchCheckTypeProvider))]
    public interface IBatchCheckTypeProvider : IWebFormProvider
    {
        [ModelScriptGetter(@"return this.GetCheckedItem();")]
        string CheckString
        { get;}
        [ModelScriptSetter(@"if(value){ this.onCloseWindow(value);}")]
        string CloseWindow
        { set;}
        /// <summary>
        /// CheckScop is read from the page option named flag rather than from a client function.
        /// </summary>
        [ModelScriptGetter(@"return this.options['flag'];")]
        int CheckScop
        { get;}
        [ModelScriptSetter(@"if(value){ jAlert(value,'提示',null);}")]
        string AlertMsg
        { set;}
    }
    #endregion

    #region 告知条导出 
    [ModelProvider(typeof(AttachmentsBatchDownsProvider))]
    public interface IAttachmentsBatchDownsProvider : IWebFormProvider, IModulePara
    {
        [ModelScriptSetter(@"if(value){jAlert(value,'提示',null);}")]
        string AlertMsg
        {set;}

        [ModelScriptSetter(@"if(value){this.IsShowLoading(value);}")]
        string ShowLoading
        {set;}

        [ModelScriptSetter(@"if(value){this.onCloseWindow(value);}")]
        string ConfirmMsg
        {set;}

        [ModelScriptSetter(@"if(value){this.onNothingDown(value);}")]
        string NothingDown
        { set;}
    }
    #endregion

    #region 数据录入单位统计图
    [ModelProvider(typeof(DataInputChartProvider))]
    public interface IDataInputChartProvider 
    {
        MSChartSetting ChartSetting
        { get; set; }

         IChartDataResource ChartData 
         { get; set; }
    }

    /// <summary>
    /// 录入单位统计图所涉及到的模型
    /// </summary>
    [ModelAttribute()]
    public interface IDataInputChartModel
    {
        void RefreshChart();   
    }
    #endregion

    #region 数据录入定时器
    [ModelProvider(typeof(DataCalTimerProvider))]
    public interface IDataCalTimerProvider : ITimerProvider
    {

        /// <summary>
        /// Guid and TimeInterval are loaded and saved through client functions. A TimeInterval of 0
        /// is never saved because of the guard.
        /// </summary>
        [ModelScriptGetter(@"return this.loadData();")]
        [ModelScriptSetter(@"if(value) this.saveData(value);")]
        string Guid
        { get; set; }

        [ModelScriptGetter(@"return this.loadTimeInterval();")]
        [ModelScriptSetter(@"if(value) this.saveTimeInterval(value);")]
        int TimeInterval
        { get; set; }
    }

    #endregion
}
