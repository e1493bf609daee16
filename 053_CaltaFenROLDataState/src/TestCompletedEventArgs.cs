using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous Test web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class TestCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal TestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public bool Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((bool)(this.results[0]));
        }
    }
}
