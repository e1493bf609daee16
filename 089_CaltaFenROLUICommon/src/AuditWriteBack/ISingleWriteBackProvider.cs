/*
 * Provider contract for writing back the audit outcome of one entity, implemented by
 * SingleWriteBackProvider. It holds the task, period, data area, audit scheme and the
 * error-formula flag. It also holds the entity key and title, the auditor, a numeric audit result,
 * the original value and a reject reason. SetErrorFmlsInfo is write-only and, unlike the same
 * member in IRejectReasonProvider, has no script-setter attribute here.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelProvider(typeof(SingleWriteBackProvider))]
    public interface ISingleWriteBackProvider : IWebFormProvider
    {
        int TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// 区域时期
        /// </summary>
        string Period
        {
            get;
            set;
        }
        /// <summary>
        /// 区域类型
        /// </summary>
        string DataArea
        {
            get;
            set;
        }


        /// <summary>
        /// 审核方案ID
        /// </summary>
        int SchemeId { get; set; }

        /// <summary>
        /// 是否有错公审计公式
        /// </summary>
        bool HasErrorFormulas { get; set; }

        /// <summary>
        /// 调用出处
        /// </summary>
        string InvokeModel
        {
            get;
            set;

        }

        /// <summary>
        /// 单位Key 
        /// </summary>
        string EntityKey { get; set; }

        string EntityTitle { get; set; }

        string Auditor { get; set; }

        int AuditResult { get; set; }

        string OriginalValue { get; set; }

        string RejectReason { get; set; }

        string SetErrorFmlsInfo { set; }
    }
}
