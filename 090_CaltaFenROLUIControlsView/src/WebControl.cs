using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.UI.Controls.View
{
    /// <summary>
    /// Base of the web controls that carry a client model: the element is written with an "entry"
    /// attribute naming the client model (ClientModelDefine) and an "opt" attribute holding
    /// {options:...}, the Options of the control as JSON (model name, model and provider types,
    /// the domains the model lives in, bindings and the control's own settings).
    /// </summary>
    public class WebControl : System.Web.UI.WebControls.WebControl
    {
        public const string OPT_MODELNAME = "ModelName";
        public const string OPT_MODELTYPE = "ModelType";
        public const string OPT_PROVIDERTYPE = "ProviderType";
        public const string OPT_DOMAINS = "Domains";
        public const string OPT_BINDS = "Binds";
        public const string OPT_DATA = "Data";
        public const string OPT_PASSIVELOADDATA = "PassiveLoadData";

        /// <summary>
        /// The options sent to the client model.
        /// </summary>
        protected JsonObject _options = new JsonObject();

        public JsonObject Options
        {
            get { return _options; }
        }

        /// <summary>
        /// The client model the element starts; nothing is written for the model while it is null.
        /// </summary>
        public string ClientModelDefine { get; set; }

        public string ModelName
        {
            get { return _options[OPT_MODELNAME] as string; }
            set { _options[OPT_MODELNAME] = value; }
        }

        public string ModelType
        {
            get { return _options[OPT_MODELTYPE] as string; }
            set { _options[OPT_MODELTYPE] = value; }
        }

        public virtual string ProviderType
        {
            get { return _options[OPT_PROVIDERTYPE] as string; }
            set { _options[OPT_PROVIDERTYPE] = value; }
        }

        /// <summary>
        /// The domains of the model as a script array, e.g. "['Share']"; the pages also give one
        /// domain by its bare name ("Client"), which stands for the array of that one name.
        /// </summary>
        public string Domains
        {
            get { return (string)(_options[OPT_DOMAINS] as JsonArray); }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _options.Remove(OPT_DOMAINS);
                    return;
                }
                _options[OPT_DOMAINS] = value.TrimStart().StartsWith("[") ? (JsonArray)value : new JsonArray { value };
            }
        }

        /// <summary>
        /// When true the client model waits to be asked before it loads its data.
        /// </summary>
        public bool PassiveLoadData
        {
            get { return _options[OPT_PASSIVELOADDATA] is bool && (bool)_options[OPT_PASSIVELOADDATA]; }
            set { _options[OPT_PASSIVELOADDATA] = value; }
        }

        /// <summary>
        /// Fills the options the page left unset: a control without a model name names its model
        /// after its own id.
        /// </summary>
        protected virtual void DefaultOptions()
        {
            if (string.IsNullOrEmpty(ModelName) && !string.IsNullOrEmpty(ID))
            {
                ModelName = ID;
            }
        }

        /// <summary>
        /// Writes the entry and opt attributes into a start tag the control writes itself.
        /// </summary>
        protected void RenderModelAttr(HtmlTextWriter writer)
        {
            DefaultOptions();
            if (ClientModelDefine == null)
            {
                return;
            }
            writer.Write(" entry='" + HttpUtility.HtmlAttributeEncode(ClientModelDefine) + "'");
            writer.Write(" opt='" + HttpUtility.HtmlAttributeEncode("{options:" + _options + "}") + "'");
        }
    }
}
