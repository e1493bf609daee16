/*
 * Declares the model contract for the data check option form, where error, warning and prompt
 * checks are switched on. Each option is exposed twice. The plain members are cbErrorCheck,
 * cbWarningCheck, cbInfoCheck and txtStatus, where txtStatus can also be set. The Ex members use
 * getters that call page functions to read the live checkbox or status text, and setTxtStatusEx
 * writes the status back through onSetTxtStatus.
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
    /// ModelProvider names DataCheckOptionProvider as the implementing type. The setters for
    /// setTxtStatusEx and showProcess skip empty or null text, so setting the status to an empty
    /// string makes no call to onSetTxtStatus. The plain txtStatus has no script attribute at all,
    /// so writing it does not go through onSetTxtStatus.
    /// </summary>
    [ModelProvider(typeof(DataCheckOptionProvider))]
    public interface IDataCheckOptionProvider : IWebFormProvider
    {
        /// <summary>
        /// 是否进行错误检查
        /// </summary>
        bool cbErrorCheck { get; }
        /// <summary>
        /// 是否进行警告检查
        /// </summary>
        bool cbWarningCheck { get; }
        /// <summary>
        /// 是否进行提示检查
        /// </summary>
        bool cbInfoCheck { get; }
        /// <summary>
        /// 显示校验状态信息
        /// </summary>
        string txtStatus { get; set; }

        #region
        /// <summary>
        /// 获取前台错误的checkbox状态
        /// </summary>
        [ModelScriptGetter("return this.onGetCbErrorCheck();")]
        bool cbErrorCheckEx { get; }
        /// <summary>
        /// 获取前台警告的checkbox状态
        /// </summary>
        [ModelScriptGetter("return this.onGetCbWarningCheck();")]
        bool cbWarningCheckEx { get; }
        /// <summary>
        /// 获取前台提示的checkbox状态
        /// </summary>
        [ModelScriptGetter("return this.onGetCbInfoCheck();")]
        bool cbInfoCheckEx { get; }
        /// <summary>
        /// 获取前台校验状态信息
        /// </summary>
        [ModelScriptGetter("return this.onGetTxtStatus();")]
        string txtStatusEx { get; }
        /// <summary>
        /// 给前台显示校验状态信息
        /// </summary>
        [ModelScriptSetter("if(value) this.onSetTxtStatus(value);")]
        string setTxtStatusEx { set; }
        /// <summary>
        /// 显示进度条
        /// </summary>
        [ModelScriptSetter("if(value) this.onShowProcess(value);")]
        string showProcess { set; }
        #endregion

    }
}
