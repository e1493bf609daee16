/*
 * Snapshot of a server job for XML transfer: identity, title and owner, step progress (CurrentStep
 * of TotalStepCount) with a current message, start and end times, a finished flag with result code
 * and message, error text and any exported bytes. ViewTypeConvert.ToDBJobStateWapper copies it
 * into the local ParamCheck type by matching property names.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 作业状态，与服务端 ParamCheck.JobStateWapper 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public class JobStateWapper
    {
        public Guid Guid { get; set; }

        public string Title { get; set; }

        public int OwnerUser { get; set; }

        public string OwnerModule { get; set; }

        public string CurrentMessage { get; set; }

        public int CurrentStep { get; set; }

        public int TotalStepCount { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsFinished { get; set; }

        public int ResultCode { get; set; }

        public string ResultMessage { get; set; }

        public string ErrorException { get; set; }

        public byte[] ExportData { get; set; }
    }
}
