/*
 * Configures a filter web form for one enumerated column in data input and handles the commands
 * that form sends back. On the first request, Page_Load passes the view, region and data-link ids
 * from the query string into the form's options. On the model's first load, SetColumnFlag,
 * SetEnumLevelInfo and SetDefaultSelected run in that order, because each reads provider values
 * the previous one wrote: the column flag, then the enum level list, then the default selections.
 * Command later turns submit, clear, plan and sort requests into temporary profiles saved through
 * DataInputFilterItemDefManager and into messages sent to other models, all keyed by the current
 * user, active form and region.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 数据录入插件：数据录入-枚举类型-筛选
    /// </summary>
    [UsingModels(typeof(FilterEnumTypeFormModel))]
    public class FilterEnumType : ModelUserControl
    {
        /// <summary>
        /// Assigned to the form's Domains on first load.
        /// </summary>
        private const string Domains = "['DataInput']";
        /// <summary>
        /// Option keys under which the query-string ids are added to the form options in Page_Load.
        /// </summary>
        private const string EntityViewIdConst = "EntityViewId";
        private const string CurRegionIdConst = "CurRegionId";

        private const string DataLinkIdConst = "DataLinkId";

        /// <summary>
        /// Application-relative path resolved to a URL on first load, exposed as protected for use
        /// outside this class.
        /// </summary>
        protected string BaseJsUrl;
        protected WebFormControl FilterEnumTypeFormId;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The form is configured only on the initial GET; postbacks keep whatever the form
            // already holds.
            if (!IsPostBack)
            {
                this.BaseJsUrl = this.ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter/");
                this.FilterEnumTypeFormId.Domains = Domains;
                FilterEnumTypeFormId.ModelName = "FilterEnumTypeFormModel";
                FilterEnumTypeFormId.ModelType = TypeUtil.GetTypeName(typeof(FilterEnumTypeFormModel));
                FilterEnumTypeFormId.ProviderType = TypeUtil.GetTypeName(typeof(IFilterEnumTypeFormProvider));
                FilterEnumTypeFormId.ClientModelDefine = "Client_FilterEnumTypeForm";

                // Each id is added only when its query parameter is present and non-empty, so an
                // absent parameter adds no option at all.
                if (!String.IsNullOrEmpty(Request.QueryString["entityViewId"]))
                {
                    FilterEnumTypeFormId.Options.Add(EntityViewIdConst, Request.QueryString["entityViewId"]);
                }
                if (!String.IsNullOrEmpty(Request.QueryString["curRegionId"]))
                {
                    FilterEnumTypeFormId.Options.Add(CurRegionIdConst, Request.QueryString["curRegionId"]);
                }
                if (!String.IsNullOrEmpty(Request.QueryString["dataLinkId"]))
                {
                    FilterEnumTypeFormId.Options.Add(DataLinkIdConst, Request.QueryString["dataLinkId"]);
                }
            }
        }

        /// <summary>
        /// Carries the form state shared between the page and FilterEnumTypeFormModel; the model
        /// reads the ids and writes every Default… and Is… value during its first load.
        /// </summary>
        public class FilterEnumTypeFormProvider : WebFromProvider, IFilterEnumTypeFormProvider
        {
            /// <summary>
            /// 视图Id
            /// </summary>
            public int EntityViewId
            {
                get;
                set;
            }

            /// <summary>
            /// 当前数据区域Id
            /// </summary>
            public int CurRegionId
            {
                get;
                set;
            }

            /// <summary>
            /// 关联表字段ID
            /// </summary>
            public int DataLinkId
            {
                get;
                set;
            }

            /// <summary>
            /// 字段标识
            /// </summary>
            public string ColumnFlag
            {
                get;
                set;
            }

            /// <summary>
            /// 筛选方案ID
            /// </summary>
            public string FilterPlanId
            {
                get;
                set;
            }

            /// <summary>
            /// 默认勾选的节点
            /// </summary>
            public HashSet<string> DefaultSelectedNodes
            {
                get;
                set;
            }

            /// <summary>
            /// 默认当前字段的级次
            /// </summary>
            public HashSet<string> DefaultSelectedLevel
            {
                get;
                set;
            }

            /// <summary>
            /// 默认是否只显示总计
            /// </summary>
            public bool DefaultOnlyShowTotal
            {
                get;
                set;
            }

            /// <summary>
            /// 重新加载树数据
            /// </summary>
            public bool IsReloadTreeNodes
            {
                get;
                set;
            }

            /// <summary>
            /// Enum level keys of the form "fieldId_levelId", built in SetEnumLevelInfo; field 12
            /// with levels 1 and 2 gives "12_1" and "12_2".
            /// </summary>
            public IList<string> EnumLevelList
            {
                get;
                set;
            }

            /// <summary>
            /// Set to true by SetDefaultSelected whenever it runs without throwing.
            /// </summary>
            public bool IsInitTreeSelectedNodes
            {
                get;
                set;
            }

            /// <summary>
            /// Set to true by SetEnumLevelInfo once region and field ids pass its first check, even
            /// when a later check then returns early.
            /// </summary>
            public bool IsInitSel
            {
                get;
                set;
            }

            /// <summary>
            /// The data region's entire semicolon-separated GatherFields string, not only this
            /// column's flag; submit refuses a level selection while it is empty.
            /// </summary>
            public string DefaultFloadTotalCode
            {
                get;
                set;
            }

            /// <summary>
            /// Comma-separated level list copied from the total-set profile; submit merges the new
            /// selection into it.
            /// </summary>
            public string DefaultFloadTotalGrade
            {
                get;
                set;
            }

        }

        [Model]
        public class FilterEnumTypeFormModel : WebForm<IFilterEnumTypeFormProvider>, ICommand
        {
            /// <summary>
            /// Both controllers are obtained once per model instance and reused by every method
            /// below.
            /// </summary>
            private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            private readonly IDataDefinitionsRuntimeController _runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();


            public FilterEnumTypeFormModel(string name, ScopeCode scopeCode) : base(name, scopeCode)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);
                if (!IsPostBack)
                {
                    // Defaults are computed only on the first load and only when a view id greater
                    // than zero was supplied.
                    if (Provider.EntityViewId > 0)
                    {
                        int fieldId;
                        SetColumnFlag(out fieldId);
                        SetEnumLevelInfo(fieldId);
                        SetDefaultSelected();
                        
                    }
                }
            }

            /// <summary>
            /// Builds the column flag "TableName[Code]" from the field the data link points to;
            /// table T and code C give "T[C]". fieldId starts at -1 and, if the link exists,
            /// receives whatever int.TryParse yields for LinkExpression, which is 0 when parsing
            /// fails.
            /// </summary>
            private void SetColumnFlag(out int fieldId)
            {
                string flag = String.Empty;
                fieldId = -1;
                if (Provider.DataLinkId > 0)
                {
                    DataLinkDefine dataLinkDef = _runTimeViewControl.QueryDataLinkDefine(Provider.DataLinkId);
                    if (dataLinkDef != null && int.TryParse(dataLinkDef.LinkExpression, out fieldId))
                    {
                        FieldDefine fieldDef = _runtimeController.QueryFieldDefine(fieldId);
                        flag = fieldDef.TableName + "[" + fieldDef.Code + "]";
                    }
                }
                // Always assigned, so the flag is an empty string when there is no data link or
                // the link cannot be resolved.
                Provider.ColumnFlag = flag;
            }

            /// <summary>
            /// Fills EnumLevelList and DefaultFloadTotalCode only when the column is one of the
            /// region's gather fields, the region's total codes are valid, and the column has enum
            /// levels; any failed check leaves both untouched.
            /// </summary>
            private void SetEnumLevelInfo(int fieldId)
            {
                if (Provider.CurRegionId <= 0 || fieldId < 0)
                {
                    return;
                }

                Provider.IsInitSel = true;
                var regionDef = this._runTimeViewControl.QueryDataRegionDefine(Provider.CurRegionId);
                if (regionDef == null || String.IsNullOrEmpty(regionDef.GatherFields))
                {
                    return;
                }

                if (string.IsNullOrEmpty(regionDef.GatherFields))
                {
                    return;
                }

                var pfsServer = this.Domain.FindModel<IPFSServices>();
                string ermsg;
                // The boolean result is not used; only a non-empty error message stops processing.
                EnumLevelProvider.IsDataRegTotalCodeLegal(pfsServer.WorkingTask.ID, regionDef, out ermsg);

                if (!string.IsNullOrEmpty(ermsg))
                {
                    return;
                }

                // GatherFields is split on ';' and must contain the column flag exactly, so
                // "T[A];T[B]" matches "T[B]" but not "t[b]".
                var totalFlags = regionDef.GatherFields.Split(new[] { ';' });
                if (!totalFlags.Contains(Provider.ColumnFlag))
                {
                    return;
                }

                IList<int> enumLevelIdList = EnumLevelProvider.GetEnumLevelFieldidsByField(Provider.ColumnFlag);
                if (enumLevelIdList == null || enumLevelIdList.Count < 1)
                {
                    return;
                }

                Provider.DefaultFloadTotalCode = regionDef.GatherFields;

                // Created only when absent; entries already in the list are kept and new ones are
                // appended.
                if (Provider.EnumLevelList == null)
                {
                    Provider.EnumLevelList = new List<string>();
                }

                foreach (int l in enumLevelIdList)
                {
                    // Each key joins the field id and a level id, so field 12 with levels 3 and 4
                    // appends "12_3" and "12_4".
                    Provider.EnumLevelList.Add(string.Concat(fieldId, "_", l));
                }

            }

            /// <summary>
            /// Dispatches on CommandName; every branch needs an active form, a region id and a
            /// data-link id, otherwise nothing happens. GetFormId throws rather than returning 0
            /// when no form is active.
            /// </summary>
            public override void Command()
            {
                int formId = GetFormId();
                if (formId <= 0 || Provider.CurRegionId <= 0 || Provider.DataLinkId <= 0)
                {
                    return;
                }
                // The manager scopes every saved or deleted temporary profile to this user, form
                // and region.
                DataInputFilterItemDefManager sortManager = new DataInputFilterItemDefManager(this.Context.GetRolContext().UserID, formId, Provider.CurRegionId, this.Domain);
                switch (Provider.CommandName)
                {
                    // Submit expects CommandArgs to be a JSON object; failing to save the filter
                    // aborts before any message is sent or panel hidden.
                    case "submit":
                        if (string.IsNullOrEmpty(Provider.CommandArgs))
                        {
                            return;
                        }

                        TotalSetDef totalSetDef;
                        bool isSelAllNodes;
                        bool isSuccess = SaveEnumTypeTempProfile(sortManager, out isSelAllNodes, out totalSetDef);
                        if (!isSuccess)
                        {
                            return;
                        }

                        // totalSetDef stays null when the arguments carry no SelectedLevel key, so
                        // no total message is sent. An empty grade sends a cancel message;
                        // otherwise the message carries the total codes, grade list and only-sum
                        // flag.
                        if (totalSetDef != null)
                        {
                            if (string.IsNullOrEmpty(totalSetDef.FloadGrade))
                            {
                                this.SendMessage(new DataInuptTotalMSG() { IsCancel = true });
                            }
                            else
                            {
                                this.SendMessage(new DataInuptTotalMSG(
                                                   totalSetDef.FloadTotalCode,
                                                   totalSetDef.FloadGrade,
                                                   totalSetDef.IsOnlySum)
                                 );
                            }
                        }

                        // The filter message carries the raw JSON arguments, with the show-all
                        // flag true when the user picked all nodes.
                        SendFilterMessage(Provider.CommandArgs, isSelAllNodes);
                        // Appended to the domain's after-script, so the filter and "more" panels
                        // are hidden once the response runs on the client.
                        this.Domain.AfterScript += "$('#dataFilterDiv').hide();$('#selMore').hide();";

                        break;
                    // Removes this data link's temporary filter item and broadcasts an empty
                    // condition with show-all set.
                    case "clearItem":
                        string dataLinkId = Convert.ToString(Provider.DataLinkId);
                        sortManager.DeleteFilterTempItemProfile(dataLinkId);
                        SendFilterMessage("", true);
                        break;
                    // Removes the temporary filter plan for the user, form and region, then
                    // broadcasts show-all with an empty condition.
                    case "clearPlan":
                        sortManager.DeleteFilterPlanTempProfile();
                        SendFilterMessage("", true);
                        break;
                    // Stores the chosen plan id as the temporary plan and sends it as the filter
                    // condition with show-all false.
                    case "setPlan":
                        sortManager.SaveFilterPlanTempProfile(Provider.FilterPlanId);
                        SendFilterMessage(Provider.FilterPlanId, false);
                        break;
                    // CommandArgs is taken as the sort expression for this data link; an empty
                    // argument leaves the sort unchanged and sends nothing.
                    case "sort":
                        if (!string.IsNullOrEmpty(Provider.CommandArgs))
                        {
                            SortItemDef sortItem = new SortItemDef(Provider.CommandArgs, Convert.ToString(Provider.DataLinkId));
                            sortManager.SaveSortTempItemProfile(sortItem);
                            SendSortMessage(Provider.CommandArgs);
                        }
                        break;
                }
            }



            /// <summary>
            /// Reads FilterExpr from the parsed arguments. A missing, null or empty value, or a
            /// condition that fails syntax checking, returns false. The literal "selAllNodes"
            /// returns true with the flag set and no item. Any other valid condition returns true
            /// with a new item bound to this data link.
            /// </summary>
            private bool HasFilterItemDef(Dictionary<string, object> commandArgs, ref bool isSellAllNodes, ref FilterItemDef filterItemDef)
            {
                object exprObj;
                if (!commandArgs.TryGetValue("FilterExpr", out exprObj))
                {
                    return false;
                }

                string filterExpr = String.Empty;
                if (exprObj != null)
                {
                    filterExpr = exprObj.ToString();
                }

                if (String.IsNullOrEmpty(filterExpr))
                {
                    return false;
                }

                if (filterExpr.Equals("selAllNodes"))
                {
                    isSellAllNodes = true;
                    return true;
                }

                if (!CheckCondition(filterExpr))
                {
                    return false;
                }

                filterItemDef = new FilterItemDef();
                filterItemDef.CurrentCondition = filterExpr;
                string dataLinkId = Convert.ToString(Provider.DataLinkId);
                filterItemDef.DataLinkId = dataLinkId;
                return true;
            }

            /// <summary>
            /// Returns false when the arguments deserialize to null, the filter expression is
            /// rejected, or levels were sent without a default total code. Otherwise it saves or
            /// clears the temporary filter item and, when SelectedLevel is present, builds
            /// totalSetDef.
            /// </summary>
            private bool SaveEnumTypeTempProfile(DataInputFilterItemDefManager filterManager, out bool isSelAllNodes, out TotalSetDef totalSetDef)
            {
                isSelAllNodes = false;
                totalSetDef = null;
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                // A JSON text of null yields a null dictionary; text that is not valid JSON makes
                // the serializer throw.
                Dictionary<string, object> commandArgsDic = jsSerializer.Deserialize<Dictionary<string, object>>(Provider.CommandArgs);
                if (commandArgsDic == null)
                {
                    return false;
                }

                FilterItemDef filterItemDef = null;
                bool isSuccess = HasFilterItemDef(commandArgsDic, ref isSelAllNodes, ref filterItemDef);
                if (!isSuccess)
                {
                    return false;
                }

                if (filterItemDef !=null)
                {
                    filterManager.SaveFilterTempItemProfile(filterItemDef);
                }

                // Choosing all nodes deletes any stored temporary item for this data link, so no
                // filter remains on the column.
                if (isSelAllNodes)
                {
                    filterManager.DeleteFilterTempItemProfile(Convert.ToString(Provider.DataLinkId));
                }
                
                object selLevelObj;
                // Without a SelectedLevel key the filter is saved but no total setting is
                // produced.
                if (!commandArgsDic.TryGetValue("SelectedLevel", out selLevelObj))
                {
                    return true;
                }

                // Levels cannot be applied without the gather-field list captured on first load.
                // Returning false here also stops the submit before the filter message is sent.
                if (String.IsNullOrEmpty(Provider.DefaultFloadTotalCode))
                {
                    return false;
                }

                string selectedLevel = String.Empty;
                if (selLevelObj != null)
                {
                    selectedLevel = selLevelObj.ToString();
                }

                totalSetDef = new TotalSetDef();
                totalSetDef.FloadTotalCode = Provider.DefaultFloadTotalCode;
                // Keeps levels of other fields from the previous grade list and replaces this
                // field's levels with the new selection. With old "5_1,12_1,12_2", EnumLevelList
                // "12_1","12_2" and selection "12_3", the result is "5_1,12_3". An empty selection
                // gives "5_1", and with no old levels left the grade is just the selection.
                if (!string.IsNullOrEmpty(Provider.DefaultFloadTotalGrade))
                {

                    var oldLevels = Provider.DefaultFloadTotalGrade.Split(new[] { ',' }).ToList();
                    foreach (var s in Provider.EnumLevelList)
                    {
                        if (oldLevels.Contains(s))
                        {
                            // List.Remove drops only the first match, so a level repeated in the
                            // old grade string keeps its later copies.
                            oldLevels.Remove(s);
                        }
                    }

                    if (oldLevels.Count == 0)
                    {
                        totalSetDef.FloadGrade = selectedLevel;
                    }
                    else
                    {
                        string levels = string.Join(",", oldLevels.ToArray());
                        if (!string.IsNullOrEmpty(selectedLevel))
                        {
                            totalSetDef.FloadGrade = string.Concat(levels, ",", selectedLevel);
                        }
                        else
                        {
                            totalSetDef.FloadGrade = levels;
                        }
                    }
                }
                else { totalSetDef.FloadGrade = selectedLevel; }
                
                

                object showTotalObj;
                // ShowTotal is read only when some grade remains; otherwise IsOnlySum keeps the
                // value TotalSetDef starts with. Convert.ToBoolean accepts a JSON boolean or a
                // "true"/"false" string.
                if (!String.IsNullOrEmpty(totalSetDef.FloadGrade) && commandArgsDic.TryGetValue("ShowTotal", out showTotalObj))
                {
                    if (showTotalObj != null)
                    {
                        totalSetDef.IsOnlySum = Convert.ToBoolean(showTotalObj);
                    }
                }

                return true;
            }

            /// <summary>
            /// All filter messages use the fixed key "DataInput_TempFilter".
            /// </summary>
            private void SendFilterMessage(string filterCondition, bool isShowAll)
            {
                DataInputFilterMSG msg = new DataInputFilterMSG("DataInput_TempFilter", filterCondition, isShowAll);
                this.SendMessage(msg);
            }

            /// <summary>
            /// Sort messages use the fixed key "DataInput_SortItem".
            /// </summary>
            private void SendSortMessage(string sortExpr)
            {
                this.SendMessage(new MsgSortItemSetted(sortExpr, "DataInput_SortItem"));
            }

            /// <summary>
            /// Never returns 0: it throws when no form selector model is found or its active form
            /// id is not positive.
            /// </summary>
            private int GetFormId()
            {
                IFormSelector activeForm = this.Domain.FindModel<IFormSelector>();
                int formId = 0;
                if (activeForm != null && activeForm.ActiveFormId > 0)
                {
                    formId = activeForm.ActiveFormId;
                }
                if (formId == 0)
                {
                    throw new Exception("获取当前表单时出错！");
                }

                return formId;
            }

            /// <summary>
            /// Preloads tree selections from the temporary filter item, then, when enum levels were
            /// found, the level and only-total defaults from the total profile.
            /// </summary>
            private void SetDefaultSelected()
            {
                int formId = GetFormId();
                // OnLoad checks only the view id, so a request with a view id but no positive
                // region id throws here.
                if (Provider.CurRegionId <= 0 || formId <= 0)
                {
                    throw new Exception("获取表中列信息时出错！");
                }

                int userId = this.Context.GetRolContext().UserID;
                DataInputFilterItemDefManager filterManager = new DataInputFilterItemDefManager(userId, formId, Provider.CurRegionId, this.Domain);
                FilterItemDef tempFilterItemDef;
                if (filterManager.HasFilterTempItemProfile(Convert.ToString(Provider.DataLinkId), out tempFilterItemDef))
                {
                    SetDefaultSelectedNodesByTempProfile(tempFilterItemDef);
                }

                Provider.IsInitTreeSelectedNodes = true;
                if (Provider.EnumLevelList != null && Provider.EnumLevelList.Count > 0)
                {
                    TotalSetDef totalSetDef = GetTotalSetDefByProfile(userId, formId);
                    SetDefaultSelectedNodesByProfile(totalSetDef);
                }
            }

            /// <summary>
            /// A stored user profile for this form and region wins; otherwise the region's default
            /// total settings are used.
            /// </summary>
            private TotalSetDef GetTotalSetDefByProfile(int userId, int formId)
            {
                TotalSetDef totalDef = TotalSetProfileProvider.QueryProfile(userId, formId, Provider.CurRegionId);
                if (totalDef != null)
                {
                    return totalDef;
                }

                var dataRegionDef = _runTimeViewControl.QueryDataRegionDefine(Provider.CurRegionId);
                TotalSetDef totalSetDef;
                DataInputCommon.GetRegDefaultTotalInfo(dataRegionDef, out totalSetDef);
                return totalSetDef;
            }

            /// <summary>
            /// Recovers selected node codes from a stored condition that starts with INLIST in any
            /// letter case. The text between the first comma and the last ')' is split on commas,
            /// and each piece keeps what lies between its first and last double quote, so
            /// INLIST(T[C],"01","02") yields 01 and 02. Other conditions leave DefaultSelectedNodes
            /// unchanged.
            /// </summary>
            private void SetDefaultSelectedNodesByTempProfile(FilterItemDef existItem)
            {
                if (existItem == null || string.IsNullOrEmpty(existItem.CurrentCondition))
                {
                    return;
                }

                if (existItem.CurrentCondition.Length < 6 || !existItem.CurrentCondition.Substring(0, 6).ToUpper().Equals("INLIST"))
                {
                    return;
                }

                int firstDotIndex = existItem.CurrentCondition.IndexOf(',');
                int lastBracketIndex = existItem.CurrentCondition.LastIndexOf(')');
                // A comma at or after the last ')', or neither character present, means the
                // condition cannot be split into codes.
                if (firstDotIndex >= lastBracketIndex)
                {
                    throw new Exception("筛选条件设置出错！");
                }
                string seletedStr = existItem.CurrentCondition.Substring(firstDotIndex + 1, lastBracketIndex - firstDotIndex - 1);
                string[] selectedArr = seletedStr.Split(new[] { ',' });
                HashSet<string> selectedNodes = new HashSet<string>();
                for (int i = 0; i < selectedArr.Length; i++)
                {
                    int firstQuoteIndex = selectedArr[i].IndexOf('"');
                    string code = selectedArr[i].Substring(firstQuoteIndex + 1, selectedArr[i].LastIndexOf('"') - firstQuoteIndex - 1);
                    selectedNodes.Add(code);
                }
                Provider.DefaultSelectedNodes = selectedNodes;
            }

            /// <summary>
            /// Applies only when the profile has both total codes and grades and the column flag is
            /// among the ';'-separated codes. Selected levels are the profile grades that also
            /// appear in EnumLevelList: grades "5_1,12_2" with list "12_1","12_2" select only
            /// "12_2".
            /// </summary>
            private void SetDefaultSelectedNodesByProfile(TotalSetDef totalSetDef)
            {
                if (totalSetDef == null || string.IsNullOrEmpty(totalSetDef.FloadTotalCode) || string.IsNullOrEmpty(totalSetDef.FloadGrade))
                {
                    return;
                }

                var totalCodes = totalSetDef.FloadTotalCode.Split(new[] { ';' }).ToList();
                if (!totalCodes.Contains(Provider.ColumnFlag))
                {
                    return;
                }
                
                // The full grade string is kept so submit can preserve levels that belong to other
                // fields.
                Provider.DefaultFloadTotalGrade = totalSetDef.FloadGrade;
                var totalLevels = totalSetDef.FloadGrade.Split(new[] { ',' }).ToList();
                var selectdTotalLevels = new HashSet<string>();
                foreach (var s in Provider.EnumLevelList)
                {
                    if (totalLevels.Contains(s))
                    {
                        selectdTotalLevels.Add(s);
                    }
                }
                Provider.DefaultSelectedLevel = selectdTotalLevels;
                Provider.DefaultOnlyShowTotal = totalSetDef.IsOnlySum;
            }

            /// <summary>
            /// Checks the condition's syntax against the working task and active form. On failure
            /// it queues a client alert and returns false, discarding the checker's error text.
            /// </summary>
            private bool CheckCondition(string conditonArgs)
            {
                int formId = GetFormId();
                var pfsServer = this.Domain.FindModel<IPFSServices>();
                var fsc = DefaultDataAccessProvider.NewFormulaSyntaxChecker(this.Context,
                    pfsServer.WorkingTask.ID, formId);

                String errorInfo;
                bool isLegal = fsc.CheckConditionSyntax(conditonArgs, out errorInfo);
                if (!isLegal)
                {
                    this.Domain.AfterScript += "jAlert('请检查筛选条件表达式是否正确！', '系统提示', null);";
                    return false;
                }
                return true;
            }
        }


        
        /// <summary>
        /// The attribute ties this interface to FilterEnumTypeFormProvider, and the form model is
        /// typed on it, so a member added here must also be implemented there.
        /// </summary>
        [ModelProvider(typeof(FilterEnumTypeFormProvider))]
        public interface IFilterEnumTypeFormProvider : IWebFormProvider
        {
            /// <summary>
            /// 视图Id
            /// </summary>
            int EntityViewId
            {
                get;
                set;
            }

            /// <summary>
            /// 当前数据区域Id
            /// </summary>
            int CurRegionId
            {
                get;
                set;
            }
            /// <summary>
            /// 关联表字段ID
            /// </summary>
            int DataLinkId
            {
                get;
                set;
            }

            /// <summary>
            /// 字段标识
            /// </summary>
            string ColumnFlag { get; set; }

            /// <summary>
            /// 筛选方案ID
            /// </summary>
            string FilterPlanId
            {
                get;
                set;
            }

            /// <summary>
            /// 默认勾选的节点
            /// </summary>
            HashSet<string> DefaultSelectedNodes
            {
                get;
                set;
            }

            /// <summary>
            /// 默认当前字段的级次
            /// </summary>
            HashSet<string> DefaultSelectedLevel
            {
                get;
                set;
            }

            /// <summary>
            /// 默认是否只显示总计
            /// </summary>
            bool DefaultOnlyShowTotal
            {
                get;
                set;
            }

            /// <summary>
            /// 重新加载树数据
            /// </summary>
            bool IsReloadTreeNodes
            {
                get;
                set;
            }

            /// <summary>
            /// These members mirror the provider properties of the same names, whose comments give
            /// their formats and when they are set.
            /// </summary>
            IList<string> EnumLevelList { get; set; }

            bool IsInitTreeSelectedNodes { get; set; }

            bool IsInitSel { get; set; }

            string DefaultFloadTotalCode { get; set; }

            string DefaultFloadTotalGrade { get; set; }
        }

    }
}
