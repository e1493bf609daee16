/*
 * Pairs an export job's Guid with the exported bytes for XML transfer; the lowercase property name
 * guid is matched case-sensitively when copied.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 导出结果：作业标识与导出的数据，与服务端 ParamIO.Common.ExportReturnType 同形
    /// </summary>
    [Serializable]
    [XmlType(Namespace = CommonService.ServiceNamespace)]
    public class ExportReturnType
    {
        public Guid guid { get; set; }

        public byte[] ExportData { get; set; }
    }
}
