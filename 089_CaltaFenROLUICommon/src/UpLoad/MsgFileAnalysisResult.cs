/*
 * Reports whether a file analysis succeeded, along with its error message; both values are set
 * once in the constructor and are read-only afterwards.
 */
namespace CaltaFen.ROL.UI.Common.UpLoad
{
    public class MsgFileAnalysisResult
    {
        public bool IsSuccess { get; private set; }

        public string ErrorMsg { get; private set; }

        public MsgFileAnalysisResult(bool isSuccess, string errorMsg)
        {
            this.ErrorMsg = errorMsg;

            this.IsSuccess = isSuccess;
        }
    }
}
