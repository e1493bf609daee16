/*
 * Holds one business configuration item as the service exchanges it. No TypeName is given, so the
 * XML type name is the class name, and the proxy's config methods send and receive the object
 * whole.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 业务配置项，与服务端 Definitions.BusinessConfigIOProxy 同形（含 BaseDefine 的 ID、Title、Order）
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public class BusinessConfigIOProxy
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string Order { get; set; }

        public string BusinessCategory { get; set; }

        public int TaskID { get; set; }

        public string ConfigKey { get; set; }

        public string Desc { get; set; }

        public string ConfigString { get; set; }
    }
}
