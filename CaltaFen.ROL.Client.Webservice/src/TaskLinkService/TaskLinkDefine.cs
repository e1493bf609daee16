/*
 * Carries one task link record to and from the task link service; XmlSerializer maps each public
 * read-write property to an element of the same name, so renaming a property changes the wire
 * format.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TaskLinkService
{
    /// <summary>
    /// 任务关联定义在服务上的传输形式。
    /// </summary>
    [Serializable]
    [XmlType(Namespace = TaskLinkService.ServiceNamespace)]
    public class TaskLinkDefine
    {
        public int Id { get; set; }

        public int Code { get; set; }

        public int TaskId { get; set; }

        public int LinkTaskId { get; set; }

        public string DataArea { get; set; }

        public string LinkDataArea { get; set; }

        public string PeriodOffiset { get; set; }

        public string CurrentFormula { get; set; }

        public string LinkFormula { get; set; }

        public string ServerCode { get; set; }

        public bool IsLinkPeriod { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// This is not nullable, so an unset value still travels, as DateTime.MinValue.
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}
