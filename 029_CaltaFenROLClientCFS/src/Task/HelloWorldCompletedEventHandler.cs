namespace CaltaFen.ROL.Client.CFS.Task {
    using CaltaFen.ROL.CFS.Service.Entities;

    /// <summary>
    /// WorkPaperService.HelloWorldAsync 完成时的事件
    /// </summary>
    public delegate void HelloWorldCompletedEventHandler(object sender, HelloWorldCompletedEventArgs e);
}
