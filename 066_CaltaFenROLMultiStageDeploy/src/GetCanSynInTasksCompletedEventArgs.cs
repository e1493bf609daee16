using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous GetCanSynInTasks web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class GetCanSynInTasksCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetCanSynInTasksCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }
}
