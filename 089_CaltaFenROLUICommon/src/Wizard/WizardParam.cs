/*
 * The whole wizard configuration, layered on the ModelInfo fields. It holds the step list, a
 * process step, an initial parameter object, a title, and a URL to go to on quit. It also holds
 * whether the wizard may finish by itself once the process completes. It serializes to JSON like
 * ModelInfo and has its own implicit conversion back.
 */
using System;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    #region WizardInfo

    public class WizardParam : ModelInfo
    {
        private StepParam[] _stepParams;

        public StepParam[] StepParams
        {
            get { return _stepParams; }
            // Only neighbouring steps are compared. For model names A, B, A the setter accepts.
            // For A, A, B it throws at i = 1, naming steps 1 and 0. Null or empty arrays are
            // stored without any check.
            set
            {
                if (value == null || value.Length == 0)
                {
                    _stepParams = value;
                    return;
                }
                string temp = value[0].ModelName;
                for (int i = 1; i < value.Length; i++)
                {
                    if (temp == value[i].ModelName)
                        throw new ApplicationException("异常：每一步模型名称不能相同！第" + i + "步与第" + (i - 1) + "步模型名相同！");
                    temp = value[i].ModelName;
                }
                _stepParams = value;
            }
        }

        public object WizardInitParam { get; set; }

        public ProcessParam ProcessParam { get; set; }

        public string WizardTitle { get; set; }

        public string QuitTransferUrl { get; set; }

        /// <summary>
        /// 处理工作流流程完成后，能否默认执行向导完成功能（不点完成按钮）
        /// </summary>
        public bool CanDefaultFinish { get; set; }

        public WizardParam()
        {
            // Set to false explicitly here; the other constructor leaves it at the bool default,
            // which is also false.
            CanDefaultFinish = false;
        }

        public WizardParam(StepParam[] stepParams, ProcessParam processParam, object wizardInitParam, string wizardTitle, string quitTransferUrl
            , ModelInfo modelInfo)
            : base(modelInfo.ModelName, modelInfo.ModelType, modelInfo.ProviderType, modelInfo.DomainName, modelInfo.ClientModelType)
        {
            this.WizardTitle = wizardTitle;
            this.StepParams = stepParams;
            this.WizardInitParam = wizardInitParam;
            this.QuitTransferUrl = quitTransferUrl;
            // Strips script text, so window.location.href='x.aspx'; becomes x.aspx. Every
            // semicolon and single quote anywhere in the URL is removed as well.
            if (!string.IsNullOrEmpty(quitTransferUrl))
            {
                this.QuitTransferUrl = this.QuitTransferUrl.Replace("window.location.href=", string.Empty);
                this.QuitTransferUrl = this.QuitTransferUrl.Replace(";", string.Empty);
                this.QuitTransferUrl = this.QuitTransferUrl.Replace("'", string.Empty);
            }
            this.ProcessParam = processParam;
        }

        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            return serializer.Serialize(this);
        }

        public static implicit operator WizardParam(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<WizardParam>(json);
        }
    }
    #endregion
}
