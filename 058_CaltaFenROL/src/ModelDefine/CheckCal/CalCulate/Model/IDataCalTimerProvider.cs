/*
 * Declares the timer contract for the data calculation page on top of ITimerProvider. Both members
 * are routed through page script: Guid uses saveData and loadData, and TimeInterval uses
 * saveTimeInterval and loadTimeInterval.
 */
using System;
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
    /// Implemented by DataCalTimerProvider. The setter scripts test if(value), so a Guid that is
    /// empty or null never reaches saveData, and a TimeInterval of 0 never reaches
    /// saveTimeInterval. Reads always call the load functions, with no guard.
    /// </summary>
    [ModelProvider(typeof(DataCalTimerProvider))]
    public interface IDataCalTimerProvider : ITimerProvider
    {
        /// <summary>
        /// 保存和获取数据
        /// </summary>
        [ModelScriptSetter("if(value) this.saveData(value);")]
        [ModelScriptGetter("return this.loadData();")]
        string Guid { get; set; }
        /// <summary>
        /// 保存和获取时间的间隔
        /// </summary>
        [ModelScriptSetter("if(value) this.saveTimeInterval(value);")]
        [ModelScriptGetter("return this.loadTimeInterval();")]
        int TimeInterval { get; set; }
    }
}
