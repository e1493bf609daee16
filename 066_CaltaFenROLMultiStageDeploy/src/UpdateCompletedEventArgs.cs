using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous Update web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class UpdateCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal UpdateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
