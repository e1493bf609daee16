using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 检查对象的类别，与服务端同名枚举同形
    /// </summary>
    [Flags]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public enum ObjType
    {
        None = 1,
        Field = 2,
        Form = 4,
        Formula = 8,
    }
}
