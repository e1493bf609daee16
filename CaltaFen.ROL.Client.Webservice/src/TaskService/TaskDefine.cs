using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TaskService
{
    /// <summary>
    /// 任务定义在服务（webservice/TaskService.asmx）上的传输形式，与本地的 TaskDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 TaskDefine，传输类型以 TaskDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "TaskDefineTransfer", Namespace = TaskService.ServiceNamespace)]
    public class TaskDefine : CaltaFen.ROL.Definitions.TaskDefine
    {
    }
}
