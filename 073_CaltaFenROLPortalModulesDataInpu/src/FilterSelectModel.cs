/*
 * Drives the data-input filter dialog. It lists the user's saved filter expressions, opens the
 * formula builder and the expression manager in windows, and applies or clears the filter by
 * sending a FilterSelectMSG. Saved expressions live in the "DataInputFilter" user formula store
 * under key "0". The current expression for each user, form and registration is kept through
 * FilterSetProfileProvider. The form id comes from IFormSelector, the registration id from the
 * CurReg entry of the IPFSServices user data, and the task id from its working task. OnInit
 * subscribes to builder results, list changes and list selections; OnLoad fills the list on the
 * first request.
 */
using System;
using System.Linq;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.DataInput.Data;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.Nep;
using System.Web;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.FormulaBuild.Provider;
using CaltaFen.ROL.FormulaBuild.Utils;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using System.Web.UI;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{    
    [Model]
    public class FilterSelectModel : WebForm<IFilterSelectProvider>, IFilterSelectModel
    {
        /// <summary>
        /// This tag is put on formula builder requests made here. OnGetFormulas ignores results
        /// that carry any other tag.
        /// </summary>
        public const string DataInputIdentify = "DataInput_filter";

        public FilterSelectModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            // Only the first request copies FloadCode and fills the list; postbacks leave both as
            // they are.
            if (!IsPostBack)
            {
                IPFSServices ipfsServices = Domain.FindModel<IPFSServices>();
                if (ipfsServices.UserData["FloadCode"] != null)
                {
                    Provider.FloadCode = ipfsServices.UserData["FloadCode"].ToString();
                }
                else
                {
                    Provider.FloadCode = "";
                }
                // Passing null makes the list read its items from the store.
                ReloadUserFormulaList(null);
            }
        }

        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            Register<MsgFormulaResultReturn>(OnGetFormulas);
            Register<MSGUserFormulaChanged>(OnUserFormulasChanged);
            Register<MSGUserFormulaSelect>(OnUserFormulasSelect);
        }

        void OnGetFormulas(object sender, MsgFormulaResultReturn msg)
        {
            if (msg.FormulaAccessList.IdentifyFlag != DataInputIdentify)
            {
                return;
            }
            //填写过滤条件后会返回这个
            string formula = msg.FormulaAccessList.FormulaList[0].FormulaExpr;

            // Only the first expression of the result is used. An empty one still replaces
            // FormulaStr but is not added to the saved list.
            Provider.FormulaStr = formula;
            if (!String.IsNullOrEmpty(formula))
            {
                // A non-empty result is appended to the store under key "0" as an unnamed item.
                UserFormulaManagerFactory.CreateInstance("DataInputFilter", Domain).AppendUserFormula(Context, "0", new UserFormulaItem[] { new UserFormulaItem("", formula) });
            }
        }

        protected void OnUserFormulasChanged(object sender, MSGUserFormulaChanged msg)
        {
            // Items carried by the message are shown directly; a null array makes the list read
            // the store again.
            ReloadUserFormulaList(msg.UserFormulaItems);
        }

        private void ReloadUserFormulaList(UserFormulaItem[] userFormulaItems)
        {

            //---获取报表ID
            int reportId = 0;
            IPFSServices ipfsServices = Domain.FindModel<IPFSServices>();
            if (ipfsServices != null && ipfsServices.WorkingTask != null
                && ipfsServices.WorkingTask.ID > 0)
            {
                reportId = ipfsServices.WorkingTask.ID;
            }
            // Without a form selector, the form id stays 0, and the profile lookup below uses form
            // 0.
            IFormSelector formSelector = Domain.FindModel<IFormSelector>();
            int formId = 0;
            if (formSelector != null)
            {
                formId = formSelector.ActiveFormId;
            }
            int regId = GetCurRegID();

            List<WebListItem> list = new List<WebListItem>();
            // The fixed first row keyed "A" comes before the saved expressions, which take
            // zero-based keys. Two saved items give A, 0, 1, matching the index used by
            // OnUserFormulasSelect.
            list.Add(new WebListItem("A", "******(筛选条件表达式管理器)"));
            if (userFormulaItems == null)
            {
                userFormulaItems = UserFormulaManagerFactory.CreateInstance("DataInputFilter", Domain).GetUserFormulaArray(Context, "0");
            }
            for (int i = 0; i < userFormulaItems.Length; i++)
            {
                UserFormulaItem userFormulaItem = userFormulaItems[i];
                // Each row is shown as "name(formula)" and carries the formula as its value, so an
                // item named x with formula y reads "x(y)".
                list.Add(new WebListItem(i.ToString(), String.Format("{0}({1})", userFormulaItem.Name, userFormulaItem.Formula), userFormulaItem.Formula));
            }
            IWebListProvider formulaList = (IWebListProvider)Domain["FormulaList"].Provider;
            formulaList.Items = list.ToArray();

            // A stored CurrentKey becomes the current expression, and an empty key changes
            // nothing. If no profile exists, the list selection is cleared instead.
            FilterSetDef filterSetProfile = FilterSetProfileProvider.QueryProfile(Context.GetRolContext().UserID, formId, regId);
            if (filterSetProfile != null)
            {
                if (!String.IsNullOrEmpty(filterSetProfile.CurrentKey))
                {
                    Provider.FormulaStr = filterSetProfile.CurrentKey;
                }
            }
            else
            {
                formulaList.SelectedKeys = new string[0];
            }
        }
        
        void OnUserFormulasSelect(object sender, MSGUserFormulaSelect msg)
        {
            // Negative indexes are ignored. Otherwise the row whose key is the index string is
            // selected, which never matches the fixed "A" row.
            if (msg.Index < 0)
            {
                return;
            }
            IWebListProvider formulaList = (IWebListProvider)Domain["FormulaList"].Provider;
            formulaList.SelectedKeys = new string[] { msg.Index.ToString() };
        }
        
        public void CreateFormula()
        {
            try
            {
                IFormSelector formSelector = Domain.FindModel<IFormSelector>();
                int formId = 0;
                // The form id stays 0 unless a selector reports a positive active form, and 0
                // aborts with an exception.
                if (formSelector != null && formSelector.ActiveFormId > 0)
                {
                    formId = formSelector.ActiveFormId;
                }
                if (formId == 0)
                {
                    throw new Exception("获取当前表单时出错！");
                }

                // Without a working task that has a positive id, the report id passed to the
                // builder is 0.
                int reportId = 0;
                IPFSServices ipfsServices = Domain.FindModel<IPFSServices>();
                if (ipfsServices != null && ipfsServices.WorkingTask != null
                    && ipfsServices.WorkingTask.ID > 0)
                {
                    reportId = ipfsServices.WorkingTask.ID;
                }

                // The request asks for a single new filter expression, shows only the active
                // form's fields, and is seeded with the current FormulaStr.
                var accessList = new CaltaFen.ROL.FormulaBuild.ModelDefine.Public.FormulaAccessList(null, reportId, isMulti: false, isCreateNew: true, defaultShowFormId: formId, eType: CaltaFen.ROL.DataAccess.ExprType.FILTER);
                accessList.SetShowFormList(new List<int>() { formId });//显示指定表单的字段
                CaltaFen.ROL.FormulaBuild.ModelDefine.Public.FormulaAccess formula = new CaltaFen.ROL.FormulaBuild.ModelDefine.Public.FormulaAccess(Provider.FormulaStr, DataAccess.ExprType.FILTER);
                accessList.Add(formula);

                accessList.SetIdentify(DataInputIdentify);

                // The request is stored in the domain's user state under FormulaInputParam, and
                // the builder window receives this domain's id as ShareDomain.
                Domain.UserState["FormulaInputParam"] = (Dictionary<string, object>)accessList;
                
                var dataInfo = new WebWindowDefine("公式生成器", ResolveControlUrl(string.Format("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain={0}", Domain.Id)), true);
                dataInfo.FullScreen = true;
                dataInfo.Name = "DataInputFilter_FormulaCreate";

                SendMessage(new MSGWindowOpen(dataInfo));
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void FormulaManage()
        {
            //获取表格ID
            IFormSelector formSelector = Domain.FindModel<IFormSelector>();
            // The table id defaults to 1 and is replaced only by an active form id above 1.
            int tableId = 1;
            if (formSelector != null && formSelector.ActiveFormId > 1)
            {
                tableId = formSelector.ActiveFormId;
            }
            //获取报表ID
            int reportId = 0;
            IPFSServices ipfsServices = Domain.FindModel<IPFSServices>();
            if (ipfsServices != null && ipfsServices.WorkingTask != null
                && ipfsServices.WorkingTask.ID > 0)
            {
                reportId = ipfsServices.WorkingTask.ID;
            }
            string url = null;
            // With a positive report id, the manager opens by task, with Key equal to the report
            // id. Otherwise it opens by table, with Key equal to the table id. Both URLs carry
            // this domain's id and the DataInputFilter application name.
            if (reportId > 0)
            {
                url = ResolveControlUrl(string.Format("~/Modules/Common/UserFormulaManager/UserFormulaManage.ascx?Domains=['{0}']&TaskId={1}&Key={1}&AppName={2}", Domain.Id, reportId, "DataInputFilter"));
            }
            else
            {
                url = ResolveControlUrl(string.Format("~/Modules/Common/UserFormulaManager/UserFormulaManage.ascx?Domains=['{0}']&TableIds={1}&Key={1}&AppName={2}", Domain.Id, tableId, "DataInputFilter"));
            }
            var dataInfo = new WebWindowDefine("筛选条件表达式管理器", url, true);
            dataInfo.Name = "DataInputFilter_FormulaManage";
            dataInfo.Width = 520;
            dataInfo.Height = 500;

            SendMessage(new MSGWindowOpen(dataInfo));
        }

        public override void Command()
        {
            // The list's current text is what gets sent when the filter is cleared or show-all is
            // chosen.
            IWebListProvider selectProvider = (IWebListProvider)Domain["FormulaList"].Provider;
            string formulaList = selectProvider.CurrentText;
            int regId = GetCurRegID();
            IFormSelector formSelector = Domain.FindModel<IFormSelector>();
            // A missing form selector throws before any command is handled.
            if (formSelector == null)
            {
                throw new Exception("获取表单选择器出错！");
            }
            int formId = formSelector.ActiveFormId;
            if (Provider.CommandName == "submit")
            {
                // An empty expression clears the stored profile, sends the list text with show-all
                // on, and closes the dialog by triggering its cancel button.
                if (string.IsNullOrEmpty(Provider.FormulaStr))
                {
                    if (regId > 0)
                    {
                        FilterSetProfileProvider.DeleteProfile(Context.GetRolContext().UserID, formSelector.ActiveFormId, regId);
                    }
                    SendMessageDelegate(formulaList, false, true);
                    Domain.AfterScript += "$('.cancel', this.entry).trigger('click');";
                    return;
                }
                // With a positive registration, the expression must pass the condition syntax
                // check for the working task and form. On failure an alert is queued, and nothing
                // is saved or sent.
                if (regId > 0)
                {
                    IPFSServices ipfsService = Domain.FindModel<IPFSServices>();
                    CaltaFen.ROL.DataAccess.IFormulaSyntaxChecker syntaxChecker = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, ipfsService.WorkingTask.ID, formId);
                    string errMsg;
                    bool success = syntaxChecker.CheckConditionSyntax(Provider.FormulaStr, out errMsg);
                    if (!success)
                    {
                        Domain.AfterScript += "jAlert('请检查筛选条件表达式是否正确！', '系统提示', null);";
                        return;
                    }
                    UserFormulaItem[] userFormulas = UserFormulaManagerFactory.CreateInstance("DataInputFilter", Domain).GetUserFormulaArray(Context, "0");
                    bool repeat = false;
                    IList<UserFormulaItem> userFormulasList = userFormulas.ToList();
                    // Only an exact, case-sensitive match with a stored formula counts as a
                    // repeat, so the expression is added at most once. The list is then saved with
                    // the expression as the current key.
                    foreach (UserFormulaItem item in userFormulasList)
                    {
                        if (item.Formula.Equals(this.Provider.FormulaStr))
                        {
                            repeat = true;
                            break;
                        }
                    }
                    if (!repeat)
                    {
                        userFormulasList.Add(new UserFormulaItem("", this.Provider.FormulaStr));
                    }
                    UserFormulaManagerFactory.CreateInstance("DataInputFilter", Domain).SaveUserFormulaArray(Context, Provider.FormulaStr, userFormulasList.ToArray());
                    Domain.AfterScript += "$('.cancel', this.entry).trigger('click');";
                }
                // Every non-empty expression reaches this point. Without a positive registration,
                // it is sent without the syntax check and without saving, with show-all off.
                SendMessageDelegate(Provider.FormulaStr, false, false);
            }
            else if (Provider.CommandName == "showAll")
            {
                // Show-all removes the stored profile when a registration exists, then sends the
                // list text with show-all on.
                if (regId > 0)
                {
                    FilterSetProfileProvider.DeleteProfile(Context.GetRolContext().UserID, formSelector.ActiveFormId, regId);
                }
                SendMessageDelegate(formulaList, false, true);
            }
        }

        private void SendMessageDelegate(string taskTitle, bool isOnlyTotal, bool isShowAll)
        {
            // Every caller in this class passes false for the only-total flag.
            SendMessage(new FilterSelectMSG(taskTitle, isOnlyTotal, isShowAll));
        }

        private int GetCurRegID()
        {
            var ipfsServices = Domain.FindModel<IPFSServices>();
            object obj = null;
            int Index = 0;
            // A missing or null CurReg entry yields 0. A present value goes through
            // Convert.ToInt32, which throws on text that is not a number.
            ipfsServices.UserData.TryGetValue("CurReg", out obj);
            if (obj != null)
                Index = Convert.ToInt32(obj);
            return Index;
        }
    }
}
