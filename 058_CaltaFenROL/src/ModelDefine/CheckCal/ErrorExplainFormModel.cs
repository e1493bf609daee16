/*
 * Backs a form where a user views, saves or deletes the error explanation attached to one
 * check-formula failure for one entity. Every method reads the provider's info array in one slot
 * order: 0 entity key, 1 form id, 2 form title, 3 stored explanation, 4 formula text, 5 key-value
 * string, 6 formula id, 7 wildcard row/column key, 8 user code of the stored explanation, 9 time
 * it was stored. On the first request OnLoad builds that array, either from domain user state or
 * from an info array supplied by data input. Command then saves or deletes through
 * CheckDataAccessImpl, writes a log entry and returns the outcome in closeWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using System.Text;
using System.Collections;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.Nep.Modeling;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class ErrorExplainFormProvider : WebFromProvider, IErrorExplainFormProvider
    {
        public string txtErrorEntityKey { get; set;}
        public string txtFormInfo { get; set;}
        public string txtFmlExpr { get; set;}
        public string txtKeyValue { get; set; }
        public string txtAreaExplain { get; set; }
        public bool isDelDisabled { get; set; }
        /// <summary>
        /// The result handed back to the page. It has one element, the outcome code, when no stored
        /// explanation details were re-read. Otherwise it has four: outcome, user code, time and
        /// explanation text.
        /// </summary>
        public string[] closeWindow { get; set; }

        /// <summary>
        /// Set during the first load and then read by index in Command, CanUpDate and SaveInfo.
        /// </summary>
        public object[] info { get; set; }
        public string AlertMsg { get; set; }

        /// <summary>
        /// TaskId is used for entity lookups on every path. Period and DataAreaCode only feed the
        /// edit-status check in CanUpDate.
        /// </summary>
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        //是否是数据录入界面调用
        //0 ： 审核结果查看页面调用
        //1：  数据录入校验页面调用
        public int IsDataInput { get; set; }
    }

    [ModelAttribute]	
    public class ErrorExplainFormModel : WebForm<IErrorExplainFormProvider>,IWebForm
    {
        //标识
        private const string FirstMark = "$$";
        private const string LastMark = "##";
        public ErrorExplainFormModel(string name, global::CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        //将隐藏的公式串保存到公式说明中，以$$标识，out用来返回是否包含标识
        //如果包含标识，则返回##后的串，与不包含标识时一样都是说明信息，其他任何格式均不显示
        public static string GetHiddenTitle(string des)
        {
            // Returns the text between the first $$ and the first ##. For example, "$$A1+B1##sum
            // check" gives "A1+B1". When either marker is missing, or des is null or empty, the
            // result is an empty string.
            string hiddenTitle=string.Empty;
            if (!string.IsNullOrEmpty(des) && des.Contains(LastMark) && des.Contains(FirstMark))
            {
                int start = des.IndexOf(FirstMark);
                int end = des.IndexOf(LastMark);
                hiddenTitle = des.Substring(start + FirstMark.Length, end - start - FirstMark.Length);
            }
            return hiddenTitle;
        }

        public static string GetShowTitle(string des)
        {
            // Returns everything after the first ##, so "$$A1+B1##sum check" gives "sum check".
            // Without both markers the description comes back unchanged, null included.
            string txt=des;
            if (!string.IsNullOrEmpty(des) && des.Contains(LastMark) && des.Contains(FirstMark))
            {
                txt = des.Substring(des.IndexOf(LastMark) + LastMark.Length);
            }
            return txt;
        }

        public static string GetFullTitle(string des,string hiddenExp)
        {
            {
                // Reverses the two readers: wrapping "A1+B1" and "sum check" gives "$$A1+B1##sum
                // check". GetHiddenTitle and GetShowTitle split this back apart as long as
                // hiddenExp contains neither marker.
                return string.Format("{0}{1}{2}{3}", FirstMark, hiddenExp, LastMark,des);
            }
        }
        public override void OnLoad(HttpContext context)
        {
            // Fields are filled only on the first request, not on postbacks.
            if (!base.IsPostBack)
            {
                object objInfo = null;
                // Path from the check-result page, where the domain's CheckExplainError entry
                // already holds a list in slot order. The list is copied into info and the entry
                // is then removed, so a later opening does not reuse it. Note that the formula
                // text is read from slot 4 and the explanation from slot 3.
                if (Domain.UserState.TryGetValue("CheckExplainError", out objInfo))
                {
                    IList list = (IList)objInfo;
                    base.Provider.info = list.Cast<object>().ToArray<object>();
                    base.Provider.txtErrorEntityKey = list[0].ToString();
                    string formId = list[1].ToString();
                    string formTitle = list[2].ToString();


                    base.Provider.txtFormInfo = string.Format("[{0}] {1}", formId, formTitle);
                    // 这里从域对象(Domain)下的自定义状态中获取出错说明(主机端传入),QI96371由于公式编码太长，截取需要
                    //原先传进去的是 公式标题(公式编码)，现在传公式描述。
                    base.Provider.txtFmlExpr = list[4].ToString();
                    base.Provider.txtAreaExplain = list[3].ToString();
                    base.Provider.txtKeyValue = list[5].ToString();
                    Domain.UserState.Remove("CheckExplainError");
                }
                else
                {
                    /// 若从域对象(Domain)下的自定义状态中获取出错说明(主机端传入)失败，则尝试从Provider.info中获取,此方法是数据录入模块下的表格类中调用
                    if (base.Provider.info != null && base.Provider.info.Length != 0)
                    {
                        base.Provider.txtKeyValue = base.Provider.info[5].ToString();

                        NameValueSet nvs = new NameValueSet();
                        nvs.ParseString(base.Provider.txtKeyValue);
                        string entityDim = CaltaFen.ROL.UI.Common.DataQuery.QueryCommon.GetEntityDimension(base.Provider.TaskId, base.Context);
                        base.Provider.txtErrorEntityKey = nvs[entityDim].ToString();

                        int FmlID = Convert.ToInt32(base.Provider.info[6]);
                        FormulaDefine fmlDef = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaDefine(FmlID);
                        if (fmlDef == null)
                        {
                            throw new NullReferenceException(string.Format("无法查询到公式{0}", FmlID));
                        }
                        int formId = fmlDef.FormID;
                        string formTitle = "";

                        string fmlCode = fmlDef.Expression;
                        // A form id of 0 or less means the formula has no form, and the form info
                        // then shows "无".
                        if (formId > 0)
                        {
                            FormDefine formDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(Convert.ToInt32(formId));
                            formTitle = formDef.Title;
                            base.Provider.txtFormInfo = string.Format("[{0}] {1}",formId, formTitle);
                        
                            //后加，公式较长时，取消悬浮，在描述中截取表达式，以标识来截取
                            if (formDef.FormType == FormType.SummaryView)
                            {
                                fmlCode = GetHiddenTitle(fmlDef.Description);
                            }
                        }
                        else
                        {
                            base.Provider.txtFormInfo = "无";
                        }
                        base.Provider.txtFmlExpr = fmlCode;
                        base.Provider.txtAreaExplain = base.Provider.info[3].ToString();
                        // The "出错说明：" prefix is stripped, so the text shown, and later compared
                        // with slot 3, does not carry it.
                        base.Provider.txtAreaExplain = base.Provider.txtAreaExplain.Replace("出错说明：", "");

                        // The array is rebuilt in the same slot order as the check-result path, so
                        // Command and SaveInfo can index it the same way. Slots 7 to 9 are carried
                        // over from the incoming array, which therefore needs at least ten
                        // elements.
                        base.Provider.info = new object[]{base.Provider.txtErrorEntityKey,
                                                formId.ToString(),
                                                formTitle.ToString(),
                                                base.Provider.txtAreaExplain,
                                                base.Provider.txtFmlExpr,
                                                base.Provider.txtKeyValue,
                                                FmlID.ToString(),//传过来的时候使用
                                                base.Provider.info[7],
                                                base.Provider.info[8],
                                                base.Provider.info[9]
                        };
                    }
                }
                //NOTICE:-------1 删除按钮的可用性绑定
                base.Provider.isDelDisabled = base.Provider.txtAreaExplain == "" ? true : false;
            }
        }

        ///<summary>
        ///  命令
        /// </summary>
        public override void Command()
        {
            // isOk marks a completed save or delete and gates the re-read of the stored
            // explanation below. isSucc becomes the first element of closeWindow: "addTrue",
            // "delTrue", the exception message of a failed delete, or empty. The entity title,
            // form title and formula code are resolved before branching, so an unknown entity or
            // formula throws before any data changes.
            bool isOk = false;
            string isSucc = string.Empty;

            //只有新增或者删除按钮才可以  
            if (base.Provider.CommandName == "onOk" || base.Provider.CommandName == "onDel")
            {
                //实体标题
                string entityTitle = GetEntityTitle(base.Provider.txtErrorEntityKey, base.Provider.TaskId);
                //表单标题
                string formTitle = base.Provider.txtFormInfo;
                //公式Code
                string fmlCode = GetFmlCode((base.Provider.info[6].ToString()));
                //通配行列号
                string wildCardKey = base.Provider.info[7].ToString();

                // For a save, SaveInfo sets AlertMsg and returns false on rejection, and the
                // method then returns at once, leaving closeWindow unchanged.
                if (base.Provider.CommandName == "onOk")
                {
                    ///先保存数据
                    if (SaveInfo())
                    {
                        ///先发送信息关闭当前页面
                        base.SendMessage(new MsgModifyFinish(base.Provider.txtAreaExplain, true));
                        // MsgModifyFinish carries the new explanation text and is sent before the
                        // log entry is written. Its second argument is true here and false after a
                        // delete.
                        isSucc = "addTrue";

                        StringBuilder sb = new StringBuilder("保存单位：");
                        sb.Append(entityTitle).Append("，公式：").Append(fmlCode).Append("，表单：").Append(formTitle).Append("，通配行列号：").Append(wildCardKey);
                        sb.Append(" 的错误解释信息").Append(base.Provider.txtAreaExplain).Append("成功");
                        this.WriteLog(LogKind.Code_17, "保存出错说明", sb.ToString(), GetUserId(base.Context), "审核结果查看模块");
                        isOk = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (base.Provider.CommandName == "onDel")
                {
                    ///删除
                    ICheckDataAccess cda = new CheckDataAccessImpl(base.Context.Dao);

                    // All slots are turned into strings. Slot 8 is the user code of the
                    // explanation as it was stored when the form opened.
                    object[] strobj = base.Provider.info;
                    string[] strList = new string[strobj.Length];
                    int index = 0;
                    foreach (var item in strobj)
                    {
                        strList[index++] = item.ToString();
                    }
                    string strUserCode = strList[8];

                    //出错说明的填写用户以已保存的记录为准
                    Dictionary<string, CheckErrorExplainInfo> storedExplains = cda.GetErrorExplain(strList[0], Convert.ToInt32(strobj[6]), strList[5], strList[7], false);
                    // A delete needs some explanation currently stored for this entity key,
                    // formula id, key-value string and wildcard key whose user code equals slot 8.
                    // A null stored code is compared as empty, so an empty slot 8 matches only
                    // such rows.
                    bool isStoredOwner = storedExplains != null
                        && storedExplains.Values.Any(e => e != null && string.Equals(e.UserCode ?? string.Empty, strUserCode));
                    if (!isStoredOwner)
                    {
                        base.Provider.AlertMsg = "不能删除其他用户填写的出错说明信息！";
                        return;
                    }

                    // Even when the code matches, the current user must either be that user or
                    // pass CheckCommon.JudgeIsDelErrorExplain. The alert names the other user when
                    // a code is known.
                    bool chkIsDel = CheckCommon.JudgeIsDelErrorExplain(GetUserName(base.Context), strUserCode);
                    if (!chkIsDel && GetUserName(base.Context) != strUserCode)
                    {
                        if (string.IsNullOrEmpty(strUserCode))
                        {
                            base.Provider.AlertMsg = "不能删除其他用户填写的出错说明信息！";
                            return;
                        }
                        else
                        {
                            base.Provider.AlertMsg = "不能删除用户 " + strUserCode + " 填写的出错说明信息！";
                            return;
                        }
                    }
                    // In data-input mode the same edit-status check as saving also applies to a
                    // delete.
                    string canUpDate = CanUpDate();
                    if (!string.IsNullOrEmpty(canUpDate))
                    {
                        base.Provider.AlertMsg = canUpDate;
                        return;
                    }
                    ///构造删除时传入的参数
                    ICheckErrorExplain cei = new CheckErrorExplainInfo(strobj[5].ToString(), Convert.ToInt32(strobj[6]), base.Provider.txtAreaExplain, strobj[0].ToString(), strobj[7].ToString(),
                                                                       Convert.ToDateTime(strobj[9]), strobj[8].ToString());
                    // The record to delete is built from the slots, with the time from slot 9 and
                    // the user from slot 8. A failed delete is logged, and its message is returned
                    // as the outcome instead of being thrown.
                    try
                    {
                        cda.DeleteCheckExplain(cei);
                        StringBuilder sb = new StringBuilder("删除单位：");
                        sb.Append(entityTitle).Append("，公式：").Append(fmlCode).Append("，表单：").Append(formTitle).Append("，通配行列号：").Append(wildCardKey);
                        sb.Append(" 的错误解释信息").Append(base.Provider.txtAreaExplain).Append("成功");
                        this.WriteLog(LogKind.Code_17, "删除出错说明", sb.ToString(), GetUserId(base.Context), "审核结果查看模块");

                        isSucc = "delTrue";
                    }
                    catch (Exception ex)
                    {
                        StringBuilder sb = new StringBuilder("删除单位：");
                        sb.Append(entityTitle).Append("，公式：").Append(fmlCode).Append("，表单：").Append(formTitle).Append("，通配行列号：").Append(wildCardKey);
                        sb.Append(" 的错误解释信息").Append(base.Provider.txtAreaExplain).Append("出错");
                        this.WriteLog(LogKind.Code_48, "删除出错说明出错", sb.ToString() + "，原因：" + ex.Message, GetUserId(base.Context), "审核结果查看模块");
                        isSucc = ex.Message;
                    }

                    // This message is sent whether or not the delete succeeded.
                    base.SendMessage(new MsgModifyFinish("添加错误说明", false));

                    isOk = true;
                }
            }

            string userCode = string.Empty;
            string userTime = string.Empty;
            string strErrorExplain = "";

            // Only for data input after a completed action. The stored explanation is read again
            // so the page gets its current user, time and text. When several match, the first
            // dictionary entry is used.
            if (isOk && base.Provider.IsDataInput == 1)
            {
                ICheckDataAccess cda = new CheckDataAccessImpl(base.Context.Dao);
                Dictionary<string, CheckErrorExplainInfo> dict = cda.GetErrorExplain(base.Provider.info[0].ToString(), Convert.ToInt32(base.Provider.info[6]), base.Provider.info[5].ToString(),
                                                                                   base.Provider.info[7].ToString(), false);

                if (dict == null || dict.Count == 0)
                {
                    userCode = "";
                    userTime = "";
                }
                else
                {
                    CheckErrorExplainInfo cei = dict.ElementAt(0).Value;
                    userCode = cei.UserCode;
                    userTime = cei.AddTime.ToString("yyyy-MM-dd HH:mm:ss");
                    strErrorExplain = cei.ErrorDesc;
                }
            }
            // When nothing was read back, only the outcome is returned. Otherwise four elements
            // are returned, in the order outcome, user code, time, text.
            if (string.IsNullOrEmpty(userCode) && string.IsNullOrEmpty(userTime) && string.IsNullOrEmpty(strErrorExplain))
            {
                base.Provider.closeWindow = new string[] { isSucc };
            }
            else
            {
                base.Provider.closeWindow = new string[] { isSucc, userCode, userTime, strErrorExplain };
            }
        }

        private static int GetUserId(IContext context)
        {
            Framework.ROLContext rolCxt = Nep.Context.GetRolContext(context);
            return rolCxt.UserID;
        }

        private static string GetUserName(IContext context)
        {
            Framework.ROLContext rolCxt = Nep.Context.GetRolContext(context);
            return rolCxt.UserName;
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            LogInfo logInfo = LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName);
            this.Context.LogInsideTransaction<LogInfo>(logInfo);
        }

        /// <summary>
        /// The id comes from slot 6. An unknown formula throws ApplicationException, so Command
        /// stops before changing any data.
        /// </summary>
        private string GetFmlCode(string fmlId)
        {
            FormulaDefine formula = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaDefine(Convert.ToInt32(fmlId));
            if (formula == null)
            {
                throw new ApplicationException("无法查询到" + fmlId + "对应的公式");
            }
            return formula.Code;
        }

        /// <summary>
        /// 获取实体标题
        /// </summary>
        /// <param name="entityKey"></param>
        /// <returns>如果查询不到则报异常。否则返回单位标题。</returns>
        private string GetEntityTitle(string entityKey, int taskId)
        {
            // Loads every entity row of the task and finds the row by key. The using block
            // disposes the table even when the key is missing and an exception is thrown.
            using (IEntityTable entityTable = EntityQueryManager.GetAllEntityRow(taskId, base.Context, false))
            {
                IDataRow entityRow = entityTable.FindByEntityKey(entityKey);
                if (entityRow == null)
                {
                    throw new ApplicationException("没有查询到" + entityKey + "对应的单位，无法获取单位标题");
                }
                return entityRow.RowCaption;
            }
        }

        /// <summary>
        /// 获取表单标题
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private string GetFormTitle(string formId)
        {
            // The form id arrives as a string and is converted. An unknown form throws rather than
            // yielding an empty title.
            FormDefine formDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryFormById(Convert.ToInt32(formId));
            if (formDef == null)
            {
                throw new ApplicationException("没有查询到" + formId + "对应的表单，无法获取表单标题");
            }
            return formDef.Title;
        }

        /// <summary>
        /// 判断当前错误是否可以编辑
        /// </summary>
        /// <returns></returns>
        private string CanUpDate()
        {
            //不是在数据录入界面调用，则直接保存，不判断权限
            if (base.Provider.IsDataInput != 1)
            {
                return string.Empty;
            }

            // Returns an empty string when editing is allowed, or an alert message otherwise. The
            // form id, entity key and formula id come from slots 1, 0 and 6, and the task, period
            // and data area from the provider. GetEntityErrorExplainStatus decides, and its
            // ErrorMsg supplies the reason.
            object[] obj = base.Provider.info;

            GetErrorExplainStatus GEE = new GetErrorExplainStatus();
            int taskID = base.Provider.TaskId;
            string period = base.Provider.Period;
            string Area = base.Provider.DataAreaCode;
            int formID = Convert.ToInt32(obj[1]);
            string key = obj[0].ToString();
            int FmlID = Convert.ToInt32(obj[6]);

            bool isUn = GEE.CanErrorUpdate(taskID, period, Area, formID, key, FmlID, base.Context);
            if (!isUn)
            {
                return "用户" + GetUserName(base.Context) + "不能编辑此出错说明！原因：" + GEE.ErrorMsg;
            }
            return string.Empty;
        }
        ///<summary>
        /// 保存用户修改的信息
        /// </summary>
        private bool SaveInfo()
        {
            // Validation runs in order: empty, whitespace only, then more than 400 characters,
            // each setting AlertMsg and returning false. For example, "   " passes the first test
            // and fails the second.
            if (string.IsNullOrEmpty(base.Provider.txtAreaExplain))
            {
                base.Provider.AlertMsg = "请输入出错解释信息";
                return false;
            }
            string strTest=base.Provider.txtAreaExplain;
            strTest=strTest.Trim();
            if (string.IsNullOrEmpty(strTest))
            {
                base.Provider.AlertMsg = "无效的出错说明，不能全为空格";
                return false;
            }
            if (base.Provider.txtAreaExplain.Length > 400)
            {
                base.Provider.AlertMsg = "出错解释信息不能超过400个字符！";
                return false;
            }
            object[] obj = base.Provider.info;
            // Text equal to the stored explanation in slot 3 counts as saved, with no write and no
            // status check.
            if (base.Provider.txtAreaExplain == obj[3].ToString())
            {
                return true;
            }

            //只有在数据录入界面调用的时候进行状态判断
            string canUpDate = CanUpDate();
            if (!string.IsNullOrEmpty(canUpDate))
            {
                base.Provider.AlertMsg = canUpDate;
                return false;
            }

            object[] strobj = base.Provider.info;
            string[] strList = new string[strobj.Length];
            int index = 0;
            foreach (var item in strobj)
            {
                strList[index++] = item.ToString();
            }

            // JudgeIsAddErrorExplain compares the current user name with the stored author in slot
            // 8. When it returns true, or when nothing was stored, a new record is written instead
            // of updating the old one.
            bool chkIsAdd = CheckCommon.JudgeIsAddErrorExplain(GetUserName(base.Context), strList[8]);
            
            ICheckDataAccess cda = new CheckDataAccessImpl(base.Context.Dao);
            // The new record carries the current time and the current user name as its author.
            ICheckErrorExplain cei = new CheckErrorExplainInfo(obj[5].ToString(), Convert.ToInt32(obj[6]), base.Provider.txtAreaExplain,
                                                                obj[0].ToString(), obj[7].ToString(), DateTime.Now, GetUserName(base.Context));
            IList<ICheckErrorExplain> list = new List<ICheckErrorExplain>(1);
            list.Add(cei);
            try
            {
                if (string.IsNullOrEmpty(obj[3].ToString()) || chkIsAdd)
                {
                    cda.WriteCheckExplain(list);
                }
                else
                {
                    // The old record passed to the update has the stored time from slot 9 and the
                    // author from slot 8, with the same key-value, formula, entity and wildcard
                    // slots.
                    ICheckErrorExplain cei_old = new CheckErrorExplainInfo(obj[5].ToString(), Convert.ToInt32(obj[6]), base.Provider.txtAreaExplain,
                                                                    obj[0].ToString(), obj[7].ToString(), Convert.ToDateTime(obj[9].ToString()), obj[8].ToString());
                    cda.UpdataCheckExplain(cei, cei_old);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged with the form's key values and reported as false without
                // setting AlertMsg, so Command returns with no alert.
                StringBuilder sb = new StringBuilder("保存EntityKey:");
                sb.Append(base.Provider.txtErrorEntityKey).Append(",fmlExpr:").Append(base.Provider.txtFmlExpr).Append(",FormId:").Append(base.Provider.txtFormInfo).Append(",ValueKey:").Append(base.Provider.txtKeyValue);
                sb.Append(",错误解释信息出错");
                this.WriteLog(LogKind.Code_48, "更新出错说明", sb.ToString() + "，错误为：" + ex.Message, GetUserId(base.Context), "审核结果查看模块");
                return false;
            }
        }
    }
}
