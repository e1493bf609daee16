using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TableAuthService
{
    /// <summary>
    /// 数据表权限定义在服务（webservice/TableAuthService.asmx）上的传输形式，与本地的 TableAuthorityDefine 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = TableAuthService.ServiceNamespace)]
    public class TableAuthorityDefine : CaltaFen.ROL.Definitions.TableAuthorityDefine
    {
    }
}
