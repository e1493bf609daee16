/*
 * Provider contract for the audit write-back grid. AuditWriteBackGridProvider implements it, and
 * it extends IGridProvider. It holds the task, period and data area, and where the write-back was
 * invoked from. It also holds the entity keys and audit results to list, a map from entity key to
 * title, and the page size and page index used for paging.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelProvider(typeof(AuditWriteBackGridProvider))]
    public interface IAuditWriteBackGridProvider : IGridProvider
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
        ///回写调用出处 
        /// </summary>
        string InvokeModel {
            get;
            set;
        }

        List<string> WriteBackEntityKeys { get; set; }
        List<AuditResultInfo> AuditResultInfos { get; set; }

        /// <summary>
        /// EntityKey Value EntityTile
        /// </summary>
        Dictionary<string, string> WriteBackEntityInfo { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        int PageSize
        {
            get;
            set;
        }

        /// <summary>
        /// 页索引
        /// </summary>
        int PageIndex
        {
            get;
            set;
        }
    }
}
