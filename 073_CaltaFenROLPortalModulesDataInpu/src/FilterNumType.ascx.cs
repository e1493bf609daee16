/*
 * Sets up and runs the numeric-filter form for one data link. On first load, the control copies
 * the data link ID, region ID and data type from the query string into the form control's options.
 * The nested model then fills in its provider. On first model load it builds the column flag from
 * the link's field definition and restores a saved default condition. Command switches on the
 * command name to save or delete temporary filter, plan or sort profiles through
 * DataInputFilterItemDefManager, then sends a message describing the change. Every path that needs
 * the form ID goes through GetFormId, which throws when no active form is found.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Model.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(FilterNumTypeFormModel))]
    public class FilterNumType : ModelUserControl
    {
        private const string Domains = "['DataInput']";
        /// <summary>
        /// These option keys are spelled the same as the provider properties DataLinkId,
        /// CurRegionId and DataType.
        /// </summary>
        private const string DataLinkIdConst = "DataLinkId";
        private const string CurRegionIdConst = "CurRegionId";
        private const string DataTypeConst = "DataType";
        protected string BaseJsUrl;
        protected WebFormControl FilterNumTypeFormId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The form control is configured only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter/");
                FilterNumTypeFormId.Domains = Domains;
                FilterNumTypeFormId.ModelName = "FilterNumTypeFormModel";
                FilterNumTypeFormId.ModelType = TypeUtil.GetTypeName(typeof(FilterNumTypeFormModel));
                // ProviderType names the interface rather than the concrete class. The
                // ModelProvider attribute on IFilterNumTypeFormProvider points at
                // FilterNumTypeFormProvider.
                FilterNumTypeFormId.ProviderType = TypeUtil.GetTypeName(typeof(IFilterNumTypeFormProvider));
                FilterNumTypeFormId.ClientModelDefine = "Client_FilterNumTypeForm";
                // A missing or empty ID becomes "0", so the option always has a value. The model
                // skips every command when its DataLinkId or CurRegionId is zero or less.
                FilterNumTypeFormId.Options.Add(DataLinkIdConst, string.IsNullOrEmpty(Request.QueryString["dataLinkId"]) ? "0" : Request.QueryString["dataLinkId"]);
                FilterNumTypeFormId.Options.Add(CurRegionIdConst, string.IsNullOrEmpty(Request.QueryString["curRegionId"]) ? "0" : Request.QueryString["curRegionId"]);
                // Data type defaults to an empty string rather than "0" because it is text.
                // Command copies it unchanged into FilterItemDef.DataType.
                FilterNumTypeFormId.Options.Add(DataTypeConst, string.IsNullOrEmpty(Request.QueryString["dataType"]) ? "" : Request.QueryString["dataType"]);
            }
        }

        /// <summary>
        /// 表单的ViewModel
        /// </summary>
        public class FilterNumTypeFormProvider : WebFromProvider, IFilterNumTypeFormProvider
        {
            /// <summary>
            /// 当前行头分组ID
            /// </summary>
            public int DataLinkId { get; set; }

            /// <summary>
            /// 当前可填报区域ID
            /// </summary>
            public int CurRegionId { get; set; }

            /// <summary>
            /// 公式字段
            /// </summary>
            public string ColumnFlag { get; set; }

            /// <summary>
            /// 默认公式
            /// </summary>
            public string DefaultCondition { get; set; }

            /// <summary>
            /// 默认功能公式
            /// </summary>
            public string DefaultShowCondition { get; set; }

            /// <summary>
            /// 是否已初始化默认公式
            /// </summary>
            public bool IsInitDefault { get; set; }

            /// <summary>
            /// 数据类型
            /// </summary>
            public string DataType { get; set; }

            /// <summary>
            /// The "setPlan" command reads this; an empty value means no plan is saved.
            /// </summary>
            public string FilterPlanId { get; set; }

            /// <summary>
            /// Stored as FilterItemDef.FilterKey on submit. SetDefaultCondition restores defaults
            /// only when a saved key is present and is not "custom" or "between".
            /// </summary>
            public string FilterKeyFlag { get; set; }
        }

        /// <summary>
        /// 表单的ViewModel
        /// </summary>
        [ModelProvider(typeof(FilterNumTypeFormProvider))]
        public interface IFilterNumTypeFormProvider : IWebFormProvider
        {
            /// <summary>
            /// 当前行头分组ID
            /// </summary>
            int DataLinkId { get; set; }
            /// <summary>
            /// 当前可填报区域ID
            /// </summary>
            int CurRegionId { get; set; }
            /// <summary>
            /// 公式字段
            /// </summary>
            string ColumnFlag { get; set; }
            /// <summary>
            /// 默认公式
            /// </summary>
            string DefaultCondition { get; set; }
            /// <summary>
            /// 默认功能公式
            /// </summary>
            string DefaultShowCondition { get; set; }
            /// <summary>
            /// 是否已初始化默认公式
            /// </summary>
            bool IsInitDefault { get; set; }
            string DataType { get; set; }

            string FilterPlanId { get; set; }

            string FilterKeyFlag { get; set; }
        }
        /// <summary>
        /// Fields are initialised when the model is constructed. SetColumnFlag uses both
        /// controllers.
        /// </summary>
        public class FilterNumTypeFormModel : WebForm<IFilterNumTypeFormProvider>
        {
            readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            readonly IDataDefinitionsRuntimeController _runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            public FilterNumTypeFormModel(string name, ScopeCode scopeCode)
                : base(name, scopeCode) { }

            /// <summary>
            /// Loads the specified context.
            /// </summary>
            /// <param name="context">The context.</param>
            public override void OnLoad(System.Web.HttpContext context)
            {
                // The column flag and default condition are computed only on first load; postbacks
                // leave those provider values unchanged.
                if (IsPostBack)
                {
                    return;
                }
                // SetColumnFlag runs first and needs no form ID. SetDefaultCondition throws when
                // the form or region is missing, so an error there comes after ColumnFlag is
                // already set.
                SetColumnFlag();
                SetDefaultCondition();
            }

            /// <summary>
            /// Commands this instance.
            /// </summary>
            public override void Command()
            {
                var formId = GetFormId();
                // Commands need a positive form, region and data link; otherwise none of them run.
                // A form ID of zero never reaches this check because GetFormId has already thrown.
                if (!( formId <= 0 || Provider.CurRegionId <= 0 || Provider.DataLinkId <= 0 ))
                {
                    // The manager is scoped to the current user, form, region and domain, so every
                    // save and delete below affects only that scope.
                    var manager = new DataInputFilterItemDefManager(Nep.Context.GetRolContext(Context).UserID, formId, Provider.CurRegionId, Domain);
                    switch (Provider.CommandName)
                    {
                        case "submit":
                            #region 筛选公式
                            // Empty arguments mean nothing is saved and no message is sent.
                            if (string.IsNullOrEmpty(Provider.CommandArgs))
                            {
                                return;
                            }
                            // 保存公式，并发消息
                            var serializer = new JavaScriptSerializer();
                            // CommandArgs is expected to be a JSON object with optional "filter"
                            // and "show" keys. A literal null yields a null dictionary, handled
                            // below. Malformed JSON is not caught here.
                            Dictionary<string, object> dict = serializer.Deserialize<Dictionary<string, object>>(Provider.CommandArgs);
                            if (dict == null)
                            {
                                return;
                            }
                            var condition = string.Empty; //筛选公式
                            var showcondition = string.Empty; //功能公式
                            object filter;
                            object show;
                            if (dict.TryGetValue("filter", out filter) && filter != null)
                            {
                                condition = filter.ToString();
                            }
                            if (dict.TryGetValue("show", out show) && show != null)
                            {
                                showcondition = show.ToString();
                            }
                            // An empty display condition means clearing, even if filter text is
                            // present. The item's temporary profile is deleted and a show-all
                            // message is sent, the same as "clearItem".
                            if (string.IsNullOrEmpty(showcondition))
                            {
                                manager.DeleteFilterTempItemProfile(Convert.ToString(Provider.DataLinkId));
                                SendFilterMessage("", true); //取消全部的过滤
                                return;
                            }
                            // A display condition without a filter condition is ignored: nothing
                            // is saved or sent.
                            if (string.IsNullOrEmpty(condition))
                            {
                                return;
                            }
                            // On failure CheckCondition has already queued an alert script, so
                            // this just returns without saving.
                            if (!CheckCondition(condition))//校验公式是否正确
                            {
                                return;
                            }

                            // FilterKey comes from FilterKeyFlag. SetDefaultCondition later checks
                            // it to decide whether this condition is restored as a default.
                            var model = new FilterItemDef
                            {
                                CurrentCondition = condition,
                                CurrentShowCondition = showcondition,
                                DataLinkId = Convert.ToString(Provider.DataLinkId),
                                DataType = Provider.DataType,
                                FilterKey = Provider.FilterKeyFlag
                            };
                            manager.SaveFilterTempItemProfile(model);
                            // The message carries the full raw CommandArgs JSON, not only the
                            // extracted condition.
                            SendFilterMessage(Provider.CommandArgs, false);
                            break;
                        #endregion
                        #region 清除公式
                        // Removes the saved filter for this data link only and tells listeners to
                        // show everything.
                        case "clearItem":
                            manager.DeleteFilterTempItemProfile(Convert.ToString(Provider.DataLinkId));
                            SendFilterMessage("", true);
                            break;
                        #endregion
                        #region 筛选器绑定记录
                        // Removes the plan binding for the manager's scope; the per-item filter
                        // profiles are not touched by this call.
                        case "clearPlan":
                            manager.DeleteFilterPlanTempProfile();
                            SendFilterMessage("", true);
                            break;
                        case "setPlan":
                            // An empty plan ID makes "setPlan" do nothing.
                            if (!string.IsNullOrEmpty(Provider.FilterPlanId)) //保存方案
                            {
                                manager.SaveFilterPlanTempProfile(Provider.FilterPlanId);
                                SendFilterMessage(Provider.FilterPlanId, false);
                            }
                            break;
                        #endregion
                        case "sort":
                            #region 筛选设置
                            // The same argument string is used to build the SortItemDef and is
                            // passed on unchanged in the sort message.
                            if (!string.IsNullOrEmpty(Provider.CommandArgs))
                            {
                                var model1 = new SortItemDef(Provider.CommandArgs, Convert.ToString(Provider.DataLinkId));
                                manager.SaveSortTempItemProfile(model1);
                                SendSortMessage(Provider.CommandArgs);
                            }
                            #endregion
                            break;
                    }
                }
                // Unknown command names fall through the switch without any action.
                return;
            }

            /// <summary>
            /// Restores the saved condition as the default only when the saved FilterKey is set and
            /// is neither "custom" nor "between". For example, with a saved key of "custom" the
            /// defaults stay unset, yet IsInitDefault is still set to true.
            /// </summary>
            private void SetDefaultCondition()
            {
                var formId = GetFormId();
                // GetFormId throws itself when the ID is zero, so this check adds the region test
                // and negative form IDs.
                if (Provider.CurRegionId <= 0 || formId <= 0)
                {
                    throw new Exception("获取表中列信息时出错！");
                }
                var manager = new DataInputFilterItemDefManager(Nep.Context.GetRolContext(Context).UserID, formId, Provider.CurRegionId, Domain);
                FilterItemDef oldItemDef;
                if (manager.HasFilterTempItemProfile(Convert.ToString(Provider.DataLinkId), out oldItemDef) && !string.IsNullOrEmpty(oldItemDef.FilterKey)
                    && oldItemDef.FilterKey != "custom" && oldItemDef.FilterKey != "between") //只保存默认公式
                {
                    Provider.DefaultCondition = oldItemDef.CurrentCondition;
                    Provider.DefaultShowCondition = oldItemDef.CurrentShowCondition;
                }
                Provider.IsInitDefault = true;
            }

            /// <summary>
            /// 发送筛选条件设置的消息。
            /// </summary>
            /// <param name="filterCondition"></param>
            private void SendFilterMessage(string filterCondition, bool isShowAll)
            {
                // The message name is "DataInput_TempFilter". With isShowAll true and an empty
                // condition, it cancels all filtering.
                SendMessage(new DataInputFilterMSG("DataInput_TempFilter", filterCondition, isShowAll));
            }
            /// <summary>
            /// 发送排序条件设置的消息。
            /// </summary>
            /// <param name="sortExpr"></param>
            private void SendSortMessage(string sortExpr)
            {
                // Note the argument order: the expression comes first and the message name second,
                // unlike DataInputFilterMSG.
                SendMessage(new MsgSortItemSetted(sortExpr, "DataInput_SortItem"));
            }
            /// <summary>
            /// 检查公式语法正确性
            /// </summary>
            /// <param name="conditonArgs"></param>
            /// <returns></returns>
            private bool CheckCondition(string conditonArgs)
            {
                var formId = GetFormId();
                var pfsService = Domain.FindModel<IPFSServices>();
                // The checker is built for the PFS service's current working task and the active
                // form.
                IFormulaSyntaxChecker syntaxChecker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, pfsService.WorkingTask.ID, formId);
                string message;
                var result = syntaxChecker.CheckConditionSyntax(conditonArgs, out message);
                // The checker's message is discarded. The user gets a fixed alert, appended to
                // Domain.AfterScript so it runs on the client after the response.
                if (!result)
                {
                    Domain.AfterScript += "jAlert('请检查筛选条件表达式是否正确！', '系统提示', null);";
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 设置表行头值
            /// </summary>
            private void SetColumnFlag()
            {
                // ColumnFlag stays empty unless the link exists and its LinkExpression parses as
                // an integer field ID. For example, an expression of "15" for a field with
                // TableName T and Code C gives "T[C]". A non-numeric expression gives "".
                var columnFlag = string.Empty;
                if (Provider.DataLinkId > 0)
                {
                    var linkDef = _runTimeViewControl.QueryDataLinkDefine(Provider.DataLinkId);
                    if (linkDef != null)
                    {
                        int fieldDefId;
                        bool isInt = int.TryParse(linkDef.LinkExpression, out fieldDefId);
                        if (isInt)
                        {
                            var fieldDef = _runtimeController.QueryFieldDefine(fieldDefId);
                            columnFlag = fieldDef.TableName + "[" + fieldDef.Code + "]";
                        }
                    }
                }
                Provider.ColumnFlag = columnFlag;
            }

            /// <summary>
            /// 获取当前表单ID
            /// </summary>
            /// <returns></returns>
            private int GetFormId()
            {
                // Returns ActiveFormId when it is positive. A missing selector or a non-positive
                // ID leaves 0, and the method throws instead of returning it.
                var floadSelector = Domain.FindModel<IFormSelector>();
                var formId = 0;
                if (floadSelector != null && floadSelector.ActiveFormId > 0)
                {
                    formId = floadSelector.ActiveFormId;
                }
                if (formId == 0)
                {
                    throw new Exception("获取当前表单时出错！");
                }
                return formId;
            }
        }
    }
}
