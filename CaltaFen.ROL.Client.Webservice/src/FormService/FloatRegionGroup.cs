/*
 * The float region service sends and receives a group in this form. The XML serializer writes ID,
 * Title and TasId as elements, so renaming a property changes the message.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 浮动区域分组在表单服务（webservice/FormService.asmx）上的传输形式
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/")]
    public class FloatRegionGroup
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public int TasId { get; set; }
    }
}
