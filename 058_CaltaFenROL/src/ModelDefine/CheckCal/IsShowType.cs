/*
 * A plain holder for four display flags: error, warning, prompt and report. The parameterless
 * constructor leaves all four false.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class IsShowType
    {
        public bool IsShowError;
        public bool IsShowWarn;
        public bool IsShowPrompt;
        public bool IsShowReport;
        public IsShowType(){}
        public IsShowType(bool isShowError, bool isShowWarn, bool isShowPrompt, bool isShowReport)
        {
            this.IsShowError = isShowError;
            this.IsShowWarn = isShowWarn;
            this.IsShowPrompt = isShowPrompt;
            this.IsShowReport = isShowReport;
        }
    }
}
