/*
 * Holds the names, action names and field keys used by the sum control, and declares the provider
 * interface that DataInuptTotalProvider implements. Each string member carries client script
 * through the ModelScriptSetter or ModelScriptGetter attributes. Writing InitTotalSetting or
 * InitShowSumOnly calls the matching client handler only when the value is truthy in script, so a
 * null or empty string leaves the client state as it is. IsShowSumOnly reads the show-sum-only
 * state back from the client.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.CS
{
    /// <summary>
    /// 求总控件使用的常量
    /// </summary>
    public static class TotalModelConst
    {
        /// <summary>
        /// 模型名称
        /// </summary>
        public const string ModelName = "ModelNDataInputTotal";
        /// <summary>
        /// 模型类型
        /// </summary>
        public const string ModelType = "ModelTDataInputTotal";
        /// <summary>
        /// 初始化事件名
        /// </summary>
        public const string ActionInit = "Init";
        /// <summary>
        /// 求总控件的提交事件名
        /// </summary>
        public const string ActionSubmit = "Submit";
        /// <summary>
        /// 求总控件的取消事件名
        /// </summary>
        public const string ActionCancle = "Cancle";

        /// <summary>
        /// 区域编码
        /// </summary>
        public const string FloadCode = "FloadCode";
        /// <summary>
        /// 区域Total
        /// </summary>
        public const string FloadTotal = "FloadTotal";
        /// <summary>
        /// 区域Grade
        /// </summary>
        public const string FloadGrade = "FloadGrade";
        /// <summary>
        /// 只显示求总数据
        /// </summary>
        public const string FloadOnlySum = "FloadOnlySum";
    }
}

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 求总控件的WebForm接口
    /// </summary>
    [ModelProvider(typeof(DataInuptTotalProvider))]
    public interface IDataInuptTotalProvider : IWebFormProvider
    {
        /// <summary>
        /// 初始化求总配置
        /// </summary>
        [ModelScriptSetter("if(value) { this.onInitTotalSetting(value); }")]
        string InitTotalSetting { set; }

        /// <summary>
        /// This property is write-only on the server side. Its script calls onInitShowSumOnly only
        /// for a truthy value, so "" is skipped.
        /// </summary>
        [ModelScriptSetter("if(value) { this.onInitShowSumOnly(value); }")]
        string InitShowSumOnly { set; }

        /// <summary>
        /// This property has no setter, so the server reads the value only through the client's
        /// onGetShowSumOnly result.
        /// </summary>
        [ModelScriptGetter("return this.onGetShowSumOnly();")]
        bool IsShowSumOnly { get; }
    }
}
