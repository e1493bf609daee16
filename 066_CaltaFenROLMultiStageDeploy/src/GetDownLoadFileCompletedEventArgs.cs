using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous GetDownLoadFile web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class GetDownLoadFileCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetDownLoadFileCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public DownLoadFileBlock Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((DownLoadFileBlock)(this.results[0]));
        }
    }
}
