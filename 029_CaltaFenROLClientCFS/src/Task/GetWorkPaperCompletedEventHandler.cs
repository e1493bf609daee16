namespace CaltaFen.ROL.Client.CFS.Task {
    using CaltaFen.ROL.CFS.Service.Entities;

    /// <summary>
    /// WorkPaperService.GetWorkPaperAsync 完成时的事件
    /// </summary>
    public delegate void GetWorkPaperCompletedEventHandler(object sender, GetWorkPaperCompletedEventArgs e);
}
