/*
 * Web form model that, on the first request, clears cached wizard results and opens the analysis
 * task wizard in a popup window. DealAnalysisTest builds seven step descriptors in order. Each one
 * pairs a step index, the shared step host control, a content control URL, a title and a model
 * descriptor, alongside a separate progress descriptor. PopWizardForm wraps them, together with
 * analysis parameters and a return page, into a wizard parameter. It stores the wizard parameter's
 * string form and a creation type in the domain's user state, then sends a window-open message for
 * the wizard control. Postbacks do nothing.
 */
using System;
using System.Web;
using System.Text;
using System.Collections.Generic;

using CaltaFen.ROL.Authority;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Config;
using CaltaFen.ROL.UI.Model.Channel;
using CaltaFen.ROL.UI.Model.ModelParser;
using CaltaFen.ROL.UI.Model.Common;

using CaltaFen.Nep.Security;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.TaskSelect;


using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;

using ModelInfo = CaltaFen.ROL.UI.Common.Wizard.ModelInfo;


namespace CaltaFen.ROL.UI.DataInput.Analysis
{

    /// <summary>
    /// 弹出分析任务向导的模型
    /// </summary>
    [ModelAttribute]
    public class AnalysisPopModel : WebForm<IAnalysisPopWindowProvider>
    {
        #region " 构造函数 "

        public AnalysisPopModel(string name,ScopeCode scope)
            : base(name, scope)
        {

        }

        #endregion

        public override void OnLoad(HttpContext context)
        {
            // Runs only on the initial request, so postbacks neither reset the cache nor reopen
            // the wizard.
            if (!this.IsPostBack)
            {
                ModuleInitPara.SetModuleTabInfo(this);
                // Any failure while clearing the session's cached wizard results is swallowed, so
                // the wizard still opens.
                try
                {
                    WizardResultCach cache = new WizardResultCach(HttpContext.Current.Session);
                    cache.UnRegisterResultValue();
                }
                catch (Exception)
                {
                    //无视cache的清理结果
                }

                //弹出分析窗口测试
                this.DealAnalysisTest();
            }
        }

