/*
 * Plain data carrier for formula-check results: error and exception flags, a text summary, and the
 * schemes, forms and action contexts that the check covered.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.Check
{
    public class CheckMsg : ICheckMsg
    {
        public bool HasExplainedError { get; set; }

        public bool HasNotExplainedError { get; set; }

        public bool HasCanNotUploadWithExplainedError { get; set; }

        public bool CanUploadIfExplained { get; set; }

        public bool HasCheckException { get; set; }

        public string CheckInfo { get; set; }

        /// <summary>
        /// The list properties start as null until a caller assigns them.
        /// </summary>
        public List<int> RunSchemeIds { get; set; }

        public ActionContextCollection ActionContexts { get; set; }

        public FormulaCheckKind CheckOption { get; set; }

        public List<int> FormIds { get; set; }

    }

}
