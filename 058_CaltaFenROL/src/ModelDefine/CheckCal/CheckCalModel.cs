/*
 * Backs a formula-scheme picker: it lists the schemes a task offers as option HTML and hands the
 * user's pick back when asked. OnLoad registers onInitData and onGetResult. Given a StepInfo,
 * onInitData fills AddOptionHtml from GetFormulaList for the task it carries; given a scheme id as
 * an int, it writes one option into SetResult. GetFormulaList narrows the task's schemes by read
 * authority, then by the domain id, and for the CWPickUp choose type also by the financial-extract
 * flag. ChooseType steers both that filtering and the handling of the result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// Holds the values exchanged between the page and FmlChooseForm: option HTML, the selected
    /// result, a single preset option, an alert text and the choose type.
    /// </summary>
    public class FmlChooseFormProvider : WebFromProvider, IFmlChooseFormProvider
    {
        public string AddOptionHtml { get; set; }//option
        public string[] Result { get; set; }//返回结果
        public string SetResult { get; set; }

        public string AlertMsg { get; set; }
        public string ChooseType { get; set; }

    }

    [Model]
    public class FmlChooseForm : WebForm<IFmlChooseFormProvider>
    {
        public FmlChooseForm(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }        
        public override void OnLoad(HttpContext context)
        {                                    
            base.Register<MsgInitData>(onInitData);
            base.Register<MsgGetResultRequest>(onGetResult);            
        }

        protected List<FormulaSchemeDefine> GetFormulaList(int taskId, string type)
        {
            var FormulaList = DefaultDataAccessProvider
                              .NewRunTimeViewCtlWithAuthority(Context)
                              .GetAllFormulaSchemeDefines(taskId);

            // When the task has no schemes, an empty list is returned rather than null, so callers
            // can test Count alone.
            if (FormulaList == null || FormulaList.Count == 0)
            {
                return new List<FormulaSchemeDefine>();
            }
            List<FormulaSchemeDefine> formulaSchemeDefines = new List<FormulaSchemeDefine>(FormulaList.Count);
            foreach (var formulaSchemeDefine in FormulaList)
            {
                // Schemes the current user may not read are dropped first. The domain id then
                // decides which usage flag must also be set.
                if (DataAuthority.CanReadScheme(Context, formulaSchemeDefine.ID))
                {
                    // Example: in Client_DataCal, a readable scheme with UseCalculate false is
                    // left out even if UseCheck is true. Any domain other than the two named ones
                    // keeps every readable scheme.
                    if (Domain.Id == "Client_DataCal")
                    {
                        if (formulaSchemeDefine.UseCalculate)
                        {
                            formulaSchemeDefines.Add(formulaSchemeDefine);
                        }
                    }
                    else if (Domain.Id == "Client_DataCheck")
                    {
                        if (formulaSchemeDefine.UseCheck)
                        {
                            formulaSchemeDefines.Add(formulaSchemeDefine);
                        }
                    }
                    else
                    {
                        formulaSchemeDefines.Add(formulaSchemeDefine);
                    }
                }
            }

            // CWPickUp adds a second filter on top of the domain filter, so a scheme must pass
            // both to be returned.
            if (type == "CWPickUp")
            {
                List<FormulaSchemeDefine> returnFormulaSchemeDefines = new List<FormulaSchemeDefine>(FormulaList.Count);
                foreach (var returnFormulaSchemeDefine in formulaSchemeDefines)
                {
                    if (returnFormulaSchemeDefine.UseFinacialExtract)
                    {
                        returnFormulaSchemeDefines.Add(returnFormulaSchemeDefine);
                    }
                }
                return returnFormulaSchemeDefines;
            }
            else
            {
                return formulaSchemeDefines;
            }
        }

        protected void onInitData(object sender, MsgInitData msg)        
        {
            if (msg.Info is StepInfo)
            {
                StepInfo info = msg.Info as StepInfo;

                if (info == null)
                {
                    throw new ApplicationException("步骤信息为空");
                }
                // The step payload must be a dictionary holding a TaskId entry. Another type makes
                // the cast throw, and a missing key makes the indexer throw.
                Dictionary<string, object> _selectedTask = (Dictionary<string, object>)info._info;

                if (_selectedTask == null)
                {
                    throw new ApplicationException("任务选择为空");
                }

                int taskId = Convert.ToInt32(_selectedTask["TaskId"]);
                List<FormulaSchemeDefine> defineList = GetFormulaList(taskId, Provider.ChooseType);

                StringBuilder sb = new StringBuilder();
                // With no schemes, only AlertMsg is set and AddOptionHtml keeps its old value. For
                // CWPickUp the message names financial schemes.
                if (defineList == null || defineList.Count == 0)
                {
                    Provider.AlertMsg = "错误，没有找到" + (Provider.ChooseType == "CWPickUp" ? "财务" : "") + "公式方案";
                    return;
                }
                foreach (FormulaSchemeDefine define in defineList)
                {
                    sb.Append(GetOptionString(define.ID.ToString(), "", define.Title));
                }

                Provider.AddOptionHtml = sb.ToString();
            }
            else if (msg.Info is int)
            {
                // Zero counts as no selection and leaves SetResult unchanged.
                int formulaSchemeDefineid = Convert.ToInt32(msg.Info);
                if (formulaSchemeDefineid == 0)
                {
                    return;
                }

                IFormulaDefinitionsManager manager = FormulaDefinitionsManagerFactory.NewInstance();

                //直接返回选择的东西，不进入模型窗口
                FormulaSchemeDefine FormSchemeDefine = manager.getRuntimeController().QueryFormulaSchemeDefine(formulaSchemeDefineid);
                //查询不到选择的公式方案
                //没有财务提取任务的公式方案不让用户选择
                if (FormSchemeDefine == null || !FormSchemeDefine.UseFinacialExtract)
                {
                    return;
                }
                // SetResult gets one option element in the same format as the list options, with
                // the scheme id as value and an empty tag.
                string tmpStr = GetOptionString(FormSchemeDefine.ID.ToString(), "", FormSchemeDefine.Title);
                Provider.SetResult = tmpStr;
            }
        }        

        /// <summary>
        /// Builds one option element by plain concatenation; value and tag are inserted as given,
        /// and the text is HTML-encoded.
        /// </summary>
        private string GetOptionString(string value, string tag, string html)
        {
            StringBuilder optionString = new StringBuilder();
            optionString.Append("<option value='").Append(value);
            optionString.Append("' tag='").Append(tag);
            optionString.Append("'>").Append(HttpUtility.HtmlEncode(html)).Append("</option>");
            return optionString.ToString();

        }

        protected void onGetResult(object sender, MsgGetResultRequest msg)
        {
            var result = Provider.Result;

            // Only requests naming this model are answered. The result array is passed on as the
            // page left it.
            if (msg.ModelName == Name)
            {
                // For CWPickUp, the first result is also stored in session as CwFmlSchemeId, so
                // Result must hold at least one entry that converts to an int.
                if (Provider.ChooseType == "CWPickUp")
                {
                    // 将财务提取的公式方案设置到session
                    HttpContext.Current.Session["CwFmlSchemeId"] = Convert.ToInt32(Provider.Result[0]);
                }
                SendMessage(new MsgGetResult(Provider.Result, Name));
            }
        }

        public override void Command()
        {
            // No command is handled here; the form works only through the messages registered in
            // OnLoad.
            return;
        }
    }
}
