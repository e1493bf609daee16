/*
 * Builds message text from either the given template or, when that is null or empty,
 * `DefaultTemplate`. Each `[Key]` placeholder is replaced with its value from `ParametersBuilder`
 * for the same action contexts. Placeholders with no matching parameter key are left in the text
 * unchanged.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.Nep;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.BLL;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Workflow.Report.ShortMessage
{
    public class TemplateStringBuilder
    {
        /// <summary>
        /// The default text uses the placeholders Unit, NodeName, Action, Comment, Operator and
        /// Time.
        /// </summary>
        public const string DefaultTemplate = "【[Unit]】【[NodeName]】：【[Action]】完成。【批注】[Comment]【操作人】[Operator]【时间】[Time]";
        private string _shortMessageTemplate;
        private ActionContextCollection _actionContexts;

        public TemplateStringBuilder(ActionContextCollection actionContexts, string shortMessageTemplate)
        {
            _actionContexts = actionContexts;
            _shortMessageTemplate = shortMessageTemplate;
        }

        public override string ToString()
        {
            var result = string.IsNullOrEmpty(_shortMessageTemplate) ? DefaultTemplate : _shortMessageTemplate;
            var parameters = new ParametersBuilder(_actionContexts).GetParameters();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                // For key `Unit` the pattern is `\[Unit\]`, so every `[Unit]` in the text is
                // replaced. The key is placed into the pattern as given.
                result = System.Text.RegularExpressions.Regex.Replace(result,"\\[" + parameter.Key + "\\]",parameter.Value);
            }
            return result;
        }
    }
}
