/*
 * Renders a span bound to the ITimer client model, with ITimerProvider as its provider. It keeps
 * its timer domain and interval in the shared Options dictionary.
 */
using System;
using System.Web.UI;

namespace CaltaFen.ROL.UI.Controls.View
{
    [ToolboxData("<{0}:WebTimerControl runat=server></{0}:WebTimerControl>")]
    public class WebTimerControl : WebControl
    {
        /// <summary>
        /// 获取或设置计时器区域名称。
        /// </summary>
        public const string OPT_TIMERDOMAIN = "timerDomain";

        /// <summary>
        /// 计时器间隔(单位:秒)。
        /// </summary>
        public const string OPT_INTERVAL = "interval";

        public WebTimerControl()
        {
            // The model and provider types go into Options as Type objects under the base option
            // keys, rather than through the ProviderType string the other controls use.
            Options[OPT_MODELTYPE] = typeof (ITimer);
            Options[OPT_PROVIDERTYPE] = typeof(ITimerProvider);
            ClientModelDefine = typeof (ITimer).FullName + "Model";
        }

        /// <summary>
        /// 显示样式
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write("<span id='" + this.ClientID + "' ");
            RenderModelAttr(writer);
            writer.Write(" >");
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
            writer.Write("</span>");
        }

        /// <summary>
        /// 获取或设置计时器区域名称。
        /// </summary>
        public string TimerDomain
        {
            get { 
                // Returns null when the key is absent or its value is not a string.
                if (this.Options.ContainsKey(OPT_TIMERDOMAIN))
                    return this.Options[OPT_TIMERDOMAIN] as String;
                return null;
            }
            set { this.Options[OPT_TIMERDOMAIN] = value; }
        }

        /// <summary>
        /// 计时器间隔(单位:毫秒)。
        /// </summary>
        public long Interval
        {
            get
            {
                // The unboxing cast needs a stored long. The setter always stores one, but an int
                // placed under this key by other code would throw InvalidCastException. An absent
                // key reads as 0.
                if (this.Options.ContainsKey(OPT_INTERVAL))
                    return (long)this.Options[OPT_INTERVAL];
                return 0;
            }
            set { this.Options[OPT_INTERVAL] = value; }
        }
    }
}
