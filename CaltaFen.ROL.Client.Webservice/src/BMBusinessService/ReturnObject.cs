/*
 * Carries the outcome of a service call. HasErr and ErrMessage report failure as data. ExtInfo is
 * typed object, so its runtime type follows the reply and callers check it before casting.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.BMBusinessService
{
    /// <summary>
    /// 服务调用结果：是否出错、错误信息与附加对象
    /// </summary>
    [Serializable]
    // 本地同名类型经定义类型的成员进入同一服务的序列化，传输类型以 ReturnObjectTransfer 为 XML 类型名
    [XmlType(TypeName = "ReturnObjectTransfer", Namespace = BMBusinessService.ServiceNamespace)]
    public class ReturnObject
    {
        public bool HasErr { get; set; }

        public string ErrMessage { get; set; }

        public object ExtInfo { get; set; }
    }
}
