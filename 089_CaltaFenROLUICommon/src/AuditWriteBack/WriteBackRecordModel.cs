/*
 * Shows the list of entities for audit write-back, with paging and a list of filtered entities. On
 * first load, OnLoad reads a JSON WriteBackInfo from the Domain's user state and copies its
 * settings onto the IWriteBackRecordProvider. It runs FilterWriteBackEntityKeys and stores the
 * kept keys, the entity-to-keys map and the captions in the provider fields that RejectReasonModel
 * reads through IWriteBackRecordProvider. It then builds the filtered-entity text and emits script
 * giving the page count to the client. Command handles page changes by storing the index and
 * sending a PageMsg.
 */
using System.Collections.Generic;
using System.Web;
using CaltaFen.Library.Json;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [ModelAttribute]
    public class WriteBackRecordModel : Controls.WebForm<IWriteBackRecordProvider>
    {
        /// <summary>
        /// Fixed page size of 20 rows, copied to the provider on load and sent in every PageMsg.
        /// </summary>
        private const int PageSize = 20;

        public WriteBackRecordModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                try
                {
                    #region 初始化

                    Provider.PageSize = PageSize;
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
                        Provider.AuditResultInfos = writeBackInfo.AuditResultInfos;

                        IList<string> commitEntityKeys;
                        IList<string> commitUnitKeys;
                        Dictionary<string, List<string>> dicEntityKeys;
                        Dictionary<string, string> writeBackEntityInfo;
                        Dictionary<string, string> filterEntityKeysAndCaption;
                        AuditWriteBackHelper writeBackHelper = new AuditWriteBackHelper();
                        // The two commit lists and the captions dictionary feed
                        // SetEntitysFilterInfo and are not kept otherwise, while
                        // writeBackEntityInfo is stored on the provider.
                        List<string> writeBackEntityKeys = writeBackHelper.FilterWriteBackEntityKeys(this.Context, Provider.TaskId, Provider.Period,
                            Provider.DataArea, writeBackInfo.EntityKeys, out commitEntityKeys, out commitUnitKeys,
                            out dicEntityKeys, out writeBackEntityInfo, out filterEntityKeysAndCaption);

                        Provider.WriteBackEntityKeys = writeBackEntityKeys;
                        Provider.DicEntityKeys = dicEntityKeys;
                        Provider.WriteBackEntityInfo = writeBackEntityInfo;
                        // By argument order, the commit entity keys get Reason 1 and the commit
                        // unit keys get Reason 2 in the filter text.
                        SetEntitysFilterInfo(commitEntityKeys, commitUnitKeys, filterEntityKeysAndCaption);

                        // Pages are rounded up: 45 keys give 45 / 20 = 2 with remainder 5, so 3
                        // pages; 40 keys give 2 pages and none give 0. A null key list throws here
                        // and ends in the catch alert.
                        int recordCount = writeBackEntityKeys.Count;
                        int pageIndex = Provider.PageIndex;
                        int pageCount = recordCount / Provider.PageSize;
                        if (recordCount % PageSize != 0)
                            pageCount++;
                        // 设置页码和调用分页
                        this.Domain.AfterScript += "$.m('WriteBackRecord').onSetPageInfo({pageIndex:" + pageIndex +
                            ", pageCount:" + pageCount + ", itemCount:" + recordCount + "});";
                    }

                    #endregion
                }
                catch (Exception exp)
                {
                    this.Domain.AfterScript += "jAlert('" + HttpUtility.HtmlEncode(exp.Message).Replace("\r\n", "<br />") +
                        "', '系统提示', function() { $.ui.window.close('AuditWriteBack'); });";
                }
                finally
                {
                    // Runs after success and failure alike, so the loading bar on #divContent is
                    // hidden after every first load.
                    this.Domain.AfterScript += "$('#divContent', this.entry).hideloadingbar();";
                }
            }
        }

        public override void Command()
        {
            // Only LoadDataByPage is handled. Its CommandArgs must be an integer string, because
            // int.Parse throws otherwise and nothing here catches it.
            if (Provider.CommandName.Equals("LoadDataByPage"))
            {
                // 翻页刷新
                int pageIndex = int.Parse(Provider.CommandArgs);
                Provider.PageIndex = pageIndex;
                // The page index is kept on the provider and announced with the "WriteBackRecord"
                // identifier and the fixed page size.
                SendMessage(new PageMsg("WriteBackRecord", PageSize, pageIndex));
            }
        }

        /// <summary>
        /// 拼装过滤单位信息
        /// </summary>
        private void SetEntitysFilterInfo(IList<string> filterUnits, IList<string> filterEntitys,
            Dictionary<string, string> writeBackEntityInfo)
        {
            // Null lists count as empty. SetFilterCount counts every key in both lists, but only
            // keys with a caption in the dictionary appear in the text, so the count can exceed
            // the listed items.
            if (filterUnits == null)
                filterUnits = new List<string>();
            if (filterEntitys == null)
                filterEntitys = new List<string>();

            // 过滤单位
            Provider.SetFilterCount = filterUnits.Count + filterEntitys.Count;
            // Builds a bracketed, comma-separated list of single-quoted objects, for example
            // [{'Code':'K1','Title':'T1','Reason':1}]. With no captioned keys the result is [].
            string entitysFilterStr = string.Empty;
            foreach (string filterUnit in filterUnits)
            {
                if (writeBackEntityInfo.ContainsKey(filterUnit))
                {
                    if (!string.IsNullOrEmpty(entitysFilterStr))
                        entitysFilterStr += ",";
                    entitysFilterStr = entitysFilterStr + "{'Code':'" + filterUnit + "','Title':'" +
                        writeBackEntityInfo[filterUnit] + "','Reason':1}";
                }
            }

            foreach (string filterEntity in filterEntitys)
            {
                if (writeBackEntityInfo.ContainsKey(filterEntity))
                {
                    if (!string.IsNullOrEmpty(entitysFilterStr))
                        entitysFilterStr += ",";
                    entitysFilterStr = entitysFilterStr + "{'Code':'" + filterEntity + "','Title':'" +
                        writeBackEntityInfo[filterEntity] + "','Reason':2}";
                }
            }

            Provider.SetFilterInfo = "[" + entitysFilterStr + "]";
        }
    }
}
