/*
 * Lists the stored data versions of one task, data area and master-key set so a user can pick
 * versions to compare. Page_Load reads TaskId, the Base64-decoded MasterKeys, Domains and
 * DataAreaCode from the query string, and passes Domains to the version-list dataset control. On
 * first load, DataVersionListDSModel reads the task, area and keys from the form model's provider,
 * copies them into its own provider Tag and resolves the entity title. GetScriptObjects later
 * reads that Tag to emit a current-data row, then one row per stored version, then a success
 * marker. The form model turns a "DataVersionCompare" command into a DataVersionCompareMsg.
 */
#region Using All

using System.Collections;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Query;
using CaltaFen.ROL.UI.Controls.Editor;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.DataMultiVer;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.EntityTree;
using Portal.API;
using com.miletra.util;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Builder;
using System;
using CaltaFen.ROL.UI.Controls.Components;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Controls.DataCollection;
using CaltaFen.ROL.Authority;
using com.miletra.authority.resources;

#endregion

namespace CaltaFen.ROL.Portal.Modules.Common.DataMultiVer
{
    [UsingModels(typeof(CompareDataVerSelect.CompareDataVerSelectModel), typeof(CompareDataVerSelect.DataVersionListDSModel), typeof(CompareDataVerSelect.DataVersionListModel))]
    public class CompareDataVerSelect : Module
    {
        /// <summary>
        /// Dataset control whose Domains string is rebuilt on every request.
        /// </summary>
        protected WebDataSetControl wdsDataVersionList;

        /// <summary>
        /// Set only on the first request, so on postbacks this stays empty.
        /// </summary>
        protected string BaseJsUrl = string.Empty;
        public string TaskId = string.Empty;
        public string DataAreaCode = string.Empty;
        public string MasterKeys = string.Empty;
        public string Domains = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/Common/DataMultiVer/Script/");
            }

            // TaskId is null when the parameter is absent, while Domains and DataAreaCode fall
            // back to an empty string.
            TaskId = Request.QueryString["TaskId"];
            MasterKeys = ConvertBase64.DecodeBase64(Request.QueryString["MasterKeys"]);
            Domains = Request.QueryString["Domains"] ?? "";
            DataAreaCode = Request.QueryString["DataAreaCode"] ?? "";

