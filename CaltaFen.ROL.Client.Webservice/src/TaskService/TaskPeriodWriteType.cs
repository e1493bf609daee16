/*
 * Lists the write control modes the task service exchanges; XmlSerializer writes members by name,
 * so renaming one breaks the wire contract, while the numbers never travel.
 */
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TaskService
{
    /// <summary>
    /// 任务期间的填报控制方式（服务的传输形式；取值与本地 TaskPeriodWriteType 一一对应：
    /// 允许填报、不允许填报、按填报起止日期控制）
    /// </summary>
    [XmlType(Namespace = TaskService.ServiceNamespace)]
    public enum TaskPeriodWriteType
    {
        TaskPeriodWriteType_Permit = 0,
        TaskPeriodWriteType_DeGrade = 1,
        TaskPeriodWriteType_UserDef = 2
    }
}
