/*
 * Declares the model contract for the data calculation option form. It exposes two read-only flags
 * for matching automatically and for not matching automatically, a status text that can be read
 * and written, and a write-only trigger that shows progress through page script.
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

namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    /// <summary>
    /// ModelProvider names DataCalOptionProvider as the implementing type. Only showProcess carries
    /// a script, and its setter calls onShowProcess only when the value is truthy, so an empty
    /// string or null shows nothing. Nothing here keeps the two matching flags opposite.
    /// </summary>
    [ModelProvider(typeof(DataCalOptionProvider))]
    public interface IDataCalOptionProvider : IWebFormProvider
    { 
        /// <summary>
        /// 是否自动匹配
        /// </summary>
        bool cbAutoMatic { get; }
        /// <summary>
        /// 是否不自动匹配
        /// </summary>
        bool cbNotAutoMatic { get; }
        /// <summary>
        /// 运行状态信息
        /// </summary>
        string txtStatus { get; set; }
        /// <summary>
        /// 显示进度条
        /// </summary>
        [ModelScriptSetter("if(value) this.onShowProcess(value);")]
        string showProcess { set; }
    }
}
