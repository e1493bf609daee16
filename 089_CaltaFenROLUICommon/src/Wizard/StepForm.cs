/*
 * Wizard step forms that relay messages between the wizard and the custom control loaded in a
 * step. The wizard's MsgStepResultRequest is passed on as MsgCtrlResultRequest. The control's
 * MsgCtrlResultResponse is validated and returned as MsgStepResultResponse. MsgCtrlLoaded is
 * answered with MsgCtrlInitRequest holding all cached results, and MsgReloadStep sets the
 * provider's reload URL. Every handler acts only on messages whose StepNum equals the provider's
 * and ignores the rest.
 */
using System;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using System.Web;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class StepProvider : WebFromProvider, IStepProvider
    {
        public int StepNum { get; set; }

        /// <summary>
        /// Set by ReloadStep to the control URL the client should reload.
        /// </summary>
        public string ReloadCtrl { get; set; }

        public string AlertMessage { get; set; }

        public string OtherInfo { get; set; }
    }

    public class CustomEntityProvider : StepProvider, ICustomEntityProvider
    {
        public string[] EntityKeys { get; set; }
    }

    [Model.Common.Model]
    public class StepForm<T> : WebForm<T> where T : class, IStepProvider
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            this.Register<MsgStepResultRequest>(OnResultRequest);
            this.Register<MsgReloadStep>(OnReloadStep);
            this.Register<MsgCtrlResultResponse>(OnCtrlResultReponse);
            this.Register<MsgCtrlLoaded>(OnCtrlLoaded);            
        }

        public virtual object[] GetAllResultValue()
        {
            return ResultCach.GetAllResultValue();
        }

        private WizardResultCach _resultCach;

        /// <summary>
        /// Created on first use from the current HTTP session and then kept for this form.
        /// </summary>
        private WizardResultCach ResultCach
        {
            get
            {
                if (_resultCach == null)
                {
                    _resultCach = new WizardResultCach(HttpContext.Current.Session);
                }
                return _resultCach;
            }
        }

        private void OnCtrlLoaded(object sender, MsgCtrlLoaded msg)
        {
            if (msg.StepNum == this.Provider.StepNum)
            {
                MsgCtrlInitRequest msgRes = new MsgCtrlInitRequest();
                msgRes.StepNum = msg.StepNum;
                // The loaded control receives every cached step result as its init parameters.
                msgRes.InitParam = this.GetAllResultValue();
                this.SendMessage(msgRes);
            }
        }

        private void OnCtrlResultReponse(object sender, MsgCtrlResultResponse msg)
        {
            if (msg.StepNum == this.Provider.StepNum)
            {
                // A control-side error wins: the result is dropped and the control's message is
                // passed on. Otherwise ValidationResult can still reject the result; its text goes
                // out with the result, and an empty string means success.
                if (string.IsNullOrEmpty(msg.ValidationErrorMsg))
                {
                    string errMsg = this.ValidationResult(msg.StepResult);
                    this.SendMessage(new MsgStepResultResponse(msg.StepNum, msg.StepResult, errMsg));
                }
                else
                {
                    this.SendMessage(new MsgStepResultResponse(msg.StepNum, null, msg.ValidationErrorMsg));
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; returning empty text accepts any result.
        /// </summary>
        protected virtual string ValidationResult(object result)
        {
            return string.Empty;
        }

        private void OnReloadStep(object sender, MsgReloadStep msg)
        {
            if (this.Provider.StepNum == msg.StepNum)
            {
                this.ReloadStep(sender, msg);
            }
        }

        protected virtual void ReloadStep(object sender, MsgReloadStep msg)
        {
            // Element 0 of the message must hold the wizard parameters as text; this step's own
            // parameters are then looked up by its StepNum.
            WizardParam param = (WizardParam)msg.StepResultValue[0].ToString();
            StepParam stepParam = param.StepParams[msg.StepNum];
            string symbol = "&";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Example: CtrlUrl ~/a.ascx with step 2 and domain D gives
            // ~/a.ascx?StepNum=2&Domain=D, while ~/a.ascx?x=1&Domain=E gives
            // ~/a.ascx?x=1&Domain=E&StepNum=2.
            if (stepParam.CtrlUrl.IndexOf("?") == -1)
            {
                symbol = "?";
            }
            sb.Append(stepParam.CtrlUrl).Append(symbol).Append("StepNum").Append("=").Append(msg.StepNum);
            // Any occurrence of Domain anywhere in the URL, even inside another name, stops the
            // domain parameter from being added.
            if (stepParam.CtrlUrl.IndexOf("Domain") == -1)
            {
                sb.Append("&").Append("Domain").Append("=").Append(stepParam.DomainName);
            }
            T provider = this.Provider;
            provider.ReloadCtrl = sb.ToString();
        }

        private void OnResultRequest(object sender, MsgStepResultRequest msg)
        {
            if (this.Provider.StepNum == msg.StepNum)
            {
                this.ResultRequest(msg);
            }
        }

        protected virtual void ResultRequest(MsgStepResultRequest msgStepResultRequest)
        {
            // By default the request is passed on to the step's control; subclasses can answer
            // directly instead.
            this.SendMessage(new MsgCtrlResultRequest(msgStepResultRequest.StepNum));
        }
    }

    /// <summary>
    /// Step that answers from the entity keys kept on its provider instead of asking a control.
    /// </summary>
    [Model.Common.Model]
    public class CustomEntityStep : StepForm<ICustomEntityProvider>
    {
        public const string CustomEntityStepJsUrl = "";
        /// <summary>
        /// Type names for this step's provider, model and client, plus its default model name.
        /// </summary>
        public const string DefaultProviderType = "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider";
        public const string DefaultModelType = "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep";
        public const string DefaultClientType = "UIClientCustomEntityStep";
        public const string DefaultModelName = "CustomEntity";

        protected override void ResultRequest(MsgStepResultRequest msgStepResultRequest)
        {
            // The base dispatcher has already matched the step number, so this check repeats it.
            // Null or empty keys give a null result with a no-selection message; otherwise the key
            // array itself is the result.
            if (msgStepResultRequest.StepNum == this.Provider.StepNum)
            {
                if (this.Provider.EntityKeys == null || this.Provider.EntityKeys.Length == 0)
                {
                    this.SendMessage(new MsgStepResultResponse(this.Provider.StepNum, null, "没有进行任何选择！"));
                }
                else
                {
                    this.SendMessage(new MsgStepResultResponse(this.Provider.StepNum, this.Provider.EntityKeys, null));
                }
            }
        }
    }
}
