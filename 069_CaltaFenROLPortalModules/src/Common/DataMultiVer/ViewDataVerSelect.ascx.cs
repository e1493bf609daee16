/*
 * Shows the stored data versions for one entity and passes on the user's choice. On every request
 * Page_Load reads TaskId, DataAreaCode, the base64-encoded MasterKeys and Domains from the query
 * string into public fields, and hands Domains to the dataset control. On the first load,
 * DataVersionListDSModel reads task, data area and master keys from the form model's provider. It
 * parks them in Provider.Tag and sets the provider's EntityName from an entity query.
 * GetScriptObjects later unpacks the same Tag to fetch the version rows. A DataVersionView command
 * on the form model sends a DataVersionViewMsg with the command argument and the client-side edit
 * flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Model.Data;
using CaltaFen.ROL.UI.Model.Primary;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Actions;
using Portal.API;
using CaltaFen.ROL.UI.Model.Model.MultiChoiceTree;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.ROL.QueryImpl;

using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Model.QueryConditions;
using com.miletra.util;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Controls.UIComponent;
using CaltaFen.ROL.UI.Common.DataMultiVer;

namespace CaltaFen.ROL.Portal.Modules.Common.DataMultiVer
{
    [UsingModels(typeof(ViewDataVerSelectModel), typeof(DataVersionListDSModel), typeof(DataVersionListModel))]
    public class ViewDataVerSelect : Module
    {
        /// <summary>
        /// Dataset control on the page; Page_Load sets its Domains property on every request,
        /// postbacks included.
        /// </summary>
        protected WebDataSetControl wdsDataVersionList;

        protected string BaseJsUrl = string.Empty;
        public string TaskId = string.Empty;
        public string DataAreaCode = string.Empty;
        public string MasterKeys = string.Empty;
        public string Domains = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The script base URL is resolved only on the first GET; on postbacks BaseJsUrl
                // keeps its empty initial value.
                BaseJsUrl = ResolveUrl("~/Modules/Common/DataMultiVer/Script/");
            }

            TaskId = Request.QueryString["TaskId"];
            // MasterKeys arrives base64-encoded and is decoded here; the other query values are
            // used as sent.
            MasterKeys = ConvertBase64.DecodeBase64(Request.QueryString["MasterKeys"]);
            // Domains and DataAreaCode fall back to an empty string when absent, while TaskId can
            // stay null.
            Domains = Request.QueryString["Domains"]==null?"":Request.QueryString["Domains"];
            DataAreaCode = Request.QueryString["DataAreaCode"] ?? "";

            // Wraps the value as a one-element JavaScript array literal; JavaScriptStringEncode
            // escapes quotes, so Domains a'b becomes ['a\'b'].
            wdsDataVersionList.Domains = "['" + HttpUtility.JavaScriptStringEncode(Domains) + "']";
        }

        #region 内部类定义

        /// <summary>
        /// 数据版本
        /// </summary>
        public class ViewDataVerSelectProvider : WebFromProvider, IViewDataVerSelectProvider
        {
            public string EntityName { get; set; }
            public string TaskId { get; set; }
            public string DataAreaCode { get; set; }
            public string MasterKeys { get; set; }
            public bool CanEditData { get; set; }
        }

        [Model]
        public class ViewDataVerSelectModel : WebForm<IViewDataVerSelectProvider>, ICommand
        {
            public ViewDataVerSelectModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
               
            }

            public override void Command()
            {
                // Only DataVersionView is handled. CommandArgs is passed on as the master keys,
                // and CanEditData is read through its script getter on the client.
                if (Provider.CommandName == "DataVersionView")
                {
                    var masterKeys = Provider.CommandArgs;
                    bool canEditData = Provider.CanEditData;

                    this.SendMessage(new DataVersionViewMsg(masterKeys, canEditData));
                }
            }
        }

        [Model]
        public class DataVersionListDSModel : WebPageDataSet
        {
            public DataVersionListDSModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(HttpContext context)
            {
                // Runs on the first load only and needs the form model registered in the same
                // Domain under the key ViewDataVerSelectModel.
                if (!IsPostBack)
                {
                    ViewDataVerSelectModel vdoModel =
                        (ViewDataVerSelectModel) Domain["ViewDataVerSelectModel"];

                    string taskId = vdoModel.Provider.TaskId;
                    string dataAreaCode = vdoModel.Provider.DataAreaCode;
                    string masterKeys = vdoModel.Provider.MasterKeys;

                    // Stores task, area and keys in this order as an object array;
                    // GetScriptObjects reads indexes 0, 1 and 2 back through IList, so the order
                    // must stay the same.
                    Provider.Tag = new object[] { taskId, dataAreaCode, masterKeys };

                    // The master key string is parsed into name/value pairs, and the value under
                    // the task's entity field key is taken as the entity key; int.Parse throws if
                    // TaskId is not an integer.
                    NameValueSet masterKeyNameValueSet = new NameValueSet();
                    masterKeyNameValueSet.ParseString(masterKeys);
                    string entityKey = DataInputCommon.GetEntityFieldKey(Context, int.Parse(taskId), false);
                    string entityKeyData = masterKeyNameValueSet[entityKey].ToString();
                    IDataRow dataRow = GetEntityInfoByKey(entityKeyData);
                    // EntityName becomes the title of the matching row, or an empty string when
                    // FindByEntityKey returns no row.
                    vdoModel.Provider.EntityName = dataRow == null ? "" : dataRow.Title;

                }
            }

            /// <summary>
            /// 获取实体名.
            /// </summary>
            /// <param name="entityKeyData">实体键值.</param>
            public IDataRow GetEntityInfoByKey(string entityKeyData)
            {
                // Builds a master-level entity query with an empty master key set and authority
                // filtering switched on.
                var entityQuery = DefaultDataAccessProvider.NewEntityQuery(Context);
                entityQuery.MasterKeys = new NameValueSet();
                entityQuery.LoadMode = EntityLoadMode.MasterLevel;
                entityQuery.FilterRowByAuthority = true;

                IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().
                    GetRuntimeController();

                // The entity view is the default view of the table whose code is DW, looked up
                // through the runtime controller.
                TableDefine tableDefine = runtimeController.QueryTableDefineByCode("DW");
                EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().
                    GetDefaultEntityViewByTable(tableDefine.ID);

                entityQuery.EntityView = entityViewDefine;
                // The query uses an empty data area code rather than the page's DataAreaCode.
                entityQuery.DataAreaCode = String.Empty;
                // 不需要按值版本过滤
                entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                IEntityTable entityTable = entityQuery.ExecuteReader(Context);

                return entityTable.FindByEntityKey(entityKeyData);
            }

            public override IEnumerable<ResultData> GetScriptObjects()
            {
                // Unpacks the Tag written by OnLoad; if Tag was never set, indexing it throws.
                int taskId = int.Parse(((IList)Provider.Tag)[0].ToString());
                string dataAreaCode = ((IList)Provider.Tag)[1].ToString();
                string masterKeys = ((IList)Provider.Tag)[2].ToString();

                List<DataVersionDefine> dataVersions = DataMultiVerFactory.GetDataMultiVerServiceInstance(). 
                    GetAllDataVersionDefines(taskId, dataAreaCode, masterKeys);

                foreach (DataVersionDefine dataVersion in dataVersions)
                {
                    var item = new DataVersionListItem();
                    // Each version becomes a row keyed by its version id; VersionTime uses a
                    // 24-hour clock, so 2:05:09 pm is written as 14:05:09.
                    item.Gid = dataVersion.VersionId.ToString();
                    item.VersionName = dataVersion.VersionTitle;
                    item.VersionTime = dataVersion.VersionTime.ToString("yyyy-MM-dd HH:mm:ss");
                    yield return item;
                }
                // ON_SUCCESS is always yielded last, also when the service returns no versions.
                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// 值版本名称、值版本生成时间.
        /// </summary>
        public class DataVersionListItem : WebTableItem
        {
            /// <summary>
            /// 值版本名称.
            /// </summary>
            public string VersionName { get; set; }

            /// <summary>
            /// 值版本生成时间.
            /// </summary>
            public string VersionTime { get; set; }
        }

        [Model]
        public class DataVersionListModel : WebTable
        {
            public DataVersionListModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
            }

            public override void Command()
            {
            }

        }

        #endregion []

        /// <summary>
        /// 数据版本
        /// </summary>
        [ModelProvider(typeof(ViewDataVerSelectProvider))]
        public interface IViewDataVerSelectProvider : IWebFormProvider
        {
            string EntityName { get; set; }

            string TaskId { get; set; }
            string DataAreaCode { get; set; }
            string MasterKeys { get; set; }
            /// <summary>
            /// The value is produced in the browser by the client's onGetCanEditData, so the server
            /// sees whatever that script returns.
            /// </summary>
            [ModelScriptGetter("return this.onGetCanEditData();")]
            bool CanEditData { get; }
        }
    }
}
