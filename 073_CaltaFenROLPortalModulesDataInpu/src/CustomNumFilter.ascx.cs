/*
 * A web user control hosts a form where the user writes a custom numeric filter condition for one
 * data-link column of the active form. The condition is kept as a temporary filter profile for
 * that user. On the first request the control passes query-string values to the form as options.
 * When the model first loads, it fills in the column label and reloads any saved condition. The
 * client command "submit" checks the syntax, saves the profile and broadcasts a filter message.
 * The command "showAll" deletes the profile and broadcasts a show-all message. The model needs an
 * IFormSelector model in the same domain for the form id, and an IPFSServices model for the syntax
 * check.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    using System.Web;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.View;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Util;
    using CaltaFen.ROL.UI.DataInput.Plugin;
    using CaltaFen.ROL.Definitions;
    using System;
    using System.Web.Script.Serialization;
    using System.Collections.Generic;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
    using System.Web.UI.WebControls;
    using CaltaFen.Nep;
    using CaltaFen.Nep.Extensions;

    [UsingModels(typeof(CustomNumFilterFormModel))]
    public class CustomNumFilter : ModelUserControl
    {
        #region 域标识
        /// <summary>
        /// A bracketed, quoted list of domain names, assigned as-is to the form control's Domains.
        /// </summary>
        private const string Domains = "['DataInput']";
        #endregion

        /// <summary>
        /// These option keys match the names of the provider's DataLinkId, CurRegionId,
        /// NumFilterKey and DataType properties.
        /// </summary>
        private const string DataLinkIdConst = "DataLinkId";
        private const string CurRegionIdConst = "CurRegionId";
        private const string NumFilterKeyConst = "NumFilterKey";
        private const string DataTypeConst = "DataType";

        #region 整体初始化
        protected string BaseJsUrl;

        protected WebFormControl CustomNumFilterFormId;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Set only on the first request; on postbacks this field keeps its default null.
                this.BaseJsUrl = this.ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter/");
                CustomNumFilterFormId.Domains = Domains;
                CustomNumFilterFormId.ModelName = "CustomNumFilterFormModel";
                CustomNumFilterFormId.ModelType = TypeUtil.GetTypeName(typeof(CustomNumFilterFormModel));
                CustomNumFilterFormId.ProviderType = TypeUtil.GetTypeName(typeof(ICustomNumFilterFormProvider));
                CustomNumFilterFormId.ClientModelDefine = "Client_CustomNumFilterForm";
                // An absent or empty dataLinkId becomes "0". The model treats a non-positive link
                // id as no column: SetColumnFlag leaves the label empty and Command returns
                // without doing anything.
                CustomNumFilterFormId.Options.Add(CustomNumFilter.DataLinkIdConst, string.IsNullOrEmpty(this.Request.QueryString["dataLinkId"]) ? "0" : this.Request.QueryString["dataLinkId"]);
                CustomNumFilterFormId.Options.Add(CustomNumFilter.CurRegionIdConst, string.IsNullOrEmpty(this.Request.QueryString["curRegionId"]) ? "0" : this.Request.QueryString["curRegionId"]);
                // An absent key defaults to "emptyFlag". It is neither "custom" nor "between", so
                // a profile saved under it is never reloaded by SetDefaultCondition.
                CustomNumFilterFormId.Options.Add(CustomNumFilter.NumFilterKeyConst, string.IsNullOrEmpty(this.Request.QueryString["numFilterKey"]) ? "emptyFlag" : this.Request.QueryString["numFilterKey"]);
                // An absent dataType becomes an empty string, which "submit" copies into the saved
                // profile.
                CustomNumFilterFormId.Options.Add(CustomNumFilter.DataTypeConst, string.IsNullOrEmpty(this.Request.QueryString["dataType"]) ? "" : this.Request.QueryString["dataType"]);

            }
        }
        #endregion
        /// <summary>
        /// This is the state shared between client and model. ColumnFlag, ColumnName,
        /// DefaultCondition and DefaultShowCondition are filled by the model on first load; the
        /// other values come in from the client.
        /// </summary>
        [ModelProvider(typeof(CustomNumFilterFormProvider))]
        public interface ICustomNumFilterFormProvider : IWebFormProvider
        {
            //所属数据环节编号
            int DataLinkId { get; set; }
            //当前时点编号
            int CurRegionId { get; set; }
            //数据环节对应列标签（Sheet名称[列编码]）
            string ColumnFlag { get; set; }
            //数据环节对应列名称
            string ColumnName { get; set; }
            //筛选方式
            string NumFilterKey { get; set; }
            //筛选条件
            string DefaultCondition { get; set; }

            //筛选条件显示内容
            string DefaultShowCondition { get; set; }

            //自定义要求（FilterKey=custom）时为空，是介于（FilterKey=between）时区分是下限还是上限的关键字
            string FilterFlag { get; set; }

            string DataType { get; set; }
        }

        public class CustomNumFilterFormModel : WebForm<ICustomNumFilterFormProvider>, IWebForm
        {
            /// <summary>
            /// Created once per model instance and used only by SetColumnFlag to look up the data
            /// link definition.
            /// </summary>
            private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            private readonly IDataDefinitionsRuntimeController _runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            #region 客户端发送Command处理
            public CustomNumFilterFormModel(string name, Model.ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }
            /// <summary>
            /// SetColumnFlag runs first, then SetDefaultCondition. The second throws when the
            /// region id is not positive or there is no active form, so the first load fails in
            /// those cases.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    SetColumnFlag();
                    SetDefaultCondition();
                }
            }
            #endregion
            /// <summary>
            /// GetFormId throws rather than returning zero when there is no active form. The
            /// remaining checks return silently when the region or data link id is not positive.
            /// </summary>
            public override void Command()
            {
                int FormId = GetFormId();
                if (FormId <= 0 || Provider.CurRegionId <= 0 || Provider.DataLinkId <= 0)
                    return;
                // The manager is scoped to the current user, form, region and domain. Within that
                // scope, profiles are saved, found and deleted by the data link id as a string.
                DataInputFilterItemDefManager manager = new DataInputFilterItemDefManager(CaltaFen.Nep.Context.GetRolContext(Context).UserID, FormId, Provider.CurRegionId, Domain);
                switch (Provider.CommandName)
                {
                    case "submit":
                        {
                            if (String.IsNullOrEmpty(Provider.CommandArgs))
                                return;
                            JavaScriptSerializer js = new JavaScriptSerializer();
                            // CommandArgs must be a JSON object, for example
                            // {"filter":"...","show":"..."}. Invalid JSON makes Deserialize throw.
                            Dictionary<string, object> dict = js.Deserialize<Dictionary<string, object>>(Provider.CommandArgs);
                            if (dict == null)
                                return;
                            string filter = string.Empty;
                            string show = string.Empty;
                            object filterObj;
                            object showObj;
                            if (dict.TryGetValue("filter", out filterObj) && filterObj != null)
                            {
                                filter = filterObj.ToString();
                            }
                            if (dict.TryGetValue("show", out showObj) && showObj != null)
                            {
                                show = showObj.ToString();
                            }
                            // A missing or empty "show" or "filter" value ends the command:
                            // nothing is saved and no message is sent.
                            if (String.IsNullOrEmpty(show))
                                return;
                            if (String.IsNullOrEmpty(filter))
                                return;//为空时不允许提交
                            //检查筛选条件合法性
                            if (!CheckCondition(filter))
                                return;
                            // The saved profile holds the checked condition, its display text, the
                            // link id as a string, the data type and the filter key.
                            FilterItemDef profile = new FilterItemDef();
                            profile.CurrentCondition = filter;
                            profile.CurrentShowCondition = show;
                            profile.DataLinkId = Convert.ToString(Provider.DataLinkId);
                            profile.DataType = Provider.DataType;
                            // NumFilterKey is what is stored as FilterKey, so SetDefaultCondition
                            // only reloads profiles saved with "custom" or "between" in this
                            // field.
                            profile.FilterKey = Provider.NumFilterKey;
                            manager.SaveFilterTempItemProfile(profile);
                            // The message carries the whole CommandArgs JSON, not only the filter
                            // text, with isShowAll false.
                            SendFilterMessage(Provider.CommandArgs, false);
                        }
                        break;
                    case "showAll":
                        {
                            // Deleting the profile for this link means the next first load finds
                            // nothing to restore. Listeners then get an empty condition with
                            // isShowAll true.
                            manager.DeleteFilterTempItemProfile(Convert.ToString(Provider.DataLinkId));
                            SendFilterMessage("", true);
                        }
                        break;
                }
            }
            /// <summary>
            /// Only a profile saved with key "custom" or "between" sets the defaults. Otherwise
            /// DefaultCondition and DefaultShowCondition keep whatever values they already had.
            /// </summary>
            private void SetDefaultCondition()
            {
                int FormId = GetFormId();
                if (Provider.CurRegionId <= 0 || FormId <= 0)
                    throw new Exception("获取表中列信息时出错！");
                DataInputFilterItemDefManager manager = new DataInputFilterItemDefManager(CaltaFen.Nep.Context.GetRolContext(Context).UserID, FormId, Provider.CurRegionId, Domain);
                FilterItemDef profile;
                if (manager.HasFilterTempItemProfile(Convert.ToString(Provider.DataLinkId), out profile))
                {
                    if (profile.FilterKey != "custom" && profile.FilterKey != "between")
                        return;
                    Provider.DefaultCondition = profile.CurrentCondition;
                    Provider.DefaultShowCondition = profile.CurrentShowCondition;
                }
            }
            /// <summary>
            /// Both commands send the same message name, "DataInput_TempFilter"; the isShowAll flag
            /// tells the two cases apart.
            /// </summary>
            private void SendFilterMessage(string filterCondition, bool isShowAll)
            {
                DataInputFilterMSG datainputFilterMsg = new DataInputFilterMSG(
                        "DataInput_TempFilter", filterCondition, isShowAll);
                SendMessage(datainputFilterMsg);
            }
            /// <summary>
            /// The checker is built from the HTTP context, the working task id of the domain's
            /// IPFSServices model and the active form id. Its error text is not shown; on failure
            /// the user gets a fixed prompt instead.
            /// </summary>
            private bool CheckCondition(string conditonArgs)
            {
                int FormId = GetFormId();
                IPFSServices ipfs = Domain.FindModel<IPFSServices>();
                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, ipfs.WorkingTask.ID, FormId);
                string error;
                bool result = checker.CheckConditionSyntax(conditonArgs, out error);
                if (!result)
                {
                    // The alert script is appended to AfterScript with +=, so several failed
                    // checks in one request add several alerts.
                    Domain.AfterScript += "jAlert('请检查筛选条件表达式是否正确！', '系统提示', null);";
                    return false;
                }
                return true;
            }
            /// <summary>
            /// LinkExpression must parse as an integer field id for the label to be built. For
            /// example, "57" is looked up, and a field with TableName "Sheet1" and Code "A01" gives
            /// "Sheet1[A01]". For a non-numeric expression, ColumnName is still set but the label
            /// stays empty.
            /// </summary>
            private void SetColumnFlag()
            {
                string display = string.Empty;
                if (Provider.DataLinkId > 0)
                {

                    DataLinkDefine define = _runTimeViewControl.QueryDataLinkDefine(Provider.DataLinkId);
                    if (define != null)
                    {
                        Provider.ColumnName = define.Title;
                        int fieldId;
                        bool result = int.TryParse(define.LinkExpression, out fieldId);
                        if (result)
                        {
                            FieldDefine field = _runtimeController.QueryFieldDefine(fieldId);
                            display = field.TableName + "[" + field.Code + "]";
                        }
                    }
                }
                // Always assigned, so the label is the empty string when there is no positive link
                // id, no definition or no numeric field id.
                Provider.ColumnFlag = display;
            }
            /// <summary>
            /// The form id comes from the domain's IFormSelector model. The method returns only a
            /// positive id and throws when the selector is missing or has no active form.
            /// </summary>
            private int GetFormId()
            {
                IFormSelector tree = Domain.FindModel<IFormSelector>();
                int FormId = 0;
                if (tree != null && tree.ActiveFormId > 0)
                {
                    FormId = tree.ActiveFormId;
                }
                if (FormId == 0)
                    throw new Exception("获取当前表单时出错！");
                return FormId;
            }
        }

        /// <summary>
        /// The concrete provider named by the interface's ModelProvider attribute. It is a plain
        /// holder of auto-properties with no logic.
        /// </summary>
        public class CustomNumFilterFormProvider : WebFromProvider, ICustomNumFilterFormProvider
        {
            //所属数据环节编号
            public int DataLinkId { get; set; }
            //当前时点编号
            public int CurRegionId { get; set; }
            //数据环节对应列标签（Sheet名称[列编码]）
            public string ColumnFlag { get; set; }
            //数据环节对应列名称
            public string ColumnName { get; set; }
            //筛选方式
            public string NumFilterKey { get; set; }
            //筛选条件
            public string DefaultCondition { get; set; }

            //筛选条件显示内容
            public string DefaultShowCondition { get; set; }

            //自定义要求（FilterKey=custom）时为空，是介于（FilterKey=between）时区分是下限还是上限的关键字
            public string FilterFlag { get; set; }


            /// <summary>
            /// Passed through unchanged into the saved profile's DataType.
            /// </summary>
            public string DataType { get; set; }
        }
    }
}
