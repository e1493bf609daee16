namespace CaltaFen.ROL.UI.Common.Log
{
    /// <summary>
    /// How the log window of an operation looks: the title and presence of the button that
    /// downloads the operation's other file (its result), of the button that downloads the log
    /// file, whether closing the window returns to the default page, and how often (ms) the log
    /// is read again while the operation runs.
    /// </summary>
    public class LogWindowDefine
    {
        /// <summary>
        /// The default interval (ms) at which a log window reads the log again.
        /// </summary>
        public const int RefreshTimeSpan = 2000;

        public LogWindowDefine(string otherFileBtnTitle, bool hasOtherFileDownBtn, bool hasLogFileDownBtn,
            string logFileDownTitle, bool isReturnDefaultPageAfterClosed)
        {
            OtherFileBtnTitle = otherFileBtnTitle;
            HasOtherFileDownBtn = hasOtherFileDownBtn;
            HasLogFileDownBtn = hasLogFileDownBtn;
            LogFileDownTitle = logFileDownTitle;
            IsReturnDefaultPageAfterClosed = isReturnDefaultPageAfterClosed;
            RefreshLogTime = RefreshTimeSpan;
        }

        public string OtherFileBtnTitle { get; private set; }

        public bool HasOtherFileDownBtn { get; private set; }

        public bool HasLogFileDownBtn { get; private set; }

        public string LogFileDownTitle { get; private set; }

        public bool IsReturnDefaultPageAfterClosed { get; private set; }

        public int RefreshLogTime { get; set; }
    }
}
