/*
 * Completion data for the asynchronous working-paper call: the base class keeps error,
 * cancellation and user state, while results holds the raw return values.
 */
namespace CaltaFen.ROL.Client.CFS.Task {
    using System;
    using System.ComponentModel;
    using CaltaFen.ROL.CFS.Service.Entities;

    /// <summary>
    /// WorkPaperService.GetWorkPaperAsync 的结果：Result 为服务的返回值，调用出错或取消时读取 Result 抛出异常
    /// </summary>
    public class GetWorkPaperCompletedEventArgs : AsyncCompletedEventArgs {

        private readonly object[] results;

        internal GetWorkPaperCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public WorkPaperData Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The return value is the first slot of results, cast to WorkPaperData.
                return ((WorkPaperData)(this.results[0]));
            }
        }
    }
}
