using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.DataService
{
    /// <summary>
    /// 数据表定义在服务（webservice/DataService.asmx）上的传输形式，与本地的 TableDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = DataService.ServiceNamespace)]
    public class TableDefine : CaltaFen.ROL.Definitions.TableDefine
    {
    }
}
