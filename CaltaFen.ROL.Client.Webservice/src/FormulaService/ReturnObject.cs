/*
 * Holds one call's outcome; read HasErr before using ErrMessage, which may hold a count rather
 * than an error on success.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormulaService
{
    /// <summary>
    /// 服务调用结果：是否出错、错误信息与附加对象（成功时部分调用以 ErrMessage 带回影响的条数）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = FormulaService.ServiceNamespace)]
    public class ReturnObject
    {
        public bool HasErr { get; set; }

        public string ErrMessage { get; set; }

        public object ExtInfo { get; set; }
    }
}
