/*
 * Carries the outcome of one wizard step back to the caller: an error flag and message, whether
 * the client should cache the result, and the StepInfo to cache. ToString serializes the public
 * properties to JSON with JavaScriptSerializer. A precomputed JSON string of an empty result is
 * kept for callers that do not fetch step values.
 */
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.FmlRun
{
    public class StepResult
    {
        private static readonly StepResult _defaultValue;//设置默认值，当不获取单步值时
        private static readonly string _defaultStr;//设置默认值，当不获取单步值时
     
        /// <summary>
        /// Runs once before first use; _defaultStr is computed from _defaultValue here, so
        /// GetDefaultValueString never serializes again.
        /// </summary>
        static StepResult()
        {
            _defaultValue=new StepResult(false, false, string.Empty, null);
            _defaultStr = _defaultValue.ToString();
        }

        public static string GetDefaultValueString()
        {
            return _defaultStr;
        }

        public ModelDefine.CheckCal.StepInfo StepInfo { get; private set; }

        public bool IsSaveResultInClientCache { get; private set; }

        public string ErrorMsg { get; private set; }

        public bool HasError { get; private set; }

        public StepResult(bool hasError, bool isSaveResultInClientCache, string errorMsg, ModelDefine.CheckCal.StepInfo stepInfo)
        {
            HasError = hasError;
            ErrorMsg = errorMsg;
            IsSaveResultInClientCache = isSaveResultInClientCache;
            StepInfo = stepInfo;
        }

        /// <summary>
        /// Both flags are derived: a null or empty errorMsg means no error, and caching is on
        /// exactly when stepInfo is non-null, so ("", info) gives HasError false and
        /// IsSaveResultInClientCache true.
        /// </summary>
        public StepResult(string errorMsg, ModelDefine.CheckCal.StepInfo stepInfo)
        {
            HasError = !string.IsNullOrEmpty(errorMsg);
            IsSaveResultInClientCache = (stepInfo != null);
            StepInfo = stepInfo;
            ErrorMsg = errorMsg;
        }

        public StepResult(ModelDefine.CheckCal.StepInfo stepInfo)
        {
            StepInfo = stepInfo;
            ErrorMsg = string.Empty;
            HasError = false;
            IsSaveResultInClientCache = (stepInfo != null);
        }

        public StepResult()
        {
            HasError = false;
            ErrorMsg =string.Empty;
            IsSaveResultInClientCache = false;
            StepInfo = null;
        }

        public override string ToString()
        {
            JavaScriptSerializer json = new JavaScriptSerializer();
            return json.Serialize(this);
        }
    }
}
