/*
 * Declares the model contract for the form that views and edits the explanation of a formula
 * error. It holds text for the error entity key, form info, formula expression, key value and
 * explanation, plus a flag that disables deleting. Its scripted members save and load the info
 * array, show alerts, close the window, and read the task, period, data area and whether to enter
 * data input.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Common.Grid;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.TaskSetting.Interface;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI2.DataEntry;
using CaltaFen.Framework.Common;
using CaltaFen.Framework.Exceptions;
using CaltaFen.Framework.Common.DataBase;
using CaltaFen.ROL.SystemOption.CheckCal;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common.Interface;
using CaltaFen.Nep.opSession;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model.Common.Export_Import;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Domains.CheckHistory;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// ModelProvider names ErrorExplainFormProvider as the implementing type. info moves as an
    /// object array through saveInfo and loadInfo, and a null array skips saveInfo. The getter
    /// scripts have no guard, so IsDataInput returns whatever onGetIsDataInput gives.
    /// </summary>
    [ModelProvider(typeof(ErrorExplainFormProvider))]
    public interface IErrorExplainFormProvider : IWebFormProvider
    {
        /// <summary>
        /// This member and the five after it carry no summary or script attribute, and each is both
        /// read and written.
        /// </summary>
        string txtErrorEntityKey { get; set; }
        string txtFormInfo { get; set; }
        string txtFmlExpr { get; set; }
        string txtKeyValue { get; set; }
        string txtAreaExplain { get; set; }
        bool isDelDisabled { get; set; }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        [ModelScriptSetter("if(value) this.onCloseWindow(value);")]
        string[] closeWindow { set; }
        /// <summary>
        /// 获取/保存公式错误说明信息
        /// </summary>
        [ModelScriptSetter("if(value) this.saveInfo(value)")]
        [ModelScriptGetter("return this.loadInfo();")]
        object[] info { get; set; }
        /// <summary>
        /// 弹出警告信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onAlert(value);")]
        string AlertMsg { set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        [ModelScriptGetter("return this.onGetTaskId();")]
        int TaskId { get; }

        /// <summary>
        /// 时期
        /// </summary>
        [ModelScriptGetter("return this.onGetPeriod();")]
        string Period { get; }

        /// <summary>
        /// 数据域
        /// </summary>
        [ModelScriptGetter("return this.onGetDataAreaCode();")]
        string DataAreaCode { get; }

        /// <summary>
        /// 是否进入数据录入节点。（当findEntity失败：数据录入节点）
        /// </summary>
        [ModelScriptGetter("return this.onGetIsDataInput();")]
        int IsDataInput { get; }
    }
}
