/*
 * Client timer the wizard uses to poll a job. WizardTimerModel listens for MsgTimerStartEnd, which
 * sets the provider's interval and job GUID. Each time Interval is called, it parses the stored
 * GUID and sends MsgTimerIsUp with it and TimeInterval. WizardProcessForm answers that message by
 * checking the job state and sends an interval of -1 to stop polling.
 */
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class WizardTimerProvider : TimerProvider, IWizardTimerProvider
    {
        #region IWizardFormProvider成员

        public string Guid { get; set; }

        public int TimeInterval { get; set; }
        #endregion
    }

    [ModelAttribute]
    public class WizardTimerModel : Model<IWizardTimerProvider>, ITimer
    {
        public const string DefaultModelType = "CaltaFen.ROL.UI.Common.Wizard.WizardTimerForm";
        public const string DefaultModelName = "UIWizardTimerForm";
        public const string DefaultProviderType = "CaltaFen.ROL.UI.Common.Wizard.IWizardTimerProvider";
        public const string DefaultDomainId = "Client_UIWizardTimer";
        public const string DefaultTimerDomainId = "Client_UIWizard";
        public const string DefaultClientType = "UIClientWizardTimer";
        public const string DefaultTimerClientJs = "~/Modules/Common/Wizard/WizardTimer.js";

        #region 处理向导相关时事件

        public override void OnLoad(System.Web.HttpContext context)
        {
            this.Register<MsgTimerStartEnd>(this.OnTimerStartEnd);
            base.OnLoad(context);
        }

        #region 消息
        protected void OnTimerStartEnd(object sender, MsgTimerStartEnd msg)
        {
            this.Provider.Interval = msg.Interval;
            this.Provider.Guid = msg._Guid.ToString();
        }
        #endregion

        #region 接口方法

        public void Interval()
        {
            // new Guid throws if Provider.Guid is null or not a GUID string, so Interval must only
            // run after a start message has set it.
            Guid wizardGuid = new Guid(this.Provider.Guid);
            this.SendMessage(new MsgTimerIsUp(wizardGuid, this.Provider.TimeInterval));
        }
        #endregion
        #endregion
    }
}
