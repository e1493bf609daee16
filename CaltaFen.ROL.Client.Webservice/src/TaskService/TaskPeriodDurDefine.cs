/*
 * Carries one period's time span and its write control for a task; StartDate and EndDate are
 * always sent, while the nullable WriteStartDate and WriteEndDate may be left unset.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TaskService
{
    /// <summary>
    /// 任务期间的填报时段定义在服务（webservice/TaskService.asmx）上的传输形式
    /// </summary>
    [Serializable]
    [XmlType(Namespace = TaskService.ServiceNamespace)]
    public class TaskPeriodDurDefine
    {
        public int TaskId { get; set; }

        public string PeriodCode { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// Travels as the enum member's name, not its number.
        /// </summary>
        public TaskPeriodWriteType WriteType { get; set; }

        public DateTime? WriteStartDate { get; set; }

        public DateTime? WriteEndDate { get; set; }

        public string ServerCode { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
