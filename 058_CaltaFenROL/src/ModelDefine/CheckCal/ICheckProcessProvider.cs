using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    #region 进度条 Model

    /// <summary>
    /// 进度状态Model,用来显示状态
    /// </summary>
    [ModelProvider(typeof(CheckProcessProvider))]
    public interface ICheckProcessProvider : IWebFormProvider
    {
        
        /// <summary>
        /// 数值
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangeProcessRate(value);")]
        int processRate { set; }
        /// <summary>
        /// 当前步数
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetCurrentStep(value);")]
        int currentStep { set; }

        /// <summary>
        /// 总数
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetTotalStep(value);")]
        int totalStep { set; }

        /// <summary>
        /// 最终状态值
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetStatus(value);")]
        string Status { set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [ModelScriptSetter("if(value) this.onCloseWindow(value);")]
        string closeWindow { set; }

        /// <summary>
        /// 最终状态值
        /// </summary>
        [ModelScriptSetter("if(value) jAlert(value[0],value[1],function(){});")]
        string[] alertMsg { set; }

        /// <summary>
        /// 隐藏进度条
        /// </summary>
        [ModelScriptSetter("if(value) this.onHideProcess();")]
        string hideProcess { set; }
    }

    #endregion
}
