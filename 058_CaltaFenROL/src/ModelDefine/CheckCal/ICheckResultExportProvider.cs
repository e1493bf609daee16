/*
 * Declares the model contract for the check result export form. All three members are write-only:
 * one pops up warnings, one passes export path information, and one changes the dialog title.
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
    /// ModelProvider names CheckResultExportProvider as the implementing type.
    /// </summary>
    [ModelProvider(typeof(CheckResultExportProvider))]
    public interface ICheckResultExportProvider : IWebFormProvider
    {
         /// <summary>
        /// 警告信息窗口
        /// </summary>
        /// <param name="value"></param>
        [ModelScriptSetter("if(value) this.onPopWarning(value);")]
        string[] WarningMsg
        {
            // WarningMsg passes its array to onPopWarning unless it is null. ExportOutInfo has no
            // script attribute here, unlike the member of the same name on ICheckResultProvider.
            // ChangeTitle calls onChangeTitle only for non-empty text.
            set;
        }
        /// <summary>
        /// 导出路径
        /// </summary>
        string[] ExportOutInfo { set; }

          /// <summary>
        /// 更改title
        /// </summary>
        [ModelScriptSetter("if(value) this.onChangeTitle(value);")]
        string ChangeTitle { set; }
    }
}
