/*
 * Drives the dialog that writes one entity's reject reason back. OnLoad runs on first load only:
 * it reads a JSON WriteBackInfo from the Domain's user state and fills the
 * ISingleWriteBackProvider with task, period, area and the first entity key. It reads the entity's
 * stored detail text and title through a data query, falling back to the entity row, checks that
 * the entity survives FilterWriteBackEntityKeys, merges stored and new text into RejectReason and
 * loads error-formula info. Command later saves the text posted with "SaveData" using the TaskId,
 * Period, DataArea and EntityKey that OnLoad left on the provider, so OnLoad must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.Library.Json;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.BLL.FinalAccountsAudit.Interface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelAttribute]
    public class SingleWriteBackModel : Controls.WebForm<ISingleWriteBackProvider>
    {
        /// <summary>
        /// Separator placed between the stored text and the new audit detail in the Separated show
        /// mode; the blank lines on both sides put the two parts on their own lines.
        /// </summary>
        private const string SplitLine = "\r\n\r\n==================== 以上为上次填写信息 ====================\r\n\r\n";

        public SingleWriteBackModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            if (!IsPostBack)
            {
                try
                {
                    // The Domain's UserState must be a Dictionary<string, object> holding a
                    // WriteBackInfo entry. A missing key or another type throws and ends in the
                    // catch alert, and a null deserialization result skips all loading silently.
                    string writeBackInfoStr = ((Dictionary<string, object>)Domain.UserState)["WriteBackInfo"].ToString();
                    IJsonManager jsonManager = new JsonManager();
                    WriteBackInfo writeBackInfo = jsonManager.BenchmarkDeserializeMethod<WriteBackInfo>(SerializeMethod.PlusReflect, writeBackInfoStr);

                    if (writeBackInfo != null)
                    {
                        Provider.TaskId = writeBackInfo.TaskId;
                        Provider.Period = writeBackInfo.Period;
                        Provider.DataArea = writeBackInfo.DataArea;
                        Provider.SchemeId = writeBackInfo.SchemeId;
                        Provider.HasErrorFormulas = writeBackInfo.HasErrorFormulas;
                        // Only the first key of EntityKeys is edited here, and an empty list
                        // throws and is reported by the catch. The whole list is still passed to
                        // the query and to the filter below.
                        Provider.EntityKey = writeBackInfo.EntityKeys[0];
                        Provider.Auditor = CaltaFen.Nep.Context.GetRolContext(this.Context).UserTitle;

                        bool isGetOriginalValue = false;
                        FieldDefine originalField;
                        List<FieldDefine> lstFields = new List<FieldDefine>();
                        Dictionary<int, int> readerFieldLoc = new Dictionary<int, int>();
                        IFinalAccounts faServiceInstance = FinalAccountsFactory.GetServiceForFinalAccounts();
                        string modeCode = faServiceInstance.GetModeCodeForWriteBackModel(writeBackInfo.AuditModel,
                            Provider.TaskId, writeBackInfo.SchemeId, writeBackInfo.QueryModalTitle);
                        AuditWriteBackHelper auditWriteBack = new AuditWriteBackHelper();
                        // Besides the query, GetDataQuery returns three things: the field whose
                        // column gives the entity title (originalField), the fields read
                        // (lstFields) and a map from field ID to reader column (readerFieldLoc).
                        IDataQuery query = auditWriteBack.GetDataQuery(this.Context, Provider.TaskId, Provider.Period,
                            Provider.DataArea, writeBackInfo.EntityKeys, modeCode, false, out originalField, ref lstFields, ref readerFieldLoc);

                        using (IReadonlyTable table = query.ExecuteReader(this.Context))
                        {
                            // Only the first row is used. When the query yields rows, both
                            // OriginalValue and EntityTitle come from it and the entity-row
                            // fallback below is skipped.
                            if (table != null && table.Count > 0)
                            {
                                foreach (FieldDefine fieldDefine in lstFields)
                                {
                                    // OriginalValue takes the first field whose title ends with
                                    // this suffix; if none matches, this method leaves it unset.
                                    if (fieldDefine.Title.EndsWith("详细信息"))
                                    {
                                        Provider.OriginalValue = table[0].GetAsString(fieldDefine);
                                        break;
                                    }
                                }

                                int fieldLoc;
                                // If originalField.ID is not in the map, TryGetValue leaves
                                // fieldLoc at 0, so the title is read from the first column.
                                readerFieldLoc.TryGetValue(originalField.ID, out fieldLoc);
                                Provider.EntityTitle = table[0].GetAsString(fieldLoc);
                                isGetOriginalValue = true;
                            }
                        }

                        // With no rows, the title comes from the entity row instead and
                        // OriginalValue is left as it was, so RejectReason starts from that.
                        if (!isGetOriginalValue)
                        {
                            IDataRow row = DataInputCommon.GetEntityRow(writeBackInfo.TaskId, writeBackInfo.Period,
                                writeBackInfo.DataArea, Provider.EntityKey, this.Context);
                            // A missing entity ends loading with an alert that closes the
                            // SingleWriteBack window. The key is HTML-encoded and then
                            // JavaScript-string-encoded because it sits inside a quoted script
                            // literal.
                            if (row == null)
                            {
                                this.Domain.AfterScript += "jAlert('单位主代码【" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(Provider.EntityKey)) +
                                    "】对应的实体不存在！', '系统提示', function () { $.ui.window.close('SingleWriteBack'); });";
                                return;
                            }
                            Provider.EntityTitle = row.RowCaption;
                        }

                        IList<string> commitEntityKeys;
                        IList<string> commitUnitKeys;
                        Dictionary<string, List<string>> dicEntityKeys;
                        Dictionary<string, string> filterUnitKeysAndCaption;
                        Dictionary<string, string> filterEntityKeysAndCaption;
                        // The entity must still be in the returned list of write-back keys. The
                        // out dictionary dicEntityKeys maps entity keys to the key lists used for
                        // error formulas below.
                        List<string> resultEntityKeys = auditWriteBack.FilterWriteBackEntityKeys(this.Context, Provider.TaskId,
                            Provider.Period, Provider.DataArea, writeBackInfo.EntityKeys, out commitEntityKeys,
                            out commitUnitKeys, out dicEntityKeys, out filterUnitKeysAndCaption, out filterEntityKeysAndCaption);
                        // A null or empty result means the entity was filtered out, so the dialog
                        // alerts and closes without setting the reject reason or the error
                        // formulas.
                        if (resultEntityKeys == null || resultEntityKeys.Count == 0)
                        {
                            this.Domain.AfterScript += "jAlert('单位已被过滤，请检查单位是否为一级预算单位或已经审核完成！', '系统提示', function () { $.ui.window.close('SingleWriteBack'); });";
                            return;
                        }

                        // RejectReason starts as the stored text. The loop may replace or extend
                        // it from the first AuditResultInfo whose EntityKey equals this entity's.
                        Provider.RejectReason = Provider.OriginalValue;
                        if (writeBackInfo.AuditResultInfos != null)
                        {
                            foreach (AuditResultInfo auditResultInfo in writeBackInfo.AuditResultInfos)
                            {
                                if (auditResultInfo.EntityKey.Equals(Provider.EntityKey))
                                {
                                    // An empty AuditDetail keeps the stored text whatever the show
                                    // type.
                                    if (string.IsNullOrEmpty(auditResultInfo.AuditDetail))
                                        break;
                                    switch (auditResultInfo.ShowType)
                                    {
                                        case InfoShowType.OriginalOnly:
                                            break;
                                        case InfoShowType.NewOnly:
                                            Provider.RejectReason = auditResultInfo.AuditDetail;
                                            break;
                                        // Example: stored "A" and detail "B" give "A" + SplitLine
                                        // + "B"; with no stored text the result is just "B".
                                        case InfoShowType.Separated:
                                            if (string.IsNullOrEmpty(Provider.OriginalValue))
                                                Provider.RejectReason = auditResultInfo.AuditDetail;
                                            else
                                                Provider.RejectReason = Provider.OriginalValue + SplitLine + auditResultInfo.AuditDetail;
                                            break;
                                    }
                                    // Only the first matching result is considered.
                                    break;
                                }
                            }
                        }

                        List<string> lstFormulaKeys;
                        // Error-formula info is loaded only when dicEntityKeys has an entry for
                        // this entity. The entity's own key is added to that list first so its
                        // formulas are included, and the list object in the dictionary is changed
                        // in place.
                        if (!dicEntityKeys.TryGetValue(Provider.EntityKey, out lstFormulaKeys))
                            return;
                        if (!lstFormulaKeys.Contains(Provider.EntityKey))
                            lstFormulaKeys.Add(Provider.EntityKey);
                        Provider.SetErrorFmlsInfo = auditWriteBack.GetErrorFmlsInfo(this.Context,
                            Provider.TaskId, Provider.Period, Provider.DataArea, lstFormulaKeys, writeBackInfo.SchemeId);
                    }
                }
                catch (Exception exp)
                {
                    // Errors from any step are shown with the message HTML-encoded and each CRLF
                    // turned into <br />. Using += keeps scripts added before the failure, and
                    // closing the alert closes the window.
                    this.Domain.AfterScript += "jAlert('" + HttpUtility.HtmlEncode(exp.Message).Replace("\r\n", "<br />") +
                        "', '系统提示', function () { $.ui.window.close('SingleWriteBack'); });";
                }
            }
        }

        public override void Command()
        {
            // Only the SaveData command is handled; its CommandArgs carries the reject reason text
            // being saved.
            if (Provider.CommandName.Equals("SaveData"))
            {
                try
                {
                    // The result is built from the entity key, a null second argument and
                    // AuditResult.None, with CommandArgs as its last argument.
                    AuditResultInfo auditResultInfo = new AuditResultInfo(Provider.EntityKey, null,
                        AuditResult.None, Provider.CommandArgs);
                    AuditWriteBackHelper writeBackHelper = new AuditWriteBackHelper();
                    bool result = writeBackHelper.SaveSingleAuditResult(this.Context, Provider.TaskId, Provider.Period,
                        Provider.DataArea, Provider.InvokeModel, auditResultInfo);
                    // A false result produces neither a message nor a script, so the window stays
                    // open with no feedback.
                    if (result)
                    {
                        SendMessage(new WriteBackResultMsg(true, null));
                        // On success, WriteBackResultMsg(true, null) is sent. AfterScript is
                        // replaced, not appended to, with a script that closes the window and then
                        // alerts.
                        this.Domain.AfterScript = "$.ui.window.close('SingleWriteBack'); jAlert('数据保存成功。', '系统提示', null);";
                    }
                }
                catch (Exception exp)
                {
                    // On failure, the exception is sent in WriteBackResultMsg(false, exp) and its
                    // message is alerted; the window is not closed.
                    SendMessage(new WriteBackResultMsg(false, exp));
                    this.Domain.AfterScript = "jAlert('" + HttpUtility.HtmlEncode(exp.Message).Replace("\r\n", "<br />") + "', '系统提示', null);";
                }
            }
        }
    }
}
