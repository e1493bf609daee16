/*
 * Declares the model contract for choosing audit formulas. The server adds tree nodes through
 * AddOptionHtml and marks chosen formulas through SetResult. It reads back the chosen formula ids
 * through Result and their type through ChooseType.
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
    /// ModelProvider names FmlChooseFormProvider as the implementing type. All five members go
    /// through page script. The setters skip empty or null text, so SetResult with an empty string
    /// makes no call to OnSetResultValue. The getters return whatever onGetResult and
    /// OnGetChooseType give, with no guard.
    /// </summary>
    [ModelProvider(typeof(FmlChooseFormProvider))]
    public interface IFmlChooseFormProvider : IWebFormProvider
    {    
        /// <summary>
        /// 添加审核公式节点的Tree的节点的HTML信息，以JSON格式传过来
        /// </summary>
        [ModelScriptSetter("if(value) {this.onAddOptionHtml(value);}")]
        string AddOptionHtml { set; }
        /// <summary>
        /// 点击敲定返回的审核公式的ID
        /// </summary>
        [ModelScriptGetter("return this.onGetResult();")]
         string[] Result { get; }

        /// <summary>
        /// 设置被选中的审核公式
        /// </summary>
        [ModelScriptSetter("if(value) this.OnSetResultValue(value);")]
        string SetResult { set; }
        /// <summary>
        /// 设置警告信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetAlertMsg(value)")]
        string AlertMsg{ set; }

        /// <summary>
        /// 获取选择的审核公式属于的类型，E\W
        /// </summary>
        [ModelScriptGetter("return this.OnGetChooseType();")]
        string ChooseType { get; }
    }
}
