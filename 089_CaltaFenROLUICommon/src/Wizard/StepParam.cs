/*
 * A ModelInfo for one wizard step, holding its number, step URL, title, control URL and a
 * free-form OtherInfo string. The constructor copies the ModelInfo fields from an existing
 * instance, which must not be null. The implicit conversion from JSON returns a StepParam, or null
 * for a null or empty string.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    public class StepParam : ModelInfo
    {
        /// <summary>
        /// Key strings for StepNum, StepUrl, CtrlUrl and OtherInfo; StepTitle has none.
        /// </summary>
        public const string StepNumStr = "StepNum";
        public const string StepUrlStr = "StepUrl";
        public const string CtrlUrlStr = "CtrlUrl";
        public const string OtherInfoStr = "OtherInfo";
        public int StepNum { get; set; }
        public string StepUrl { get; set; }
        public string StepTitle { get; set; }
        public string CtrlUrl { get; set; }
        public string OtherInfo { get; set; }

        public StepParam() { }

        /// <summary>
        /// Parameters run step URL, control URL, then title, which is not the order the properties
        /// are declared in, so callers must pass them by this order.
        /// </summary>
        public StepParam(int stepNum, string stepUrl, string ctrlUrl, string stepTitle, string otherInfo, ModelInfo modelInfo)
            : base(modelInfo.ModelName, modelInfo.ModelType, modelInfo.ProviderType, modelInfo.DomainName, modelInfo.ClientModelType)
        {
            this.StepNum = stepNum;
            this.StepUrl = stepUrl;
            this.CtrlUrl = ctrlUrl;
            this.StepTitle = stepTitle;
            this.OtherInfo = otherInfo;
        }

        public override string ToString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Serialize(this);
        }
        public static implicit operator StepParam(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            return serializer.Deserialize<StepParam>(json);
        }
    }
}
