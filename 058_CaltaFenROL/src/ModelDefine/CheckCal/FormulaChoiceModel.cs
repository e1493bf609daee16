/*
 * Provides the models of a form picker used for checks and printing. FormChooseBase registers
 * handlers for tree selection, result requests, form-data init and user-defined amount units. It
 * turns form definitions into option HTML for a whole task, for one tree group, or for given form
 * ids. FormChooseTree sends the chosen tree item as a MsgFormTreeSelect, the message
 * FormChooseBase handles in onFormTreeSelect. FormChooseFormForPrint adds an amount-unit drop-down
 * whose chosen unit profile is kept in session, and its result also carries the print-empty-form
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.DataAccess;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.AmountConvert;
using CaltaFen.ROL.SystemOption;
using System.Collections;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// Carries the option HTML, the tree tag, the selected ids and titles, the preset ids and the
    /// show/hide flag for scheme choice between the page and the model.
    /// </summary>
    public class FormChooseFormProvider : WebFromProvider, IFormChooseFormProvider
    {
        public string AddSelectItems { get; set; }
        public string CloseTree { get; set; }
        public string[] ResultId { get; set; }
        public string[] ResultFormTitles { get; set; }
        public string SetResultFormIds { get; set; }
        public string ShowOrHideSchemeChoose { get; set; }
    }

    /// <summary>
    /// 空表打印时，使用的表选中的WebForm
    /// </summary>
    public class FormChooseNullPrintProvider : FormChooseFormProvider, IFormChooseFormNullPrintProvider
    {
        public bool IsPrintNullForm { get; set; }
        /// <summary>
        /// 金额单位的HTML代码
        /// </summary>
        public string AmountUnitHtml { get; set; }
        /// <summary>
        /// 金额单位
        /// </summary>
        public string AmountUnit { get; set; }
    }

    /// <summary>
    /// T picks the provider interface, so the print variant reaches its extra members while sharing
    /// all of the list-building code.
    /// </summary>
    [Model]
    public class FormChooseBase<T> : WebForm<T> where T : class, IFormChooseFormProvider
    {
        public FormChooseBase(string name, Model.ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
            base.Register<MsgFormTreeSelect>(onFormTreeSelect);
            base.Register<MsgGetResultRequest>(onGetResult);
            base.Register<MsgInitFormData>(onInitFormData);
            base.Register<MsgSetUserDefineAmoutUnit>(OnSetAmount);
            // OnInitForPrint runs only on the first request, and subclasses override it to set up
            // their own fields.
            if (!IsPostBack)
            {
                OnInitForPrint();
            }
        }

        protected virtual void OnInitForPrint()
        {
            // The scheme choice is shown only when TaskIdForFRS is present and non-empty as a
            // string. Command later puts that same value into the window URL.
            if (Domain.UserState.ContainsKey("TaskIdForFRS")
                 && Domain.UserState["TaskIdForFRS"] != null
                 && !string.IsNullOrEmpty(Domain.UserState["TaskIdForFRS"].ToString()))
            {
                Provider.ShowOrHideSchemeChoose = "show";
            }
            else
            {
                Provider.ShowOrHideSchemeChoose = "hide";
            }
        }

        /// <summary>
        /// Empty by default; only the print variant reacts to user-defined amount units.
        /// </summary>
        protected virtual void OnSetAmount(object sender, MsgSetUserDefineAmoutUnit msg)
        { }

        protected void onInitFormData(object sender, MsgInitFormData msg)
        {
            if (msg.Info is StepInfo)
            {
                StepInfo info = msg.Info as StepInfo;

                if (info == null)
                {
                    throw new ApplicationException("步骤信息为空");
                }
                Dictionary<string, object> _selectedTask = (Dictionary<string, object>)info._info;

                if (_selectedTask == null)
                {
                    throw new ApplicationException("任务选择为空");
                }

                int taskId = Convert.ToInt32(_selectedTask["TaskId"]);
                // Example: a TaskId of 12 in the step payload lists every batch form of task 12
                // that the current domain may see, one option per form.
                IList<FormDefine> formDefinies = GetFormDefinesByDomain(Domain.Id, taskId);

                StringBuilder optionBuilder = new StringBuilder();
                foreach (FormDefine formDefine in formDefinies)
                {
                    GetOptionHtml(formDefine, optionBuilder);
                }

                Provider.AddSelectItems = optionBuilder.ToString();
            }
            else if (msg.Info is List<int>)
            {
                // Ids with no visible definition are skipped. If none remain, SetResultFormIds
                // keeps its old value.
                List<int> formIds = msg.Info as List<int>;
                StringBuilder optionBuilder = new StringBuilder();
                foreach (int id in formIds)
                {
                    FormDefine define = DataCheckRunTimeAuthority.QueryFormDefineById(id, Context, Domain.Id);

                    if (define != null)
                    {
                        GetOptionHtml(define, optionBuilder);
                    }
                }
                if (optionBuilder.Length > 0)
                {
                    Provider.SetResultFormIds = optionBuilder.ToString();
                }
            }
        }

        public IList<FormDefine> GetFormDefinesByDomain(string domainId, int taskId)
        {
            return DataCheckRunTimeAuthority.GetAllBatchFormDefines(taskId, Context, domainId);
        }

        /// <summary>
        /// 得到选择结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected virtual void onGetResult(object sender, MsgGetResultRequest msg)
        {
            if (msg.ModelName == Name)
            {
                SendMessage(new MsgGetResult(Provider.ResultId, Name));
            }
        }

        protected void onFormTreeSelect(object sender, MsgFormTreeSelect msg)
        {
            int formGroupId = Convert.ToInt32(msg.SelectKey.Key);

            IList<FormDefine> formDefines;
            // A negative group key stands for the whole task, whose id is read from
            // FormDataSetTaskIdInCheck in user state. Zero or above is taken as a group id.
            if (formGroupId < 0)
            {
                int _TaskId = Convert.ToInt32(Domain.UserState["FormDataSetTaskIdInCheck"]);
                formDefines = DataCheckRunTimeAuthority.GetAllBatchFormDefines(_TaskId, Context, Domain.Id);
            }
            else
            {
                formDefines = DataCheckRunTimeAuthority.GetAllFormDefinesInGroup(formGroupId, Context, Domain.Id);
            }

            // A node without forms is an error rather than an empty list, and the message includes
            // the node tag.
            if (formDefines == null || formDefines.Count == 0)
            {
                throw new ApplicationException("表单树选择的节点下没有任何表单！节点信息为：" + msg.SelectKey.Tag);
            }

            StringBuilder optionBuilder = new StringBuilder();
            foreach (FormDefine formDefine in formDefines)
            {
                GetOptionHtml(formDefine, optionBuilder);
            }

            Provider.AddSelectItems = optionBuilder.ToString();
            Provider.CloseTree = Convert.ToString(msg.SelectKey.Tag);
        }

        private void GetOptionHtml(FormDefine formDefine, StringBuilder sb)
        {
            // The tag packs four fields separated by semicolons: Title;Code;SerialNumber;SubTitle.
            // Example: title A, code B1, serial 3 and subtitle x give tag='A;B1;3;x'.
            sb.Append("<option value='").Append(formDefine.ID).Append("' ");
            sb.Append(" title='").Append(formDefine.Title).Append("' ");
            sb.Append("tag='").Append(formDefine.Title).Append(";").Append(formDefine.Code).Append(";");
            sb.Append(formDefine.SerialNumber).Append(";").Append(formDefine.SubTitle).Append("' ");
            sb.Append(">").Append(formDefine.Title).Append("</option>");
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                // SelectScheme opens a 720 by 500 floating-region scheme window whose URL carries
                // the domain id and TaskIdForFRS. Any other command name is ignored.
                case "SelectScheme":
                    WebWindowDefine window = new WebWindowDefine()
                    {
                        Name = "FloatRegionSetting",
                        Title = "浮动区域方案",
                        Width = 720,
                        Height = 500,
                        Url = ResolveControlUrl(String.Format("~/Modules/Common/FloatRegionSetting/FloatRegionSchemeSetting.ascx?Domain={0}&taskid={1}"
                                     , Domain.Id, Domain.UserState["TaskIdForFRS"])),
                        Buttons = "close"
                    };

                    this.SendMessage(new MSGWindowOpen(window));
                    break;
                default:
                    break;
            }
        }

    }

    [Model]
    public class FormChooseFormForPrint : FormChooseBase<IFormChooseFormNullPrintProvider>
    {
        public FormChooseFormForPrint(string name, Model.ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// Alongside the selected ids, the result carries IsPrintNullForm so the receiver can tell
        /// whether empty forms are to be printed.
        /// </summary>
        protected override void onGetResult(object sender, MsgGetResultRequest msg)
        {
            if (msg.ModelName == Name)
            {
                SendMessage(new MsgGetResult(Provider.ResultId, Provider.IsPrintNullForm, Name));
            }
        }
        /// <summary>
        /// This replaces the base setup, so ShowOrHideSchemeChoose is never set in this variant.
        /// Instead, the session unit is cleared and the unit list is built from no profile, with
        /// the default unit selected.
        /// </summary>
        protected override void OnInitForPrint()
        {
            //上来就清除session中的值，因为存在取消的操作，
            ClearAmountUnit();
            IList<AmountUnitDefine> amounitUnitDefines = AmountUnitManager.BuildAmountUnitList(null);
            StringBuilder AmountSb = AmountUnitManager.LoadAmountUnit(amounitUnitDefines, AmountUnitManager.GetDefaultAmountUnit().Code);
            Provider.AmountUnitHtml = AmountSb.ToString();
        }

        public void ChangeAmountUnit()
        {
            // Choosing the user-defined unit only opens the setup window, leaving the list and
            // session as they are. OnSetAmount updates them when a MsgSetUserDefineAmoutUnit
            // arrives.
            string promptValue = Provider.AmountUnit;
            //如果是自定义的金额单位，弹出设置页面
            if (promptValue == AmountUnitManager.GetUserDefineAmountUnit().Code)
            {
                WebWindowDefine window = AmountUnitManager.GetAmountUnitSettedWindow(Domain.Id);
                SendMessage(new MSGWindowOpen(window));
            }
            else
            {
                // For any other unit, its profile is looked up, the list is rebuilt with that unit
                // selected, and the profile is saved to session.
                MeasureConvertProfileDefine md = AmountUnitManager.GetAmountUnitProfile(
                   AmountUnitManager.GetAmountUnitDefineWithPrefix(Provider.AmountUnit, Context), Context);
                IList<AmountUnitDefine> amounitUnitDefines = AmountUnitManager.BuildAmountUnitList(md);
                StringBuilder AmountSb = AmountUnitManager.LoadAmountUnit(amounitUnitDefines, promptValue);
                Provider.AmountUnitHtml = AmountSb.ToString();
                SaveAmountUnit(md);
            }
        }

        protected override void OnSetAmount(object sender, MsgSetUserDefineAmoutUnit msg)
        {
            MeasureConvertProfileDefine AmountUserDefine = msg.AmountUserDefine;
            IList<AmountUnitDefine> amounitUnitDefines = AmountUnitManager.BuildAmountUnitList(AmountUserDefine);
            string UserDefineAmountUnit = AmountUnitManager.GetUserDefineAmountUnit().Code;
            // A null define keeps the currently chosen unit selected; otherwise the option keyed
            // UnitCode plus the user-defined code is selected. Either way the define is saved, so
            // a null clears the session entry.
            StringBuilder AmountSb = AmountUnitManager.LoadAmountUnit(amounitUnitDefines, (AmountUserDefine == null ? Provider.AmountUnit : "UnitCode" + UserDefineAmountUnit)); //取消时的情况
            Provider.AmountUnitHtml = AmountSb.ToString();
            SaveAmountUnit(AmountUserDefine);
        }
        //用于在批量打印中，将选择的金额单位暂时存在session
        private const string AmountUnitInBatchPrint = "AmountUnitInBatchPrint";

        /// <summary>
        /// ClearAmountUnit, SaveAmountUnit and GetAmountUnit share one session key, so a stored
        /// profile lasts across requests of the same session until it is cleared or replaced.
        /// </summary>
        public void ClearAmountUnit()
        {
            HttpContext.Current.Session[AmountUnitInBatchPrint] = null;
        }
        private static void SaveAmountUnit(MeasureConvertProfileDefine amountUserDefine)
        {
            HttpContext.Current.Session[AmountUnitInBatchPrint] = amountUserDefine;
        }
        /// <summary>
        /// Returns null when nothing is stored; a stored object of another type makes the cast
        /// throw.
        /// </summary>
        public MeasureConvertProfileDefine GetAmountUnit()
        {
            object userDefine = HttpContext.Current.Session[AmountUnitInBatchPrint];
            if (userDefine == null)
            {
                return null;
            }
            else
            {
                return (MeasureConvertProfileDefine)userDefine;
            }
        }

    }
    /// <summary>
    /// Uses the base behaviour unchanged, with the plain provider interface.
    /// </summary>
    [Model]
    public class FormChooseForm : FormChooseBase<IFormChooseFormProvider>
    {
        public FormChooseForm(string name, Model.ScopeCode scope) : base(name, scope) { }
    }

    /// <summary>
    /// OnLoad registers nothing here. Select is the only behaviour, forwarding the selected tree
    /// item as a MsgFormTreeSelect.
    /// </summary>
    [Model]
    public class FormChooseTree : TreeModel, CaltaFen.ROL.UI.Controls.Actions.ISelect
    {
        public override void OnLoad(HttpContext context)
        { }

        public void Select()
        {
            this.SendMessage(new MsgFormTreeSelect((TreeItem)this.Provider.SelectedItem));
        }
    }
}
