/*
 * Declares the model contract for choosing the forms to check. The server adds tree items through
 * AddSelectItems and marks chosen forms through SetResultFormIds. It reads back the chosen form
 * ids and titles as two separate arrays.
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

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// ModelProvider names FormChooseFormProvider as the implementing type. ResultId and
    /// ResultFormTitles come from separate page functions, onGetResult and onGetResultFormTitles,
    /// and nothing here ties their order or length together. CloseTree hands its value to
    /// onCloseTree when it is truthy. ShowOrHideSchemeChoose is the only member with no script
    /// attribute.
    /// </summary>
    [ModelProvider(typeof(FormChooseFormProvider))]
    public interface IFormChooseFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 添加窗体TreeView节点html内容
        /// </summary>
        [ModelScriptSetter("if(value) this.onAddSelectItems(value);")]
        string AddSelectItems { set; }
        /// <summary>
        /// 敲定树面板
        /// </summary>
        [ModelScriptSetter("if(value) this.onCloseTree(value);")]
        string CloseTree { set; }
        /// <summary>
        /// 获取选择的审核窗体，窗体ID的数组
        /// </summary>
        [ModelScriptGetter("return this.onGetResult();")]
         string[] ResultId { get; }
        /// <summary>
         /// 获取选择的审核窗体，窗体名称
        /// </summary>
        [ModelScriptGetter("return this.onGetResultFormTitles();")]
        string[] ResultFormTitles { get; }

        /// <summary>
        /// 设置当前选择的窗体信息
        /// </summary>
         [ModelScriptSetter("if(value) this.onSetResultForms(value);")]
        string SetResultFormIds{ set; }

         /// <summary>
         /// 是否显示切换方案
         /// </summary>
         string ShowOrHideSchemeChoose { set; }
    }
}
