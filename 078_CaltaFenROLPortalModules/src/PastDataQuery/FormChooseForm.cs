/*
 * Lets the user pick forms for a task. On the first load it fetches the task's form definitions,
 * either from an external implementation looked up by CallFormChooseTitle when IsGetFormsByOut is
 * "1", or by domain and task through DataCheckRunTimeAuthority. It renders them as option markup
 * into the provider's AddSelectItems. When FormChooseTree raises MsgFormTreeSelect, the handler
 * here reloads the options for the chosen form group and stores the node title in CloseTree. Other
 * models ask for the chosen ids by model name or by step number. Lookup problems on load are
 * reported through AlertMessage, while a malformed tree selection throws.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections;
using System.Collections.Generic;
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// 树的一些操作
    /// </summary>
    [ModelProvider(typeof(FormChooseFormProvider))]
    public interface IFormChooseFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 要添加的表单选项
        /// </summary>
        string AddSelectItems { get; set; }

        /// <summary>
        /// 要添加的表单的ID
        /// </summary>
        string[] ResultId { get; set; }


        /// <summary>
        /// 要添加的表单的名称
        /// </summary>
        string[] ResultFormTitles { get; set; }

        /// <summary>
        /// 要关闭的树的标题
        /// </summary>
        string CloseTree { get; set; }


        /// <summary>
        /// 步骤号
        /// </summary>
        int StepNum { get; set; }

        /// <summary>
        /// 获取表单的方式：1：外部获取表单（外部触发获取表单的消息）;0：内部传统方式，传入域名按域名获取表单
        /// </summary>
        string IsGetFormsByOut { get; set; }

        /// <summary>
        /// 外部触发模块的信息，用户区分操作权限
        /// </summary>
        string CallFormChooseTitle { get; set; }

        /// <summary>
        /// 提示给用户的信息
        /// </summary>
        string AlertMessage { get; set; }

        string TaskId { get; set; }

        string SetResultFormIds { get; set; }
        /// <summary>
        /// 选择的表单
        /// </summary>
        int[] FormResultIds { get; set; }
    }

    /// <summary>
    /// Plain property bag behind the form. The same instance serves several provider interfaces,
    /// including the Wizard module's IFormChooseFormProvider, so callers through any of them see
    /// the same values.
    /// </summary>
    public class FormChooseFormProvider : WebFromProvider, IFormChooseFormProvider, IWebFormProvider, IFormChooseResult, CaltaFen.ROL.Portal.Modules.Wizard.IFormChooseFormProvider
    {
        public int StepNum { get; set; }

        public string AddSelectItems { get; set; }

        public string CloseTree { get; set; }

        /// <summary>
        /// Read by the result handlers and sent out as the selected form ids; this class never
        /// assigns it.
        /// </summary>
        public string[] ResultId { get; set; }

        public string[] ResultFormTitles { get; set; }

        public string IsGetFormsByOut { get; set; }

        public string CallFormChooseTitle { get; set; }

        public string AlertMessage { get; set; }

        public string TaskId { get; set; }

        public string SetResultFormIds { get; set; }

        public int[] FormResultIds { get; set; }
    }

    [ModelAttribute]
    public class FormChooseForm : WebForm<IFormChooseFormProvider>, IFormChooseParam
    {
        /// <summary>
        /// Points to the DataInput path, not to the folder this file sits in.
        /// </summary>
        public const string Url = "~/Modules/DataInput/PastDataQuery/FormChooseCtrl.ascx";
        public const string Title = "分析表表单选择";
        public static string StepModelName { get { return "UIWizardStepFormFormChoose"; } }

        public FormChooseForm(string name, Model.ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Handlers are registered on every load, before the postback check, so tree selections
            // and result requests are handled on postbacks too.
            Register<MsgFormTreeSelect>(OnFormTreeSelect);
            Register<MsgGetResultRequest>(onGetResult);
            Register<MsgCtrlResultRequest>(OnCtrlGetResult);

            if (!this.IsPostBack)
            {
                // Both an empty TaskId and "0" stop the first load with a message, and
                // MsgInitFormTree is then not sent.
                if (string.IsNullOrEmpty(Provider.TaskId) || Provider.TaskId == "0")
                {
                    Provider.AlertMessage = "传入的表单选择URL地址错误，其中的TaskId没有值，或者值为0";
                    return;
                }

                // Convert.ToInt32 throws on non-numeric text such as "abc"; only empty and "0" are
                // screened above.
                int taskId = Convert.ToInt32(Provider.TaskId);

                string errorMsg = string.Empty;
                // An error message takes precedence over the list, so an external source failure
                // is reported before the empty-list check runs.
                IList<FormDefine> formDefines = GetAllFormDefines(out errorMsg, taskId);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    Provider.AlertMessage = errorMsg;
                    return;
                }

                if (formDefines == null || formDefines.Count == 0)
                {
                    Provider.AlertMessage = "没有查询到任何表单，请检查表单的状态或者权限！";
                    return;
                }

                // The full list is rendered before the preselected ids, so AddSelectItems and
                // SetResultFormIds are filled independently.
                SetFormDefineItems(formDefines);

                object obj = null;
                // Preselected ids come from user state as a ";"-separated string, and an empty
                // string is skipped.
                if (Domain.UserState.TryGetValue("InitFormIds", out obj) && obj != null && obj.ToString() != "")
                {
                    // "12;15;" splits into "12", "15" and "". The loop stops at the first empty
                    // entry, so a trailing separator ends it cleanly, and anything after an empty
                    // entry is ignored.
                    string[] formIds = obj.ToString().Split(';');
                    var sb = new System.Text.StringBuilder();
                    int formId;
                    FormDefine formDef;
                    foreach (string fId in formIds)
                    {
                        if (fId == "")
                        {
                            break;
                        }

                        formId = Convert.ToInt32(fId);
                        // Each id is looked up under the "PastDataQuery" scope. Ids that return
                        // null are skipped silently instead of producing an option.
                        formDef = DataCheckRunTimeAuthority.QueryFormDefineById(formId, Context, "PastDataQuery");
                        if (formDef != null)
                        {
                            GetOptionHtml(formDef, sb);
                        }
                    }

                    if (sb.Length != 0)
                    {
                        Provider.SetResultFormIds = sb.ToString();
                    }
                    // The key is removed after use, so the preselection applies to one first load
                    // only.
                    Domain.UserState.Remove("InitFormIds");
                }
                // The tree is told how to load its groups. It gets the same caller title and mode
                // flag used above, and the task id already parsed.
                SendMessage(new MsgInitFormTree()
                {
                    CallFormChooseModuleTitle = Provider.CallFormChooseTitle,
                    IsGetFormDefineByOut = Provider.IsGetFormsByOut == "1",
                    TaskId = taskId
                });
            }
        }

        /// <summary>
        /// Chooses the source by IsGetDataSourByOut. External mode needs a caller title, and a
        /// registered implementation for that title; otherwise it returns null with errorMsg set.
        /// Internal mode queries by the current domain id and taskId.
        /// </summary>
        private IList<FormDefine> GetAllFormDefines(out string errorMsg, int taskId)
        {
            errorMsg = string.Empty;
            if (IsGetDataSourByOut)
            {
                //采用外部触发获取表单列表的方式
                if (string.IsNullOrEmpty(Provider.CallFormChooseTitle))
                {
                    errorMsg = "没有传入调用的模块名";
                    return null;
                }

                IFormChoose formChoose = FormChooseService.GetFormChooseImpl(Provider.CallFormChooseTitle, this);
                if (formChoose == null)
                {
                    errorMsg = "调用者没有实现获取表单列表接口！";
                    return null;
                }

                IList<FormDefine> formDefines = formChoose.GetAllFormDefines();
                return formDefines;
            }

            // taskId is already an int, so this conversion leaves it unchanged.
            IList<FormDefine> formDefinesByDomain = GetFormDefinesByDomain(Domain.Id,Convert.ToInt32(taskId));
            return formDefinesByDomain;
        }

        private IList<FormDefine> GetFormDefinesByDomain(string domainId, int taskId)
        {
            return DataCheckRunTimeAuthority.GetAllBatchFormDefines(taskId, Context, domainId);
        }

        /// <summary>
        /// Group ids below zero mean all forms of the task, while 0 and any taskId of 0 or less
        /// throw. For example, group -1 with task 5 returns the full batch list, and group 7
        /// returns only that group.
        /// </summary>
        private IList<FormDefine> GetAllFormDefinesInGroup(out string errorMsg, int formGroupId, int taskId)
        {
            // This check runs before errorMsg is assigned, so callers get an exception, not a
            // message, for these inputs.
            if (formGroupId == 0 || taskId <= 0)
            {
                throw new ArgumentException("传入的表单分组Id：" + formGroupId + "，任务Id：" + taskId + " 有误");
            }

            errorMsg = string.Empty;
            if (IsGetDataSourByOut)
            {
                if (string.IsNullOrEmpty(Provider.CallFormChooseTitle))
                {
                    errorMsg = "没有传入调用的模块名";
                    return null;
                }

                IFormChoose formChoose = CaltaFen.ROL.UI.Common.FormSelect.FormChooseService.GetFormChooseImpl(Provider.CallFormChooseTitle, this);
                //表示获取所有数据表
                if (formGroupId < 0)
                {
                    return formChoose.GetAllFormDefines();
                }
                return formChoose.GetFormDefinesByGroup(formGroupId);
            }

            //表示获取所有数据表
            if (formGroupId < 0)
            {
                return DataCheckRunTimeAuthority.GetAllBatchFormDefines(taskId, Context, this.Domain.Id);
            }
            // For a specific group the internal lookup uses the group and domain only; taskId is
            // not passed.
            return DataCheckRunTimeAuthority.GetAllFormDefinesInGroup(formGroupId, Context, this.Domain.Id);
        }

        /// <summary>
        /// 1：表示按UI组件注入方式获取选择的表单；0：以下是传统方式获取表单（传入按域名，按任务类型，按用户都可以）
        /// </summary>
        private bool IsGetDataSourByOut
        {
            get
            {
                // Only the exact string "1" selects external mode; null, "" or "0" all mean the
                // internal lookup.
                return Provider.IsGetFormsByOut == "1";
            }
        }

        /// <summary>
        /// Replaces AddSelectItems with the whole list. An empty or null list returns early and
        /// leaves the previous options in place.
        /// </summary>
        private void SetFormDefineItems(IList<FormDefine> formDefines)
        {
            if (formDefines == null || formDefines.Count == 0)
            {
                return;
            }
            var sb = new System.Text.StringBuilder();

            foreach (FormDefine formDefine in formDefines)
            {
                GetOptionHtml(formDefine, sb);
            }
            Provider.AddSelectItems = sb.ToString();
        }

        protected void onGetResult(object sender, MsgGetResultRequest msg)
        {
            // The request is broadcast, so only the model whose name matches answers. The reply
            // may carry a null ResultId.
            if (msg.ModelName == this.Name)
            {
                SendMessage(new MsgGetResult(Provider.ResultId, this.Name));
            }
        }

        protected void OnCtrlGetResult(object sender, MsgCtrlResultRequest msg)
        {
            // Matching is by step number, so a wizard step gets an answer only from the chooser
            // configured for that step.
            if (msg.StepNum == Provider.StepNum)
            {
                // A null or empty selection is answered with the prompt "请选择表单！" and no ids,
                // rather than staying silent.
                if (Provider.ResultId != null && Provider.ResultId.Length > 0)
                {
                    SendMessage(new MsgCtrlResultResponse(msg.StepNum, Provider.ResultId, null));
                }
                else
                {
                    SendMessage(new MsgCtrlResultResponse(msg.StepNum, null, "请选择表单！"));
                }
            }
        }

        /// <summary>
        /// 令tree选中后，刷新out域中的内容 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        protected void OnFormTreeSelect(object sender, MsgFormTreeSelect msg)
        {
            // The selected key must parse as an int form group id; anything else throws instead of
            // setting AlertMessage.
            if (msg.SelectKey == null || string.IsNullOrEmpty(msg.SelectKey.Key))
            {
                throw new ArgumentException("树选择消息出错");
            }

            int formGroupId = 0;
            if (!int.TryParse(msg.SelectKey.Key, out formGroupId))
            {
                throw new ArgumentException("树选择消息出错，选中的值不是表单分组ID：" + msg.SelectKey.Key);
            }

            string errorMsg = string.Empty;
            // TaskId reads Provider.TaskId through Convert.ToInt32, which turns null into 0. That
            // 0 makes GetAllFormDefinesInGroup throw.
            IList<FormDefine> formDefines = GetAllFormDefinesInGroup(out errorMsg, formGroupId, TaskId);
            if (!string.IsNullOrEmpty(errorMsg))
            {
                Provider.AlertMessage = errorMsg;
                return;
            }

            if (formDefines == null || formDefines.Count == 0)
            {
                Provider.AlertMessage = "选择表单分组：选择" + msg.SelectKey.Title + "后，查找不到表单，请检查权限！";
                return;
            }

            SetFormDefineItems(formDefines);

            // CloseTree is set only after options were found, so a failed lookup leaves the tree
            // open.
            Provider.CloseTree = msg.SelectKey.Title;
        }

        /// <summary>
        /// Appends one option per form. For ID 5, Title "A", Code "C1", SerialNumber 3 and SubTitle
        /// "S" it produces &lt;option value='5' title='A' tag='A;C1;3;S' &gt;A&lt;/option&gt;. The
        /// tag packs title, code, serial number and subtitle separated by ";".
        /// </summary>
        private void GetOptionHtml(FormDefine formDefine, System.Text.StringBuilder sb)
        {
            sb.Append("<option value='").Append(formDefine.ID).Append("' ")
              .Append("title='").Append(formDefine.Title).Append("' ");
            sb.Append("tag='").Append(formDefine.Title).Append(";").Append(formDefine.Code).Append(";");
            sb.Append(formDefine.SerialNumber).Append(";").Append(formDefine.SubTitle).Append("' ");
            sb.Append(">").Append(formDefine.Title).Append("</option>");
        }

        #region IFormChooseParam Members

        public override void Command()
        {

        }

        /// <summary>
        /// These members expose the form's own domain, context and task id to code that only knows
        /// IFormChooseParam, such as FormChooseService.GetFormChooseImpl, which receives this
        /// instance.
        /// </summary>
        public ModelDomain FormChooseDomain
        {
            get
            {
                return this.Domain;
            }
        }

        public IContext RolContext
        {
            get
            {
                return this.Context;
            }
        }

        public int TaskId
        {
            get
            {
                return Convert.ToInt32(Provider.TaskId);
            }
        }
        #endregion
    }
}
