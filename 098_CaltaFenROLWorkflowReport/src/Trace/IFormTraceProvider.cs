/*
 * Web table provider contract bound to FormTraceProvider; its read-only properties identify one
 * form's trace by guid, task id, period, data area code, unit and form id.
 */
using JetBrains.Annotations;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Extensions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Workflow.Report.Trace
{
    [ModelProvider(typeof(FormTraceProvider))]
    public interface IFormTraceProvider : IWebTableProvider  
    {
        [UsedImplicitly]
        string Guid { get; }
        [UsedImplicitly]
        int TaskId  { get; }
        [UsedImplicitly]
        string Period { get; }
        [UsedImplicitly]
        string DataAreaCode{ get; }
        [UsedImplicitly]
        string  Unit {  get; }
        [UsedImplicitly]
        int FormId { get; }
    }
}
