/*
 * Property bag that WizardForm reads and writes to exchange wizard state and client instructions.
 * It holds step numbers and totals as strings, per-step flag arrays, button status pairs, and
 * commands such as LoadNextStep, HideProcessStep and CloseWizardAndToDefaultUrl.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardProvider : WebFromProvider, IWizardProvider
    {
        public string AlertMessage { get; set; }//向导显示弹出信息
        public string[] LoadNextStep { get; set; }//ClientPane版本
        public string[] LoadPrevStep { get; set; }//ClientPane版本
        public string CloseWizardAndToDefaultUrl { get; set; }//完成向导时关闭页面跳转到默认页面

        public string LoadProcessStep { get; set; }//ClientPane版本
        public string[] HideProcessStep { get; set; }//ClientPane版本

        public string WizardName { get; set; }//向导窗体名称
        public string QuitUrl { get; set; }//退出Url
        public string ChangeNextBtnTitle { get; set; }//改变下一步按钮的显示标题
        public string ChangeWizardTitle { get; set; }//改变主体内容部分的标题（ContentTitle）

        /// <summary>
        /// Each status is a two-element array; WizardForm only assigns {true, true} or {false,
        /// true}.
        /// </summary>
        public bool[] ChangeNextBtnStatus { get; set; }
        public bool[] ChangePrevBtnStatus { get; set; }
        public bool[] ChangeFinishBtnStatus { get; set; }
        public bool[] ChangeCancelBtnStatus { get; set; }

        /// <summary>
        /// Kept as strings; WizardForm converts them with Convert.ToInt32 on every read.
        /// </summary>
        public string TotalStep { get; set; }
        public string CurrentStep { get; set; }
        public string InitStepTemp { get; set; }

        /// <summary>
        /// 是否往下个步骤填值的标志数组变量
        /// </summary>
        public bool[] IsEachStepResultUpdate { get; set; }
        /// <summary>
        /// 每个步骤是否已经加载
        /// </summary>
        public bool[] IsEachStepLoaded { get; set; }
    }
}
