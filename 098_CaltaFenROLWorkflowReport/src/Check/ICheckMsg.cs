/*
 * Record of one formula check run, holding error flags, the upload flags, a system-exception flag,
 * text check info, the run scheme ids, the checked form ids, the chosen check kind and the action
 * contexts the check works on.
 */
using System.Collections.Generic;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Workflow.Report.Check
{
    /// <summary>
    /// 公式检查记录
    /// </summary>
    public interface ICheckMsg
    {
        bool HasExplainedError { get; set; }
        bool HasNotExplainedError { get; set; }
        /// <summary>
        /// 当检查会话是错
        /// 且错误不是错误的 state 时为true,
        /// 当校验会话里有警告的要跳过当前工作项
        /// </summary>
        bool HasCanNotUploadWithExplainedError { get; set; }
        bool CanUploadIfExplained { get; set; }
        /// <summary>
        /// 引发系统异常(非公式，而是txt检查，prt检查等问题)
        /// </summary>
        bool HasCheckException { get; set; }
        string CheckInfo { get; set; }

        List<int> RunSchemeIds { get; set; }

        /// <summary>
        /// Exposed without a setter, so callers can read or add to the collection the implementer
        /// supplies but cannot replace it through this interface.
        /// </summary>
        ActionContextCollection ActionContexts { get; }

        /// <summary>
        /// checkOption 前台传递的需要存储checkinfo类型标识
        /// </summary>
        FormulaCheckKind CheckOption { get; set; }

        /// <summary>
        /// 公式检查的报表
        /// </summary>
        List<int> FormIds { get; set; }      
    }
}
