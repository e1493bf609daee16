using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.TableAuthService
{
    /// <summary>
    /// 数据表权限定义在服务（webservice/TableAuthService.asmx）上的传输形式，与本地的 TableAuthorityDefine 同形
    /// </summary>
    [Serializable]
    // 本地同名类型（基类）占用了服务命名空间中的类型名 TableAuthorityDefine，传输类型以 TableAuthorityDefineTransfer 为 XML 类型名
    [XmlType(TypeName = "TableAuthorityDefineTransfer", Namespace = TableAuthService.ServiceNamespace)]
    public class TableAuthorityDefine : CaltaFen.ROL.Definitions.TableAuthorityDefine
    {
    }
}
