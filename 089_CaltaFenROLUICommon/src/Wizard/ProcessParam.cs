/*
 * A ModelInfo that also carries a process URL and title. The copying constructor takes the five
 * ModelInfo fields from an existing instance, which therefore must not be null. The implicit
 * string conversion is redefined so that deserializing yields a ProcessParam with ProcessUrl and
 * ProcessTitle filled, or null for a null or empty string.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class ProcessParam : ModelInfo
    {
        public ProcessParam() { }

        public string ProcessUrl { get; set; }

        public string ProcessTitle { get; set; }

        public ProcessParam(ModelInfo modelInfo, string processUrl, string processTitle)
            : base(modelInfo.ModelName, modelInfo.ModelType, modelInfo.ProviderType, modelInfo.DomainName, modelInfo.ClientModelType)
        {
            this.ProcessUrl = processUrl;
            this.ProcessTitle = processTitle;
        }

        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            return serializer.Serialize(this);
        }

        public static implicit operator ProcessParam(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<ProcessParam>(json);
        }
    }
}
