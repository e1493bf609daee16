/*
 * Contract for formula parse errors: HandleError takes a formula with its message, optionally with
 * a form title, GetErrorInfo returns a string list, Clear resets, and three properties configure
 * the handling.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 公式解析错误的处理接口
    /// </summary>
    public interface IParserErrorHandler
    {
        string FormTitle { get; set; }

        string LogFilePath { get; set; }

        AnalyzeParserErrorHandleType ErrorHandleType { get; set; }

        void HandleError(string formula, string errorMessage);

        void HandleError(string formula, string errorMessage, string formTitle);

        List<string> GetErrorInfo();

        void Clear();
    }
}
