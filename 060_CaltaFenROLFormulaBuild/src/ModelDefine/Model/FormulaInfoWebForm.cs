/*
 * Defines the view state and the form that lists formulas under construction and verifies them one
 * at a time. MsgInitFormula sets up the form: it stores the formula form id, shows or hides
 * controls, builds the list HTML and seeds the first formula's error text and scene data. "OnDown"
 * verifies the current formula and, on success, advances. "OnUp" and "ChangeTaskId" switch the
 * current task. State passes between calls through Domain.UserState keys, including
 * FormulaFmlFormId, FormulaTaskId, CurrentFmlTaskId and FmlSchemeIdNameInFml.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.Survey;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.DataAccess.Functions.Complex;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Public;


namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 汇总表公式信息Form的ViewProvider
    /// </summary>
    public class FormulaInfoFormProvider : WebFromProvider, IFormulaInfoFormProvider
    {
        public string getCurrentFormula { get; set; }
        public string setWarning { get; set; }
        public string setInitErrMsg { get; set; }
        //用于设置前台场景输入框中的值
        public string setInitFieldData { get; set; }
        /// <summary>
        /// AllFormulas, AllSceneDatas and AllFmlType go to VerifyComplexFormula together with
        /// CurrentIndex.
        /// </summary>
        public string[] AllFormulas { get; set; }
        public string[] AllSceneDatas { get; set; }
        public string[] AllFmlType { get; set; }
        public int CurrentIndex { get; set; }
        /// <summary>
        /// A numeric string that GetVerifyResult converts to an ExprType.
        /// </summary>
        public string getCurrentFormulaType { get; set; }
        public bool HideUpDownBtn { get; set; }
        public bool HideErrorMsg { get; set; }
        public bool HideSceneData { get; set; }
        public string ChangeErrorMsgTitle { get; set; }       
        public string FormulaHtml { get; set; }
        public string SetNextFml { get; set; }
        public string SetExprType { get; set; }
        public bool SetIsMulti { get; set; }
        public bool SetIsCreateNew { get; set; }
        public bool SetBtnUpEnable { get; set; }
        public string getCurrentSceneData { get; set; }
    }
}

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 展示公式列表Form
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FormulaInfoWebForm : WebForm<IFormulaInfoFormProvider>
    {
        public FormulaInfoWebForm(string name, ScopeCode scope)
            : base(name,scope)
        {
        }

        /// <summary>
        /// UserState key under which the formula form id is kept between requests.
        /// </summary>
        public const string _FormulaFmlFormId = "FormulaFmlFormId";

        public override void OnLoad(HttpContext context)
        {
            base.Register<MsgInitFormula>(onInitFormula);
        }

        /// <summary>
        /// 构建公式列表html
        /// </summary>
        /// <param name="formulaAccess"></param>
        /// <returns></returns>
        private string ConstructFormulaList(FormulaAccessList formulaAccess)
        {
            return PublicFormulaParam.GetFormulaHtml(formulaAccess.FormulaList, formulaAccess.EType,formulaAccess.TaskId);
        }

        protected void onInitFormula(object sender,MsgInitFormula msg)
        {
            // The id is stored first so that GetFmlFormId can return it during later verification.
            SetFmlFormId(msg.FormulaAccesses.FmlFormId);
            bool isMulti = msg.FormulaAccesses.IsMulti;
            Provider.SetIsCreateNew = msg.FormulaAccesses.NeedCreateNewFormula;
            Provider.SetIsMulti = isMulti;
            // With a single formula, the up and down buttons are hidden.
            if (!isMulti)
            {
                Provider.HideUpDownBtn = true;//隐藏上一步按钮和下一步按钮/显示并保存公式按钮           
            }
            ExprType eType = msg.FormulaAccesses.EType;        
            // The ExprType is sent to the page as its integer value in string form.
            Provider.SetExprType = ((int)eType).ToString();
            // For every type except SQL, the scene-data box is hidden and the error area is
            // relabelled as a formula description.
            if (eType != ExprType.SQL)
            {              
                Provider.HideSceneData = true;//隐藏场景数据输入框
                Provider.ChangeErrorMsgTitle = "公式说明";                           
            }
            Provider.FormulaHtml = ConstructFormulaList(msg.FormulaAccesses);                      
            List<FormulaAccess> allFormulaAccess = msg.FormulaAccesses.FormulaList;
            // Only the first formula seeds the error and scene-data fields; an empty or null list
            // leaves them unset.
            if (allFormulaAccess != null && allFormulaAccess.Count != 0)
            {
                Provider.setInitErrMsg = allFormulaAccess[0].ErrorMsg;
                Provider.setInitFieldData = allFormulaAccess[0].SceneData;
            }
        }

        /// <summary>
        /// 获取公式方案ID,防止重名
        /// </summary>
        /// <returns></returns>
        private int GetFmlFormId()
        {
            object val = null;
            // Returns 0 when no formula form id has been stored yet.
            if (Domain.UserState.TryGetValue(_FormulaFmlFormId, out val))
            {
                return Convert.ToInt32(val);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 设置公式方案ID
        /// </summary>
        /// <param name="value"></param>
        private void SetFmlFormId(int value)
        {
            Domain.UserState[_FormulaFmlFormId] = value;
        }

        /// <summary>
        /// 验证公式语法正确性，若正确返回空值，若不正确，返回错误信息
        /// </summary>
        /// <returns></returns>
        private string GetVerifyResult(string formulaExpr)
        {
            string verifyResult = null;
            // Verification runs only when the FormulaBuild form's cbVerifyRight is set. Otherwise
            // this returns null, which OnDown treats as valid.
            if (((FormulaBuildWebForm)Domain["FormulaBuild"]).Provider.cbVerifyRight)
            {
                int fmlTaskId = 0;
                object val = null;
                // Without a stored FormulaTaskId, a message is returned in place of a verdict;
                // OnDown shows it as a warning.
                if (!Domain.UserState.TryGetValue("FormulaTaskId", out val))//汇总表公式fmlTaskId为0
                {
                    return "无法校验公式正确性，查询不到任务ID";
                }
                else
                {                  
                    fmlTaskId = Convert.ToInt32(val);
                }
                Exception ex = null;
                // VerifyFormula returns the error text and also hands back any exception it caught
                // through ex.
                verifyResult = PublicFormulaParam.VerifyFormula(formulaExpr,fmlTaskId,GetFmlFormId(),Context,(ExprType)Convert.ToInt32(Provider.getCurrentFormulaType),Provider.getCurrentSceneData,out ex);//获取公式校验结果                                 
                // Unless the failure is a ComplexDefinitionNotFoundException, the first result
                // stands.
                if (ex == null || !(ex is ComplexDefinitionNotFoundException))
                {
                    return verifyResult;
                }              
                // The complex re-check needs a scheme id in UserState and throws
                // InvalidOperationException without it.
                if (!Domain.UserState.ContainsKey("FmlSchemeIdNameInFml"))
                {
                    throw new InvalidOperationException("无法对DataQuery和FloatCopy等公式进行检查，请传入公式方案ID。");                   
                }
                // The whole formula set, with the current index and the original exception, is
                // verified again as a group.
                return PublicFormulaParam.VerifyComplexFormula(Provider.AllFormulas,fmlTaskId,GetFmlFormId(),Convert.ToInt32(Domain.UserState["FmlSchemeIdNameInFml"]),Context,PublicFormulaParam.GetExprType(Provider.AllFmlType),Provider.AllSceneDatas,Provider.CurrentIndex,ex);
            }
            return verifyResult;
        }
       
        public override void Command()
        {
            string verifyResult = null;
            switch (Provider.CommandName)
            {
                case "OnDown":
                    {
                        // An empty formula stops here with a warning and is never verified.
                        if (string.IsNullOrEmpty(Provider.getCurrentFormula))
                        {
                            Provider.setWarning = "请输入公式";
                            return;
                        }
                        verifyResult = GetVerifyResult(Provider.getCurrentFormula);
                        // An empty or null result means the formula passed, or that verification
                        // was switched off.
                        if (string.IsNullOrEmpty(verifyResult))//校验正确
                        {
                            // The current task id from UserState is sent back as the next-formula
                            // marker, and the up button is enabled.
                            Provider.SetNextFml = Domain.UserState["CurrentFmlTaskId"].ToString();
                            Provider.SetBtnUpEnable = true;
                        }
                        else//校验错误，返回语法错误的信息
                        {
                            Provider.setWarning = verifyResult;
                        }
                        break;
                    }
                case "OnUp":
                case "ChangeTaskId":
                    {
                        // Without an argument naming the new task id, nothing changes.
                        if (string.IsNullOrEmpty(Provider.CommandArgs))
                        {
                            return;
                        }
                        int currentFmlTaskId = Convert.ToInt32(Domain.UserState["CurrentFmlTaskId"]);
                        int newFmlTaskId = Convert.ToInt32(Provider.CommandArgs);
                        // Ids are compared as integers, so "05" and "5" count as the same task and
                        // send no message.
                        if (currentFmlTaskId == newFmlTaskId)
                        {
                            break;//只有新老TaskId变化后，才发送消息更改公式选择树
                        }
                        // The raw argument string is stored; later reads convert it with
                        // Convert.ToInt32.
                        Domain.UserState["CurrentFmlTaskId"] = Provider.CommandArgs;                       
                        // The message is sent only after the stored id has changed.
                        SendMessage(new MsgFmlTaskChange(Convert.ToInt32(Provider.CommandArgs)));
                        break;
                    }                
                default:
                    // Unknown command names are ignored.
                    return;
            }           
        }
    }

    /// <summary>
    /// 题目任务改变的消息
    /// </summary>
    public class MsgFmlTaskChange
    {
        /// <summary>
        /// The newly selected task id, carried to the message's receivers.
        /// </summary>
        public int TaskId { get; set; }

        public MsgFmlTaskChange(int taskId)
        {
            TaskId = taskId;
        }
    }
}
