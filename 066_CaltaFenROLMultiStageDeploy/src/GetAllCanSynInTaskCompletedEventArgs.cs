using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous GetAllCanSynInTask web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class GetAllCanSynInTaskCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetAllCanSynInTaskCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public string Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((string)(this.results[0]));
        }
    }
}
