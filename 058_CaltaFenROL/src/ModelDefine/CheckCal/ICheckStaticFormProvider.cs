/*
 * Declares the model contract for the chart form of the check module. InitData and InfoData push
 * chart data and chart information to the page, and FunctionName reads the module name through
 * page script.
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
    /// ModelProvider names CheckStaticFormProvider as the implementing type. Only FunctionName has
    /// a script attribute. InitData and InfoData are write-only and have none.
    /// </summary>
    [ModelProvider(typeof(CheckStaticFormProvider))]
    public interface ICheckStaticFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 设置图表数据
        /// </summary>
        string[] InitData { set; }
        /// <summary>
        /// 为图表设置信息
        /// </summary>
        string InfoData { set; }

        /// <summary>
        /// 功能模块名称
        /// </summary>
        [ModelScriptGetter("return this.onGetFunctionName();")] 
        string FunctionName { get; }
    }
}
