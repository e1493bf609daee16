using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous Insert web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class InsertCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal InsertCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