            // Wraps Domains in a one-element JavaScript array literal, escaping it first so that,
            // for example, a'b becomes ['a\'b'].
            wdsDataVersionList.Domains = "['" + HttpUtility.JavaScriptStringEncode(Domains) + "']";
        }

        #region 数据模型

        /// <summary>
        /// Holds the values shared by the models; DataVersionListDSModel reads TaskId, DataAreaCode
        /// and MasterKeys from it and writes EntityName back.
        /// </summary>
        public class CompareDataVerSelectProvider : WebFromProvider, ICompareDataVerSelectProvider
        {
            public string EntityName { get; set; }
            public string TaskId { get; set; }
            public string DataAreaCode { get; set; }
            public string MasterKeys { get; set; }
        }

        [ModelProvider(typeof(CompareDataVerSelectProvider))]
        public interface ICompareDataVerSelectProvider : IWebFormProvider
        {
            string EntityName { get; set; }
            string TaskId { get; set; }
            string DataAreaCode { get; set; }
            string MasterKeys { get; set; }
        }

        #endregion

        #region 表单模型

        [Model]
        public class CompareDataVerSelectModel : WebForm<ICompareDataVerSelectProvider>
        {
            public CompareDataVerSelectModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(System.Web.HttpContext context)
            {
            }


            /// <summary>
            /// Any command name other than "DataVersionCompare" is ignored.
            /// </summary>
            public override void Command()
            {
                if (Provider.CommandName == "DataVersionCompare")
                {
                    string args = Provider.CommandArgs;
                    // The command arguments go into the message unchanged.
                    SendMessage(new DataVersionCompareMsg(args));
                }
            }
        }
        #endregion

        [Model]
        public class DataVersionListDSModel : WebPageDataSet, IResultScriptModel
        {
            public DataVersionListDSModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(System.Web.HttpContext context)
            {
                // Runs only on the first request.
                if (!IsPostBack)
                {
                    // Expects the domain to hold a model named "CompareDataVerSelectModel"; the
                    // as-cast gives null for any other type.
                    CompareDataVerSelect.ICompareDataVerSelectProvider provider = (Domain["CompareDataVerSelectModel"] as CompareDataVerSelect.CompareDataVerSelectModel).Provider;
                    string taskId = provider.TaskId;
                    string dataAreaCode = provider.DataAreaCode;
                    string masterKeys = provider.MasterKeys;
                    // GetScriptObjects reads this Tag by position, so the order taskId,
                    // dataAreaCode, masterKeys must stay the same in both places.
                    Provider.Tag = new object[] { taskId, dataAreaCode, masterKeys };

                    NameValueSet keys = new NameValueSet();
                    // The master-key string is parsed into name/value pairs, and the entity field
                    // key derived from the task id selects the value that identifies the entity.
                    keys.ParseString(masterKeys);
                    // int.Parse throws when the task id is null or not numeric.
                    string entityKey = DataInputCommon.GetEntityFieldKey(Context, int.Parse(taskId), false);
                    string entityData = keys[entityKey].ToString();

                    //获取实体行
                    IDataRow entity = GetEntityInfoByKey(entityData);
                    // EntityName becomes empty when no entity row matches the key.
                    provider.EntityName = entity == null ? "" : entity.Title;
                }
            }

            /// <summary>
            /// Queries the DW table's default entity view with all data loaded and rows filtered by
            /// authority, then returns the row whose entity key equals the given key data.
            /// </summary>
            public IDataRow GetEntityInfoByKey(string entityKeyData)
            {
                //这里一定要用DW表去查询
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(Context);
                NameValueSet masterKeys = new NameValueSet();
                masterKeys.ParseString(entityKeyData);
                query.MasterKeys = masterKeys;
                query.LoadMode = EntityLoadMode.AllData;
                query.FilterRowByAuthority = true;
                IDataDefinitionsRuntimeController RunDef = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine tableDef = RunDef.QueryTableDefineByCode("DW");
                EntityViewDefine entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(tableDef.ID);
                query.EntityView = entityView;
                // An empty data area and the all-dates version widen the lookup, so it is not tied
                // to one area or date version.
                query.DataAreaCode = string.Empty;
                query.QueryVersionDate = TableDefine.DateVersionForAll;
                IEntityTable entityRows = query.ExecuteReader(Context);
                return entityRows.FindByEntityKey(entityKeyData);
            }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                // Depends on OnLoad having filled Tag with three entries in this order.
                int taskId = int.Parse((Provider.Tag as IList)[0].ToString());
                string dataAreaCode = (Provider.Tag as IList)[1].ToString();
                string masterKeys = (Provider.Tag as IList)[2].ToString();

                // Synthetic first row for the live data, marked by the Gid "-10000" and stamped
                // with the server's current time.
                DataVersionListItem currentDataItem = new DataVersionListItem();
                currentDataItem.Gid = "-10000";
                currentDataItem.VersionName = @"当前数据";
                currentDataItem.VersionTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                yield return currentDataItem;

                // Each version from the service becomes one row carrying its id, title and time in
                // the same yyyy-MM-dd HH:mm:ss format.
                List<DataVersionDefine> dataVersions = DataMultiVerFactory.GetDataMultiVerServiceInstance().GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);
                foreach (var dataVersion in dataVersions)
                {
                    DataVersionListItem item = new DataVersionListItem();
                    item.Gid = dataVersion.VersionId.ToString();
                    item.VersionName = dataVersion.VersionTitle;
                    item.VersionTime = dataVersion.VersionTime.ToString("yyyy-MM-dd HH:mm:ss");
                    yield return item;
                }

                // The success marker comes last, after every row.
                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// Row shape sent to the client: the base item's Gid plus a version name and a formatted
        /// time string.
        /// </summary>
        public class DataVersionListItem : WebTableItem
        {
            public string VersionName { get; set; }
            public string VersionTime { get; set; }
        }

        /// <summary>
        /// Table model whose OnLoad and Command methods are both empty.
        /// </summary>
        [Model]
        public class DataVersionListModel : WebTable
        {
            public DataVersionListModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(System.Web.HttpContext context)
            {
            }

            public override void Command()
            {
            }
        }
    }
}
