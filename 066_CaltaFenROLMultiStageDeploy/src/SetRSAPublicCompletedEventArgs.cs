using System;
using System.ComponentModel;

/// <summary>
/// The outcome of an asynchronous SetRSAPublic web-service call: the call's results, error and
/// cancellation.
/// </summary>
public partial class SetRSAPublicCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal SetRSAPublicCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public byte[] Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((byte[])(this.results[0]));
        }
    }
}
