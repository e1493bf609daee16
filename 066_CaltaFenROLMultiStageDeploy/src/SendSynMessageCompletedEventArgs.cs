using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous SendSynMessage web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class SendSynMessageCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal SendSynMessageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
