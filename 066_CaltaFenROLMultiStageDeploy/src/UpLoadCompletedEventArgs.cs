using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous UpLoad web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class UpLoadCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UpLoadCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
