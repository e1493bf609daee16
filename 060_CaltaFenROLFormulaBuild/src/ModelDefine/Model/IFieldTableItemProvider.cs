/*
 * Model for one tab of the field-selection tab strip. Alongside the IWebTabProvider members, it
 * exposes a read-only command name and the arguments for that command.
 */
using System;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model {
    /// <summary>
    /// 指标选择Tab页标签Model
    /// </summary>
    [ModelProvider(typeof(FieldTableItemProvider))]
    public interface IFieldTableItemProvider : IWebTabProvider{
        /// <summary>
        /// 命令名称
        /// </summary>
        String CommandName { get; }
        /// <summary>
        /// Read-only companion to CommandName, holding the arguments for that command.
        /// </summary>
        String CommandArgs { get; }
    }
}
