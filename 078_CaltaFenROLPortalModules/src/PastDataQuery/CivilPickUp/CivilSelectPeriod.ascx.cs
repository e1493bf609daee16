/*
 * A dialog module that lets the user choose a source period, a data area and a subset of forms for
 * a civil pick-up, then broadcasts those choices as a PickUpItemMsg. Page_Load tells the
 * WebFormControl which model and provider types to bind and copies query-string values into its
 * Options. The model then builds HTML option lists for periods and data areas, works out the
 * candidate forms and sets the link text. After that it reacts to the Submit, SelectForms and
 * PeriodSelectChange commands. All state lives on the provider: FormIds is the candidate set, and
 * SelectedFormIds is the user's subset, where null means no explicit choice, so every candidate
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BasicBizServices.CivilConfig;
using CaltaFen.ROL.Definitions;
using System.Linq;
using CaltaFen.Library.Component.User;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Portal.Modules.Common.FormSelect;
using CaltaFen.ROL.UI.Common.FormSelect;
using com.miletra.authority.objectservice;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.CivilPickUp
{
    [UsingModels(typeof(CivilSelectPeriodModel))]
    public partial class CivilSelectPeriod : Module
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The type names are set on every request, postbacks included, so the control can
            // rebind the model and provider each time.
            CivilSelectPeriodID.ModelType = TypeUtil.GetTypeName(typeof(CivilSelectPeriodModel));
            CivilSelectPeriodID.ProviderType = TypeUtil.GetTypeName(typeof(ICivilSelectPeriodProvider));
            // The query string is only read on the first request; on postbacks these values are
            // not re-read here.
            if (!IsPostBack)
            {
                if (Request.QueryString["Domain"] != null)
                {
                    // The fallback name is used only when decoding returns null, and the outer
                    // check already excludes a missing key.
                    CivilSelectPeriodID.Domains = this.Server.UrlDecode(Request.QueryString["Domain"]) ?? "CivilPickUp";
                }
                if (!string.IsNullOrEmpty(Request.QueryString["TaskId"]))
                {
                    // The option keys use the same names as the provider's TaskId, CurPeriod and
                    // CurDataArea properties.
                    CivilSelectPeriodID.Options.Add("TaskId", Request.QueryString["TaskId"]);
                }
                if (!string.IsNullOrEmpty(Request.QueryString["CurPeriod"]))
                {
                    CivilSelectPeriodID.Options.Add("CurPeriod", Request.QueryString["CurPeriod"]);
                }
                // Unlike TaskId and CurPeriod, this check is only for null, so an empty data-area
                // code is still passed on.
                if (Request.QueryString["CurDataArea"] != null)
                {
                    CivilSelectPeriodID.Options.Add("CurDataArea", Request.QueryString["CurDataArea"]);
                }
            }
        }

        /// <summary>
        /// When the server sets a property marked ModelScriptSetter, the given script runs with
        /// that value. A property marked ModelScriptGetter reads its value from the client page.
        /// </summary>
        [ModelProvider(typeof(CivilSelectPeriodProvider))]
        public interface ICivilSelectPeriodProvider : IWebFormProvider
        {
            [ModelScriptSetter("this.SetIsCivilPickUp(value);")]
            bool IsCivilPickUp { get; set; }

            [ModelScriptSetter("this.SetPeriods(value);")]
            string PeriodList { get; set; }

            [ModelScriptSetter("this.SetDataAreas(value);")]
            string DataAreasList { get; set; }

            /// <summary>
            /// An empty dropdown value is turned into null, so the server sees null rather than an
            /// empty string.
            /// </summary>
            [ModelScriptGetter("return $('#CivilSelectPeriod_Periods').val()?$('#CivilSelectPeriod_Periods').val():null;")]
            string SelectedPeriod { get; set; }

            [ModelScriptGetter("return $('#CivilSelectPeriod_DataAreas').val()?$('#CivilSelectPeriod_DataAreas').val():null;")]
            string SelectedDataAreaCode { get; set; }

            /// <summary>
            /// These are string ids of the candidate forms. SelectedFormIds holds the chosen ints,
            /// and while it is null every candidate counts as selected.
            /// </summary>
            List<string> FormIds { get; set; }

            List<int> SelectedFormIds { get; set; }

            [ModelScriptSetter("this.SetSelectFormLink(value);")]
            string SelectFormLink { get; set; }

            int TaskId { get; set; }
            string CurPeriod { get; set; }

            string CurDataArea { get; set; }

            /// <summary>
            /// This property is write-only, and its script shows an alert only when the value is
            /// non-empty.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
            string AlertMessage { set; }
            //是否选中了替换重复数据选项
            bool IsReplaceData { get; }
        }

        /// <summary>
        /// A plain property holder behind the interface; here IsReplaceData also has a setter,
        /// while the interface only exposes a getter.
        /// </summary>
        public class CivilSelectPeriodProvider : WebFromProvider, ICivilSelectPeriodProvider
        {
            public bool IsCivilPickUp { get; set; }

            public string PeriodList { get; set; }

            public string DataAreasList { get; set; }

            public string SelectedPeriod { get; set; }

            public string SelectedDataAreaCode { get; set; }

            public List<string> FormIds { get; set; }

            public List<int> SelectedFormIds { get; set; }

            public string SelectFormLink { get; set; }

            public int TaskId { get; set; }

            public string CurPeriod { get; set; }

            public string CurDataArea { get; set; }

            public string AlertMessage { get; set; }

            public bool IsReplaceData { get; set; }
        }

        [ModelAttribute]
        public class CivilSelectPeriodModel : WebForm<ICivilSelectPeriodProvider>
        {
            /// <summary>
            /// 加载数据
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                // A negative task id sets the alert and returns before OnFormSelected is
                // registered and before any list is built.
                if (Provider.TaskId < 0)
                {
                    //出错，返回错误信息
                    Provider.AlertMessage = "获取任务ID失败，无法选择源时期。";
                    return;
                }

                // The handler is registered on every load, postbacks included, so a
                // FormSelectedMsg is always routed to OnFormSelected.
                Register<FormSelectedMsg>(OnFormSelected);
                if (!IsPostBack)
                {
                    try
                    {
                        TaskDefine taskDefine = EntityUtil.QueryTaskDefine(this.Context, Provider.TaskId);
                        // Data areas and periods are built first because GetPeriodList sets
                        // Provider.SelectedPeriod, which GetPickUpForms reads next.
                        GetDataAreas();
                        //获取数据时期
                        this.GetPeriodList(taskDefine);
                        CivilPickUpHelper civilPickUpHelper = new CivilPickUpHelper(Provider.TaskId);
                        // If the current period was not found in the period list, SelectedPeriod
                        // is still unset when this call is made.
                        IList<string> pickUpFormIds = civilPickUpHelper.GetPickUpForms(Provider.SelectedPeriod, Provider.CurPeriod, this.Context);
                        // The list returned by the helper is filled in place with every form of
                        // the task, so it must accept Add.
                        if (pickUpFormIds.Count == 0)
                        {
                            //如果设置中没有找到则默认为全表单
                            IRunTimeViewCtlWithAuthority runTimeCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                            IList<FormDefine> formDefines = runTimeCtl.GetAllFormByTask(Provider.TaskId);
                            foreach (FormDefine formDefine in formDefines)
                            {
                                pickUpFormIds.Add(formDefine.ID.ToString());
                            }
                        }
                        Provider.FormIds = new List<string>(pickUpFormIds);
                        // At first all candidates count as selected, so for 12 forms the link
                        // reads (12/12) and SelectedFormIds stays null.
                        Provider.SelectFormLink = string.Format("全部表单({0}/{0})", pickUpFormIds.Count);
                        var periodTableFilterHelper = new PeriodTableFilterHelper();
                        bool isPeriodFilter = periodTableFilterHelper.IsTaskFieldFilterEnable(taskDefine.ID);
                        var fieldFilterHelper = new CivilFieldFilterHelper();
                        // Either filter being enabled for the task is enough to mark this as a
                        // civil pick-up.
                        Provider.IsCivilPickUp = isPeriodFilter || fieldFilterHelper.IsTaskFieldFilterEnable(taskDefine.ID);
                    }
                    catch (Exception ex)
                    {
                        // Any failure during loading is shown to the user, and the finally block
                        // still closes the wait window.
                        Provider.AlertMessage = "加载数据失败：" + ex.Message;
                    }
                    finally
                    {
                        //关闭请等待的状态。。。
                        Domain.AfterScript += "$.m('CivilSelectPeriodModel').onCloseWaitWindow();";
                    }
                }
            }

            private void OnFormSelected(object sender, FormSelectedMsg msg)
            {
                // A null or empty message gives an empty list rather than null, which means zero
                // forms chosen; Submit then rejects it.
                if (msg.FormIds == null || msg.FormIds.Count == 0)
                {
                    Provider.SelectedFormIds = new List<int>();
                }
                else
                {
                    Provider.SelectedFormIds = new List<int>(msg.FormIds);
                }
                RefreshSelectFormLink();
            }

            #region 业务方法
            /// <summary>
            /// The link text is chosen by count only. With 10 candidates, 3 selected gives (3/10),
            /// 0 selected gives (0/10), and null or 10 selected gives (10/10). FormIds must be set
            /// before this runs.
            /// </summary>
            private void RefreshSelectFormLink()
            {
                int selectedFormsCount = Provider.SelectedFormIds == null ? 0 : Provider.SelectedFormIds.Count;
                if (Provider.SelectedFormIds != null && selectedFormsCount != Provider.FormIds.Count)
                {
                    Provider.SelectFormLink = string.Format("部分表单({0}/{1})", selectedFormsCount, Provider.FormIds.Count);
                }
                else
                {
                    Provider.SelectFormLink = string.Format("全部表单({0}/{0})", Provider.FormIds.Count);
                }
            }

            /// <summary>
            /// 获取历史时期下拉列表数据
            /// </summary>
            private void GetPeriodList(TaskDefine taskDefine)
            {
                // Each master entity goes to the period slot or the task-log slot depending on
                // IsPeriodEntity, and the loop stops once both are filled.
                EntityViewDefine taskLogDef = null, peridoDef = null;
                //查找时期和任务日志的实体定义,通过视图组件定义
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
                foreach (int entID in taskDefine.MasterEntitiesID)
                {
                    EntityViewDefine entityView = EntityUtil.GetEntityViewDefine(entID);
                    if (!simpleAccess.IsPeriodEntity(entityView.TableID))
                        taskLogDef = entityView;
                    else
                        peridoDef = entityView;
                    if (taskLogDef != null && peridoDef != null) break;
                }
                // Period rows are read as of now and restricted to the current data area.
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, peridoDef, DateTime.Now);
                query.DataAreaCode = Provider.CurDataArea;
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    string currPeriod = DataInputCommon.GetPerPeriod(taskDefine.ID, this.Context, Provider.CurPeriod);
                    // The value from GetPerPeriod is preferred for preselection, and CurPeriod is
                    // used when it comes back empty.
                    currPeriod = string.IsNullOrEmpty(currPeriod) ? Provider.CurPeriod : currPeriod;

                    ICollection<IDataRow> allPeriods = table.GetAllRows();
                    if (allPeriods.Count == 0)
                    {
                        // With no period rows, PeriodList and SelectedPeriod are left as they
                        // were.
                        return;
                    }
                    // Keys are compared as strings, both bounds are inclusive, and the newest
                    // period comes first. With FromPeriod "2020" and ToPeriod "2023", the key
                    // "2024" is dropped.
                    var data = allPeriods.Where(c => c.EntityKeyData.CompareTo(taskDefine.ToPeriod) <= 0 && c.EntityKeyData.CompareTo(taskDefine.FromPeriod) >= 0)
                        .OrderByDescending(c => c.EntityKeyData);

                    StringBuilder strBuider = new StringBuilder();
                    foreach (IDataRow row in data)
                    {
                        // Only the row equal to currPeriod is marked selected and stored as
                        // SelectedPeriod. If none matches, SelectedPeriod stays unset and the
                        // browser shows the first, newest option.
                        if (!string.IsNullOrEmpty(currPeriod) && currPeriod.Equals(row.EntityKeyData))
                        {
                            strBuider.Append("<option selected='selected' value='" + row.EntityKeyData + "'>" + row.Title + "</option>");
                            Provider.SelectedPeriod = row.EntityKeyData;
                        }
                        else
                        {
                            strBuider.Append(string.Format("<option value='{0}'>{1}</option>", row.EntityKeyData, row.Title));
                        }
                    }
                    Provider.PeriodList = strBuider.ToString();
                }
            }

            private void GetDataAreas()
            {
                IRunTimDataAreaCtrlWithAuth runTimeCtl = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(Context);
                // The area list is read with data-area authority turned on.
                runTimeCtl.Authority = AuthorityOptions.EnableDataAreaAuthority;
                List<DataAreaDefine> dataAreaDefines = runTimeCtl.GetAllActiveDataAreas();
                StringBuilder strBuider = new StringBuilder();
                foreach (DataAreaDefine dataAreaDefine in dataAreaDefines)
                {
                    // An area with no title is shown under a default name.
                    string title = string.IsNullOrEmpty(dataAreaDefine.Title) ? "默认数据分区" : dataAreaDefine.Title;
                    // The area whose code equals CurDataArea is preselected; codes and titles are
                    // HTML-encoded before being written into the markup.
                    if (dataAreaDefine.Code.Equals(Provider.CurDataArea))
                    {
                        strBuider.Append("<option selected='selected' value='" + HttpUtility.HtmlAttributeEncode(dataAreaDefine.Code) + "'>" + HttpUtility.HtmlEncode(title) + "</option>");
                    }
                    else
                    {
                        strBuider.Append("<option value='" + HttpUtility.HtmlAttributeEncode(dataAreaDefine.Code) + "'>" + HttpUtility.HtmlEncode(title) + "</option>");
                    }
                }
                Provider.DataAreasList = strBuider.ToString();
            }
            #endregion

            /// <summary>
            /// 处理命令
            /// </summary>
            public override void Command()
            {
                // The command name comes from the client, and unknown names fall through without
                // any action.
                switch (Provider.CommandName)
                {
                    case "Submit":
                        if (string.IsNullOrEmpty(Provider.SelectedPeriod))
                        {
                            Provider.AlertMessage = "请选择数据提取的源时期。";
                            Domain.AfterScript += "$.m('CivilSelectPeriodModel').onCloseWaitWindow();";
                            return;
                        }
                        // A null selection passes, because it means all forms, but an explicit
                        // empty list is rejected.
                        if (Provider.SelectedFormIds != null && Provider.SelectedFormIds.Count <= 0)
                        {
                            Provider.AlertMessage = "数据提取至少需要选择一个表单。";
                            Domain.AfterScript += "$.m('CivilSelectPeriodModel').onCloseWaitWindow();";
                            return;
                        }
                        CivilPickUpHelper civilPickUpHelper = new CivilPickUpHelper(Provider.TaskId);
                        Dictionary<string, Dictionary<string, string>> fmlItems;
                        // GetSetFields returns the set field definitions and also fills the
                        // formula items through the out parameter.
                        var setFields = civilPickUpHelper.GetSetFields(Context, out fmlItems);
                        IList<string> formIds = new List<string>();
                        if (Provider.SelectedFormIds != null)
                        {
                            foreach (var formId in Provider.SelectedFormIds)
                            {
                                formIds.Add(formId.ToString());
                            }
                        }
                        //不缓存此状态，因为界面的选择是动态的
                        SendMessage(new PickUpItemMsg(Provider.SelectedPeriod, Provider.SelectedDataAreaCode ?? Provider.CurDataArea, Provider.SelectedFormIds == null ? Provider.FormIds : formIds, setFields, fmlItems, Provider.IsReplaceData, Provider.IsCivilPickUp));
                        // The wait window is closed first, and then the dialog itself is closed.
                        Domain.AfterScript += "$.m('CivilSelectPeriodModel').onCloseWaitWindow();";
                        Domain.AfterScript += "$.ui.window.close('CivilSelectPeriod');";
                        break;
                    case "SelectForms":
                        SelectForms();//选择表单
                        break;
                    case "PeriodSelectChange":
                        PeriodSelectChange();
                        break;
                }
            }

            /// <summary>
            /// Works out the candidate forms for the newly chosen period the same way OnLoad does,
            /// then keeps only those chosen forms that are still candidates.
            /// </summary>
            private void PeriodSelectChange()
            {
                CivilPickUpHelper civilPickUpHelper = new CivilPickUpHelper(Provider.TaskId);
                IList<string> pickUpFormIds = civilPickUpHelper.GetPickUpForms(Provider.SelectedPeriod, Provider.CurPeriod, this.Context);
                if (pickUpFormIds.Count == 0)
                {
                    //如果设置中没有找到则默认为全表单
                    IRunTimeViewCtlWithAuthority runTimeCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    IList<FormDefine> formDefines = runTimeCtl.GetAllFormByTask(Provider.TaskId);
                    foreach (FormDefine formDefine in formDefines)
                    {
                        pickUpFormIds.Add(formDefine.ID.ToString());
                    }
                }
                Provider.FormIds = new List<string>(pickUpFormIds);
                List<int> formIdList = new List<int>();
                foreach (string formId in Provider.FormIds)
                {
                    // Form ids must be numeric, otherwise Convert.ToInt32 throws.
                    formIdList.Add(Convert.ToInt32(formId));
                }
                //当时期的选择发生改变时，清楚已选择的表单。
                //有可能导致已经选中的表单不存在与范围中
                int count;
                int formId1;
                if (Provider.SelectedFormIds != null)
                {
                    // The loop walks backwards so RemoveAt does not shift indexes still to be
                    // visited. For example, chosen [3,5,8] against candidates [3,8] leaves [3,8],
                    // and the link then reads (2/N).
                    for (count = Provider.SelectedFormIds.Count - 1; count >= 0; count--)
                    {
                        formId1 = Provider.SelectedFormIds[count];
                        if (!formIdList.Contains(formId1))
                        {
                            Provider.SelectedFormIds.RemoveAt(count);
                        }
                    }
                }
                RefreshSelectFormLink();
            }

            /// <summary>
            /// Opens a 400x400 form-picker window over the current candidates. The user's choice is
            /// handled by OnFormSelected through the FormSelectedMsg registered in OnLoad.
            /// </summary>
            private void SelectForms()
            {
                List<int> formIds = new List<int>();
                foreach (string formId in Provider.FormIds)
                {
                    formIds.Add(Convert.ToInt32(formId));
                }
                // When no explicit choice exists yet, every candidate is passed as already
                // checked.
                string renderUrl = CaltaFen.ROL.UI.Common.FormSelect.FormSearchForm.FormTreeWithSearchService.GetFormSelectMultiTreeWithUrl(Domain.Id, "CivilSelectPeriod", null, formIds, Provider.SelectedFormIds ?? new List<int>(formIds), true);
                WebWindowDefine wd = new WebWindowDefine("选择表单", this.ResolveControlUrl(renderUrl), true);
                wd.Name = "CivilSelectForms";
                wd.Width = 400;
                wd.Height = 400;
                wd.Buttons = "close";
                SendMessage(new MSGWindowOpen(wd));
            }
        }
    }

    /// <summary>
    /// Carries the choices made on Submit to the receiving module. SourcePeriod, FormIds,
    /// SetFieldDefines and FmlItems are fixed after construction, while the data area and the two
    /// flags can still be changed.
    /// </summary>
    public class PickUpItemMsg
    {
        public string SourcePeriod { get; private set; }

        public string SourceDataArea { get; set; }

        public IList<string> FormIds { get; private set; }

        public IList<FieldDefine> SetFieldDefines { get; private set; }

        public Dictionary<string, Dictionary<string, string>> FmlItems { get; private set; }

        public bool IsReplaceData { get; set; }

        public bool IsCivilPickUp { get; set; }

        public PickUpItemMsg(string sourcePeriod, string sourceDataArea, IList<string> formIds, IList<FieldDefine> setFields, Dictionary<string, Dictionary<string, string>> fmlItems, bool isReplaceData, bool isCivilPickUp)
        {
            SourcePeriod = sourcePeriod;
            SourceDataArea = sourceDataArea;
            FormIds = formIds;
            SetFieldDefines = setFields;
            FmlItems = fmlItems;
            IsReplaceData = isReplaceData;
            IsCivilPickUp = isCivilPickUp;
        }
    }
}
