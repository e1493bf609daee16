/*
 * Record for one setting as exchanged with the float region service. GatherFields, GatherSetting
 * and FilterCondition travel as strings that the proxy never parses. Both bools are always
 * written, since they are not nullable.
 */
using System;
using System.Xml.Serialization;

namespace CaltaFen.ROL.Client.Webservice.FormService
{
    /// <summary>
    /// 浮动区域汇总设置在表单服务（webservice/FormService.asmx）上的传输形式
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://tempuri.org/")]
    public class FloatRegionSetting
    {
        public int Id { get; set; }

        public int SchemeId { get; set; }

        public string GatherFields { get; set; }

        public string GatherSetting { get; set; }

        public string FilterCondition { get; set; }

        public bool IsOnlyDisplayGatherNumber { get; set; }

        public bool IsGroupSetting { get; set; }
    }
}
