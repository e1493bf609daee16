/*
 * Holds one check log entry as the service returns it. JobId ties the entry to the job whose Guid
 * was passed to GetCheckLogs, and AutoUpdateCheckResultByLog takes these entries back together
 * with that same Guid.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 检查日志，与服务端 ParamCheck.CheckLog 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public class CheckLog
    {
        public Guid JobId { get; set; }

        public int Id { get; set; }

        public string ObjectCode { get; set; }

        public int ObjectId { get; set; }

        public string ObjectTitle { get; set; }

        public string ErrorInfo { get; set; }

        public Serverity Serverity { get; set; }

        public MasterEntityType EntityType { get; set; }

        /// <summary>
        /// Travels as xs:dateTime text.
        /// </summary>
        public DateTime CheckTime { get; set; }

        public string ExceptionNum { get; set; }

        public string OwnerObjID { get; set; }

        public ObjType ObjectType { get; set; }

        public ExceptionUpdateType ExceptionUpdateType { get; set; }
    }
}
