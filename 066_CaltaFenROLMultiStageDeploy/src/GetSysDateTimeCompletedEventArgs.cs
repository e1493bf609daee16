using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous GetSysDateTime web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class GetSysDateTimeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetSysDateTimeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public DateTime Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((DateTime)(this.results[0]));
        }
    }
}
