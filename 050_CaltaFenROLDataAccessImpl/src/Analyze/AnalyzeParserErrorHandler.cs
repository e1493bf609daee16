/*
 * Collects parse errors from analysis formulas and sends each one by ErrorHandleType: throw an
 * AnalParseException, ignore it, or record it in an in-memory list and/or the database log. Both
 * HandleError overloads build one message from the form title, formula and error text and pass it
 * to ProcessError, which picks the route. SaveErrorMessage tests ErrorHandleType as bit flags
 * through Contains. GetErrorInfo and Clear read and reset the in-memory list under a lock on that
 * list.
 */
using CaltaFen.Nep;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;

    /// <summary>
    /// 分析公式解析异常处理
    /// </summary>
    public class AnalyzeParserErrorHandler : IParserErrorHandler
    {
        /// <summary>
        /// 请求的上下文
        /// </summary>
        private readonly IContext _context;
        /// <summary>
        /// 分析公式解析异常信息
        /// </summary>
        private readonly List<string> _errorInfo;

        /// <summary>
        /// Starts with database logging only and the default form title. The list is preallocated
        /// for 50 messages but can grow past that.
        /// </summary>
        public AnalyzeParserErrorHandler(IContext context)
        {
            this._context = context;
            this._errorInfo = new List<string>(50);
            this.ErrorHandleType = AnalyzeParserErrorHandleType.LogToDb;
            this.FormTitle = DefaultFormTitle;

        }


        /// <summary>
        /// 表样名
        /// </summary>
        public string FormTitle
        {
            get;set;
        }

        /// <summary>
        /// 日志文件路径
        /// </summary>
        public string LogFilePath
        {
            get;set;
        }

        public AnalyzeParserErrorHandleType ErrorHandleType
        {
            get;
            set;
        }

        public void HandleError(string formula, string errorMessage)
        {
            // The placeholders are out of order: {2} is the error text, {0} the form title and {1}
            // the formula.
            string message = string.Format("分析公式解析错误：{2}。 表单：{0}， 取数公式：{1}", this.FormTitle, formula, errorMessage);

            this.ProcessError(message);
        }

        /// <summary>
        /// Uses the passed form title for this one message and leaves the FormTitle property
        /// unchanged.
        /// </summary>
        public void HandleError(string formula, string errorMessage, string formTitle)
        {
            string message = string.Format("分析公式解析错误：{2}。 表单：{0}， 取数公式：{1}", formTitle, formula, errorMessage);

            this.ProcessError(message);
        }

        /// <summary>
        /// 获取当前积累的全部的日志消息
        /// </summary>
        /// <returns></returns>
        public List<string> GetErrorInfo()
        {
            // Returns a new list copied under the lock, so a later Clear does not empty what the
            // caller holds.
            List<string> messages = new List<string>();
            lock (this._errorInfo)
            {
                foreach (string errorInfo in this._errorInfo)
                {
                    messages.Add(errorInfo);
                }
            }

            return messages;
        }
        /// <summary>
        /// 清空分析公式解析日志信息
        /// </summary>
        public void Clear()
        {
            lock (this._errorInfo)
            {
                this._errorInfo.Clear();
            }
        }


        /// <summary>
        /// 处理分析公式解析错误
        /// </summary>
        /// <param name="errorMessage"></param>
        private void ProcessError(string errorMessage)
        {
            // The switch compares exact values. Any other value, including combined flags, falls
            // to the default branch and is split by SaveErrorMessage.
            switch (this.ErrorHandleType)
            {
                case AnalyzeParserErrorHandleType.ThrowException:
                    //增加取数错误异常类型，在迁移公式时需要捕获数据访问层发出的异常。如不处理此异常，将会中断整个迁移过程。需改为记录相关信息
                    throw new AnalParseException(errorMessage);
                case AnalyzeParserErrorHandleType.LogNone:
                    //什么都不做
                    break;
                default:
                    this.SaveErrorMessage(errorMessage);
                    break;
            }
        }

        /// <summary>
        /// 将错误信息进行分析记录
        /// </summary>
        /// <param name="errorMessage"></param>
        private void SaveErrorMessage(string errorMessage)
        {
            // The two checks are independent, so a value carrying both flags records the message
            // in memory and in the database.
            if (AnalyzeParserErrorHandler.Contains(this.ErrorHandleType, AnalyzeParserErrorHandleType.LogToMemory))
            {
                //记录到分析器内存中
                this._errorInfo.Add(errorMessage);
            }
            if (AnalyzeParserErrorHandler.Contains(this.ErrorHandleType, AnalyzeParserErrorHandleType.LogToDb))
            {
                //记录数据库
                LogInfo info = LogUtils.NewLogInfo(LogKind.SystemError, "分析公式解析错误", errorMessage, this._context.GetRolContext().UserID, "数据分析");
                this._context.LogOutsideTransaction(info);
            }
        }

        private static bool Contains(AnalyzeParserErrorHandleType type1, AnalyzeParserErrorHandleType type2)
        {
            int t1 = (int)type1;
            int t2 = (int)type2;

            // Zero or negative values never match, so a zero-valued member can never be reported
            // as contained.
            if (t1 <= 0 || t2 <= 0)
            {
                return false;
            }
            // True only when every bit of type2 is also set in type1. For 3 and 2, 3 & 2 = 2, so
            // true. For 1 and 2, 1 & 2 = 0, so false.
            return (t1 & t2) >= t2;
        }

        /// <summary>
        /// 默认的表样名
        /// </summary>
        private static string DefaultFormTitle = "未知表单";
        /// <summary>
        /// 默认的日志文件路径
        /// </summary>
        private static string DefaultLogFilePath = string.Empty;
    }
}
