/*
 * A serializable check message holding outcome flags, a result text, scheme ids, action contexts,
 * a check option and form ids. It is created empty, and every field is set by callers afterwards.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.Check;

namespace CaltaFen.ROL.UI.DataInput.MSG
{
    [Serializable]
    public class CheckBeforeUpload : ICheckMsg
    {
        public bool HasExplainedError { get; set; }

        public bool HasNotExplainedError { get; set; }

        public bool HasCanNotUploadWithExplainedError { get; set; }

        public bool CanUploadIfExplained { get; set; }

        public bool HasCheckException { get; set; }

        public string CheckInfo { get; set; }

        public List<int> RunSchemeIds { get; set; }

        public ActionContextCollection ActionContexts { get; set; }

        public FormulaCheckKind CheckOption { get; set; }

        public List<int> FormIds { get; set; }

        public CheckBeforeUpload()
        { }

        /// <summary>
        /// The type string is a plain literal here, while several other messages use their full
        /// type name.
        /// </summary>
        public static string MsgTypeStr = "CheckBeforeUpload";
    }
}
