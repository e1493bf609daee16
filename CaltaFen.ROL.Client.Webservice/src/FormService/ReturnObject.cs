/*
 * Holds the outcome of a web service call in XML-serializable form: an error flag, an error
 * message and an untyped extra payload.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 服务调用结果：是否出错、错误信息与附加对象
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormService.ServiceNamespace)]
    public class ReturnObject
    {
        public bool HasErr { get; set; }

        public string ErrMessage { get; set; }

        public object ExtInfo { get; set; }
    }
}
