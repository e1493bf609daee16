using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous GetDownLoadFileInfo web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class GetDownLoadFileInfoCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetDownLoadFileInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public DownLoadFiieInfo Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((DownLoadFiieInfo)(this.results[0]));
        }
    }
}
