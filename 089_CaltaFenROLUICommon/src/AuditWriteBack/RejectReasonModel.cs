/*
 * Loads the error-formula information for one entity into its IRejectReasonProvider, on the first
 * request only. It reads task, period, area, scheme and the entity-to-keys map from the provider
 * named "WriteBackRecord" in the same Domain, so that provider must already hold them. Posted
 * commands do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelAttribute]
    public class RejectReasonModel : Controls.WebForm<IRejectReasonProvider>
    {
        public RejectReasonModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                try
                {
                    IWriteBackRecordProvider provider = this.Domain.GetProvider<IWriteBackRecordProvider>("WriteBackRecord");
                    if (provider.HasErrorFormulas)
                    {
                        List<string> entityKeys;
                        // With no entry for this entity there is no lookup and no message. The
                        // entity's own key is added to its list, so its own formulas are included;
                        // the change is made in place in the dictionary.
                        if (!provider.DicEntityKeys.TryGetValue(this.Provider.EntityKey, out entityKeys))
                            return;
                        if (!entityKeys.Contains(this.Provider.EntityKey))
                            entityKeys.Add(this.Provider.EntityKey);
                        AuditWriteBackHelper auditWriteBack = new AuditWriteBackHelper();
                        this.Provider.SetErrorFmlsInfo = auditWriteBack.GetErrorFmlsInfo(this.Context,
                            provider.TaskId, provider.Period, provider.DataArea, entityKeys, provider.SchemeId);
                    }
                }
                catch (Exception exp)
                {
                    // A failure becomes a jAlert. The message is HTML-encoded and each CRLF
                    // becomes <br /> because it is shown as HTML, and assigning with = replaces
                    // any earlier AfterScript.
                    this.Domain.AfterScript = "jAlert('获取该单位及其所有下级错误公式信息时出错：<br />" +
                        HttpUtility.HtmlEncode(exp.Message).Replace("\r\n", "<br />") + "', '系统提示', null);";
                }
            }
        }

        public override void Command() { }
    }
}
