/*
 * Provider contract for the write-back record form, implemented by WriteBackRecordProvider. It
 * carries the same task, period, data area, scheme and error-formula context as the single
 * write-back provider, but for many entities. For those entities it holds a list of entity keys,
 * their audit results, a key-to-title map, and a map from a key to a list of strings. It also
 * holds a changed-data flag, the invoking context, paging values, and two write-only members that
 * push filter data to client script.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelProvider(typeof(WriteBackRecordProvider))]
    public interface IWriteBackRecordProvider : IWebFormProvider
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
        /// 单位Key List
        /// </summary>
        List<string> WriteBackEntityKeys
        {
            get;
            set;
        }
        List<AuditResultInfo> AuditResultInfos { get; set; }
        /// <summary>
        /// EntityKey Value EntityTile
        /// </summary>
        Dictionary<string, List<string>> DicEntityKeys { get; set; }

        /// <summary>
        /// EntityKey Value EntityTile
        /// </summary>
        Dictionary<string, string> WriteBackEntityInfo { get; set; }

        /// <summary>
        /// 调用出处
        /// 主要使用在保存,UIAuditWriteBackRecord:returnNotSaveList:goBack
        /// UIAuditWriteBackRecord:confirmEvent
        /// </summary>
        string InvokeModel
        {
            get;
            set;
        }

        /// <summary>
        /// 数据是否修改，当且仅当数据有修改则真
        /// </summary>
        bool IsDataChanged
        {
            get; set;
        }

        /// <summary>
        /// 特殊处理
        /// </summary>
        [Model.Common.ModelScriptSetter("if(value) this.onSetFilterCount(value);")]
        int SetFilterCount { set; }

        /// <summary>
        /// Assigning this runs onSetFilterInfo on the client only when the value is truthy in
        /// script, so null or an empty string is not passed on. SetFilterCount above likewise skips
        /// zero.
        /// </summary>
        [Model.Common.ModelScriptSetter("if(value) this.onSetFilterInfo(value);")]
        string SetFilterInfo { set; }
      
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