        /// <summary>
        /// 分析任务向导
        /// </summary>
        /// <remarks>
        /// 步骤
        /// 1.选择分析任务的时期
        /// 2.选择分析任务的表单
        /// 3.选择分析任务的选项
        /// 4.选择分析表实体
        /// 5.选择基础任务时期
        /// 6.选择基础任务单位
        /// 7.选择数据分区
        /// </remarks>
        private void DealAnalysisTest()
        {
            //分析表表单选择
            string formConfUrl = "~/Modules/DataInput/PastDataQuery/FormChooseCtrl.ascx?Domains=Client_UIWizard";
            string formTitle = "分析表表单选择";
            // The progress model for the wizard's processing page. It is attached through
            // ProcessParam rather than as a numbered step.
            ModelInfo mi_Form = new ModelInfo("UIWizardProcessForm", "CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm", "CaltaFen.ROL.UI.Common.Wizard.IWizardProcessProvider", "Client_UIWizard", "UIClientWizardProcessStep");
            ProcessParam processParam = new ProcessParam(mi_Form, "~/Modules/Common/Wizard/WizardProcessForm.ascx", "分析进度");

            //分析任务时期选择
            string taskSelectUrl = "~/Modules/Common/Wizard/TaskSelect/TaskPeriod.ascx?Domains=['Client_UIWizard']&taskSelectType=Analysis";
            ModelInfo mi_TaskPeriod = new ModelInfo(TaskSelectForWizard.StepModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", "Client_UIWizard", "UIClientWizardStep");
            // Step 0 hosts the task and period chooser. Every step uses the same WizardStepForm
            // host and the Client_UIWizard domain and differs only in content URL, title and
            // model.
            StepParam formStepParam = new StepParam(0, "~/Modules/Common/Wizard/WizardStepForm.ascx", taskSelectUrl, "分析任务时期选择", "", mi_TaskPeriod);

            #region 分析任务表单选择
            ModelInfo storageModelInfo = new ModelInfo("UIWizardStepFormFormChoose", "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", "Client_UIWizard", "UIClientWizardStep");
            // Step 1 shows the form chooser URL built above, whose Domains query names the same
            // wizard domain.
            StepParam stepParam_Form = new StepParam(1, "~/Modules/Common/Wizard/WizardStepForm.ascx", formConfUrl, formTitle, "", storageModelInfo);
            #endregion

            ModelInfo mi_AnalysisOption = new ModelInfo(AnalysisOptionForm.ModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", "Client_UIWizard", "UIClientWizardStep");
            StepParam stepParam_AnalysisOption = new StepParam(2, "~/Modules/Common/Wizard/WizardStepForm.ascx", "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisOption.ascx", "分析选项", "", mi_AnalysisOption);

            ModelInfo mi_AnalysisGrid = new ModelInfo(AnalysisGridForm.ModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", "Client_UIWizard", "UIClientWizardStep");
            StepParam stepParam_AnalysisGrid = new StepParam(3, "~/Modules/Common/Wizard/WizardStepForm.ascx", "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisGrid.ascx", "分析表实体", "", mi_AnalysisGrid);

            //基础任务时期选择
            string periodEntityUrl = this.GetEntityUrl("Client_UIWizard", "Period");
            ModelInfo mi_CustomEntityPeriod = new ModelInfo("CustomEntityPeriod", "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep", "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider", "Client_UIWizard", "UIClientCustomEntityStep");
            // Steps 4 and 5 use the generic entity selector with model name prefixes Period and
            // Dw. The same prefix is also passed as the fifth StepParam argument, which is empty
            // for the other steps.
            StepParam stepParam_CustomEntityPeriod = new StepParam(4, "~/Modules/Common/Wizard/WizardStepForm.ascx",periodEntityUrl, "基础任务时期选择", "Period", mi_CustomEntityPeriod);

            //基础任务单位选择
            string dwEntityUrl = this.GetEntityUrl("Client_UIWizard", "Dw");
            ModelInfo mi_CustomEntityDw = new ModelInfo("CustomEntityDw", "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep", "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider", "Client_UIWizard", "UIClientCustomEntityStep");
            StepParam stepParam_CustomEntityDw = new StepParam(5, "~/Modules/Common/Wizard/WizardStepForm.ascx", dwEntityUrl, "基础任务单位选择", "Dw", mi_CustomEntityDw);

            ModelInfo mi_AnalysisDataAreaForm = new ModelInfo(AnalysisDataAreaForm.ModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", "Client_UIWizard", "UIClientWizardStep");
            StepParam stepParam_AnalysisDataArea = new StepParam(6, "~/Modules/Common/Wizard/WizardStepForm.ascx", "~/Modules/DataInput/DataInput/AnalysisTable/AnalysisDataAreaForm.ascx", "数据分区选择", "", mi_AnalysisDataAreaForm);
            
            // Array positions match the step indexes 0 to 6 given in each StepParam.
            StepParam[] stepParams = new StepParam[7] { formStepParam, stepParam_Form, stepParam_AnalysisOption, stepParam_AnalysisGrid, stepParam_CustomEntityPeriod, stepParam_CustomEntityDw, stepParam_AnalysisDataArea };

            this.PopWizardForm(stepParams, processParam);
        }

        /// <summary>
        /// 获取实体选择页面的URL
        /// </summary>
        private string GetEntityUrl(string domainId, string modelNamePrefix)
        {
            // ToBinary turns this date into a 64-bit integer for the query string, and
            // DateTime.FromBinary turns that integer back into the same value and kind.
            DateTime dtQueryVersionDate = TableDefine.AllVersionsDate;

            StringBuilder sb = new StringBuilder(100);
            // Example for domain Client_UIWizard and prefix Dw: the selector path followed by
            // ?Domains=['Client_UIWizard']&DisplayMode=1&QueryVersionDate=(binary
            // date)&ModelNameBase=Dw.
            sb.Append("~/Modules/Entity/EntityTree/SelectEntitys.ascx?Domains=['");
            sb.Append(domainId).Append("']");
            sb.Append("&DisplayMode=1");
            sb.Append("&QueryVersionDate=").Append(dtQueryVersionDate.ToBinary());
            sb.Append("&ModelNameBase=").Append(modelNamePrefix);

            return sb.ToString();
        }

        /// <summary>
        /// 弹出分析任务向导窗口
        /// </summary>
        /// <param name="stepParams"></param>
        /// <param name="processParam"></param>
        private void PopWizardForm(StepParam[] stepParams, ProcessParam processParam)
        {
            // The top-level wizard model, in the same Client_UIWizard domain as the step and
            // progress models.
            ModelInfo mi = new ModelInfo("UIWizardForm", "CaltaFen.ROL.UI.Common.Wizard.WizardForm", "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider", "Client_UIWizard", "UIClientWizard");
            AnalyzeParams analyParams = new AnalyzeParams(10123);
            
            string returnPage = global::Portal.API.Config.SSOGetDefultPageUrl();

            // The wizard parameter is stored as a string under StepTempConfig. The cast of
            // UserState throws if it is not a Dictionary<string, object>.
            WizardParam wizParas = new WizardParam(stepParams, processParam, analyParams, "分析任务", returnPage, mi);

            ((Dictionary<string, object>)this.Domain.UserState)["StepTempConfig"] = wizParas.ToString();

            //设置窗口打开模式与相关属性
            WebWindowDefine windowDefine = new WebWindowDefine("", this.ResolveControlUrl("~/Modules/Common/Wizard/WizardForm.ascx"), true);
            // Opens the wizard host control as a resizable window, 710 wide and 510 high, with
            // only a close button.
            windowDefine.Width = 710;
            windowDefine.Height = 510;
            windowDefine.Resizable = true;
            // CreateType is set to 0 in the same user state before the window-open message is sent
            // to the client.
            windowDefine.Buttons = "close";

            ((Dictionary<string, object>)this.Domain.UserState)["CreateType"] = 0;
            //向客户端发送消息
            this.SendMessage(new MSGWindowOpen(windowDefine));
        }
    }
}
