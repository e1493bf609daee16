using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TaskService
{
    /// <summary>
    /// 任务的扩展定义在服务（webservice/TaskService.asmx）上的传输形式，与本地的 TaskExpandDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = TaskService.ServiceNamespace)]
    public class TaskExpandDefine : CaltaFen.ROL.Definitions.TaskExpandDefine
    {
    }
}
