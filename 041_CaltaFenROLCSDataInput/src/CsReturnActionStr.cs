using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// Function set to return ActionStr
    /// </summary>
    public class CsReturnActionStr
    {
        /// <summary>
        /// Joins with a dot, so "ModelNAnalysisSelectModal" and "Submit" give
        /// "ModelNAnalysisSelectModal.Submit", the form used by Action calls.
        /// </summary>
        public string ReturnActionStr(string modelName, string actionStr)
        {
            return modelName + "." + actionStr;
        }
    }
}
