/*
 * Defines the operation kinds the manager page distinguishes and the page model of the main
 * manager view. Most members are bridged to client script: selected items, subjects to delete,
 * subject info, period year and filter keyword are read from the page, and the year list is pushed
 * to it. PageCode and ModuleCode are read-only server values.
 */
using System;

using CaltaFen.Framework.Data.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Actions;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// Stored as a byte; Unknown is zero, the default value.
    /// </summary>
    public enum MSDOperateType : byte
    {
        Unknown = 0,
        Add = 1,
        Edit = 2,
        Delete = 3,
        Apply = 4,
        UnApply = 5
    }

    [ModelProvider(typeof(SubSysAndSubjectManagerProvider))]
    public interface ISubSysAndSubjectManagerProvider : IWebFormProvider
    {
        [ModelScriptGetter("return this.onGetSelectedItems();")]
        String[] GetSelectedItems { get; }

        [ModelScriptGetter("return this.onGetDeleteSubjects();")]
        String[] GetDeleteSubjects { get; }

        [ModelScriptGetter("return this.onGetSubjectInfo();")]
        String[] GetSubjectInfo { get; }

        /// <summary>
        /// The script binds the year list only when the assigned value is non-empty.
        /// </summary>
        [ModelScriptSetter("if(value) this.onBindPeriodYear(value);")]
        String BindPeriodYear { set; }

        [ModelScriptGetter("return this.onGetPeriodYear();")]
        Int32 GetPeriodYear { get; }

        [ModelScriptGetter("return this.onGetFilterKeyWord();")]
        String GetFilterKeyWord { get; }

        String PageCode { get; }

        String ModuleCode { get; }
    }
}
