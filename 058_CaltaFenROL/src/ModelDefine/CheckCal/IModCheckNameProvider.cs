/*
 * Declares the model contract for renaming a check: the old and new name text, a close trigger and
 * an error alert.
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
    /// ModelProvider names ModCheckNameProvider as the implementing type.
    /// </summary>
    [ModelProvider(typeof(ModCheckNameProvider))]
    public interface IModCheckNameProvider : IWebFormProvider
    {
        /// <summary>
        /// Both name members are read and written with no script attribute.
        /// </summary>
        string txtNewName { get; set; }
        string txtOldName { get; set; }
        /// <summary>
        /// Closing clicks the input named cancel inside this.entry through jQuery rather than
        /// calling a form function, and only when the value is truthy. alertMsg likewise calls
        /// jAlert directly with a fixed title.
        /// </summary>
        [ModelScriptSetter("if(value) $(\"input[name='cancel']\",this.entry).click();")]
        string closeWindow { set; }

        /// <summary>
        /// 弹出警告信息
        /// </summary>
        [ModelScriptSetter("if(value) jAlert(value,\"错误\",function(){});")]
        string alertMsg { set; }
    }
}
